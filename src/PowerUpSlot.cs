using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A place on the table that holds one power-up object at a time (a frog). The object frees it
/// with Reset when it leaves.
/// </summary>
public class PowerUpSlot : MonoBehaviour
{
	static List<PowerUpSlot> slots = new List<PowerUpSlot>();

	/// <summary>
	/// World position where the slot's object is put.
	/// </summary>
	public Vector3 objectsPosition;

	[HideInInspector]
	public string objectName;
	[HideInInspector]
	public GameObject currentObject;

	public bool IsFree
	{
		get { return currentObject == null; }
	}

	protected virtual void Awake()
	{
		slots.Add(this);
	}

	protected virtual void OnDestroy()
	{
		slots.Remove(this);
	}

	/// <summary>
	/// Frees every slot when the level is (re)loaded.
	/// </summary>
	public static void Restart()
	{
		foreach (PowerUpSlot slot in slots.ToArray())
			slot.Reset();
	}

	public void Set(string name, GameObject obj)
	{
		objectName = name;
		currentObject = obj;
	}

	public virtual void Reset()
	{
		objectName = null;
		currentObject = null;
	}
}
