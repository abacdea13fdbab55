/*
 * Serializable category of power-up: a finger effect or a food barrier.
 */
using System;

[Serializable]
public enum PowerUpType
{
	FingerEffect,
	FoodBarrier
}
