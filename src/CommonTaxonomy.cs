/// <summary>
/// Lowercase stat taxonomy keys; FTUE.RecordStat passes FTUE for two arguments.
/// </summary>
public static class CommonTaxonomy
{
    public const string FTUE = "ftue";
    public const string PURCHASE_AREA = "purchase_area";
    public const string SETTINGS_UI = "settings_ui";
}
