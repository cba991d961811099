using System;
using System.Collections.Generic;

/// <summary>
/// Tracks the first-time user experience: which tutorial steps are ready and complete.
/// </summary>
public class FTUE : GameSerializableComponent
{
    /// <summary>
    /// The prepared game a new player starts with.
    /// </summary>
    public GameState FirstPlayState;

    private List<FTUEStep> completedSteps = new List<FTUEStep>();

    public override string SerializationKey
    {
        get { return "ftue"; }
    }

    public bool StepIsComplete(FTUEStep step)
    {
        return completedSteps.Contains(step);
    }

    /// <summary>
    /// A step is ready to be shown for as long as it is not complete.
    /// </summary>
    public bool StepIsReady(FTUEStep step)
    {
        return !StepIsComplete(step);
    }

    public void MarkAsComplete(FTUEStep step, bool save)
    {
        if (!completedSteps.Contains(step))
        {
            completedSteps.Add(step);
        }

        if (save)
        {
            MarkDirty();
        }
    }

    public void RecordStat(string key)
    {
        Stats.Count(CommonTaxonomy.FTUE, CommonTaxonomy.FTUE, key);
    }

    public override Dictionary<string, object> Serialize()
    {
        // Steps are kept by name, so saves do not depend on the enum's numbers.
        List<object> steps = completedSteps.ConvertAll(step => (object)step.ToString());

        Dictionary<string, object> serialized = new Dictionary<string, object>();
        serialized["completed"] = steps;
        return serialized;
    }

    public override void Deserialize(Dictionary<string, object> serialized)
    {
        completedSteps.Clear();
        if (serialized.ContainsKey("completed"))
        {
            foreach (object step in (List<object>)serialized["completed"])
            {
                completedSteps.Add((FTUEStep)Enum.Parse(typeof(FTUEStep), (string)step));
            }
        }
    }

    public override void DeserializeLegacy(Dictionary<string, object> serialized, string version)
    {
        Deserialize(serialized);
    }
}
