using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A/B tests: the variant the player is in for each experiment. The server's config lists them
/// under "Experiments" as "name=variant" pairs separated by commas.
/// </summary>
public static class Experiments
{
    private const string EXPERIMENTS_CONFIG_KEY = "Experiments";

    public static object GetAllVariants()
    {
        return Variants();
    }

    public static int GetVariant(string experiment, int defaultVariant)
    {
        int variant;
        return Variants().TryGetValue(experiment, out variant) ? variant : defaultVariant;
    }

    /// <summary>
    /// The pairs as listed, for example "SpinButton=1,Tabs=0"; empty without experiments.
    /// </summary>
    public static string GetVariantsSummary()
    {
        return string.Join(",", Variants().Select(pair => pair.Key + "=" + pair.Value).ToArray());
    }

    private static Dictionary<string, int> Variants()
    {
        Dictionary<string, int> variants = new Dictionary<string, int>();
        string listed = PlayerSingleton.Get<RuntimeConfiguration>().GetValue(EXPERIMENTS_CONFIG_KEY, string.Empty);

        foreach (string pair in listed.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split('=');
            int variant;
            // A pair that is not "name=number" is skipped.
            if (parts.Length == 2 && int.TryParse(parts[1].Trim(), out variant))
            {
                variants[parts[0].Trim()] = variant;
            }
        }

        return variants;
    }
}
