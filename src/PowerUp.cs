/*
 * Serializable list of power-ups, with Null as the default zero value.
 */
using System;

[Serializable]
public enum PowerUp
{
    Null,
    Shield,
    ElectricShield,
    GodFinger,
    Napalm,
    RestoreFood,
    Freeze,
    Katana,
    Spray,

    SlowShield,
    Frog1,
    Frog2,
    Frog3,
    RadarShield,
    Mine,
    ThunderFinger,
}
