using System;

/// <summary>
/// Counter-style analytics: a counter name, an optional value and a taxonomy path.
/// </summary>
public static class Stats
{
    public static void Count(string counter, params string[] taxonomy)
    {
        throw new NotImplementedException();
    }

    public static void Count(string counter, float value, params string[] taxonomy)
    {
        throw new NotImplementedException();
    }
}
