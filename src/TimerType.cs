using UnityEngine;


/// <summary>
/// <para>Which kind timer.</para>
/// </summary>
public enum TimerType { 
    Analog, 
    AnalogShort, 
    Digital
}
