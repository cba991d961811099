/// <summary>
/// A pair of integers naming a cell by row and column.
/// </summary>
public class RowColumn
{
    public int Row { get; set; }
    public int Column { get; set; }
}
