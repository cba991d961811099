using System;

/// <summary>
/// Which board cells belong to a level's pattern.
/// </summary>
public class PatternVO
{
    public string DisplayName { get; set; }

    public bool GetValue(int row, int column)
    {
        throw new NotImplementedException();
    }
}
