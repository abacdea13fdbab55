/*
 * Exposes a public method that destroys the GameObject holding this component.
 */
using UnityEngine;

public class SelfDestroyer : MonoBehaviour 
{
	public void SelfDestroy()
	{
		Destroy(gameObject);
	}
}
