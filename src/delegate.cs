/*
 * Callbacks for explosion damage dealt to an enemy and for creating pooled objects.
 */
using UnityEngine;

public delegate void ExplosionCallback(Enemy enemy, float damage);
public delegate GameObject SimplePoolCallback();
