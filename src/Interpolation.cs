using System;

[Serializable]
public class Interpolation
{
    /// <summary>
    /// A copy of the same kind with the same settings, so it can be changed without touching this one.
    /// </summary>
    public Interpolation Clone(object context)
    {
        return (Interpolation)MemberwiseClone();
    }
}
