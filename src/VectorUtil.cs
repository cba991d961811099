/*
 * Rotates a vector about the Z axis by radians, keeping z; e.g. (1,0,5) by π/2 gives about
 * (0,1,5).
 */
using System;
using UnityEngine;

public static class VectorUtil
{
    public static Vector3 RotateZ(Vector3 v, float radians)
    {
        float cos = (float)Math.Cos(radians);
        float sin = (float)Math.Sin(radians);
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }
}
