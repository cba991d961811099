/// <summary>
/// Which board cells belong to a level's pattern.
/// </summary>
public class PatternVO
{
    public string DisplayName { get; set; }

    /// <summary>
    /// Indexed [row][column]; true where the cell is part of the pattern.
    /// </summary>
    public bool[][] Cells { get; set; }

    public bool GetValue(int row, int column)
    {
        return Cells[row][column];
    }
}
