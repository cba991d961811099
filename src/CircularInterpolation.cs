/*
 * A serializable Interpolation that adds one flag, Clockwise, set per instance.
 */
using System;

[Serializable]
public class CircularInterpolation : Interpolation
{
    public bool Clockwise;
}
