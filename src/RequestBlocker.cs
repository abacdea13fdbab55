/*
 * Component that holds only a public reference to one Request.
 */
using UnityEngine;

public class RequestBlocker : MonoBehaviour {
	
	public Request request;
	
}
