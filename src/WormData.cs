/*
 * Holds a worm's health, index and starting count, plus lists of path points, angles and loot
 * angles.
 */
using System.Collections.Generic;
using UnityEngine;

public class WormData
{
	public float hp;
	public int wormIndex = 1;
	public int startedNumber = 1;
	
	public List<Vector2> wormPath = new List<Vector2>();
	public List<float> angles = new List<float>();
	public List<float> lootAngles = new List<float>();
}
