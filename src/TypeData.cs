/*
 * Plain holders for one power-up category: its member power-ups, plus either an Available flag or
 * the GameObject currently live in that category.
 */
using System.Collections.Generic;
using UnityEngine;

public class TypeData {
	public List<PowerUp> PowerUps { get; set; }
	public bool Available { get; set; }

	public TypeData() {
	}
}

public class ReplacableData {
	public List<PowerUp> PowerUps { get; set; }
	public GameObject Current { get; set; }

	public ReplacableData() {
	}
}
