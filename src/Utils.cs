/*
 * Masks integers with a random key that is drawn once per session; Pack and Unpack are the same
 * XOR.
 */
using System;
using UnityEngine;

public static class Utils 
{
    static int _RandomCachedVal = 0;
    static int RandomCachedVal
    {
        get
        {
            if (_RandomCachedVal == 0)
            {
                // The upper bound is excluded, so the key lies between 1 and int.MaxValue-1 and is
                // never 0, which keeps it from being redrawn.
                _RandomCachedVal = UnityEngine.Random.Range(1, int.MaxValue);
            }
            return _RandomCachedVal;
        }
    }

    /// <summary>
    /// unique per session;
    /// </summary>
    public static int Pack(this int val)
    {
        return val ^ RandomCachedVal;
    }

    public static int Unpack(this int val)
    {
        // XOR undoes itself: with key 5, Pack(3) is 6 and Unpack(6) is 3. The key lives only in
        // static memory, so values packed in one run cannot be unpacked after a restart.
        return val ^ RandomCachedVal;
    }

}
