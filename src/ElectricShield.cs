/*
 * Shield that handles a covered death by calling enemy.Shock(false).
 */
using UnityEngine;

public class ElectricShield : Shield
{
    public override void CoverDeath(Enemy enemy)
    {
        enemy.Shock(false);
    }
}
