using System;

/// <summary>
/// A/B tests: the variant the player is in for each experiment.
/// </summary>
public static class Experiments
{
    public static object GetAllVariants()
    {
        throw new NotImplementedException();
    }

    public static int GetVariant(string experiment, int defaultVariant)
    {
        throw new NotImplementedException();
    }

    public static string GetVariantsSummary()
    {
        throw new NotImplementedException();
    }
}
