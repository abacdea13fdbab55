/*
 * Forwards a call by sending targetMethodName as a message to targetObject.
 */
using UnityEngine;

public class Redirector : MonoBehaviour
{
	public GameObject targetObject;
	public string targetMethodName;

	public void Redirect()
	{
		targetObject.SendMessage(targetMethodName);
	}
}
