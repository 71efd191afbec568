// Stand-in for the host program's hidden configuration tables. The values are chosen to fit what
// each caller needs; none is recovered from the real tables.

/// <summary>
/// Looks up the configuration numbers by index.
/// </summary>
internal static class ConfigLookup
{
    private static readonly int[] Numbers =
    {
        0, 10, 1, 2, 0, 5, 65535, 100, 201, 202, 3, 5, 3, 8, 11, 150, 2000, 5000, 50000, 30, 2500, 1000, 3950, 10000
    };

    private static readonly int[] Temperatures = { 0, 150 };

    internal static int dg(int index)
    {
        return Numbers[index];
    }

    /// <summary>
    /// Temperature limits in °C.
    /// </summary>
    internal static int gw(int index)
    {
        return Temperatures[index];
    }
}

/// <summary>
/// Range texts quoted by the script's range messages. Only the two entries read are filled.
/// </summary>
internal static class Ranges
{
    internal static readonly string[,] ADList = new string[2, 10];

    static Ranges()
    {
        ADList[1, 9] = string.Format("{0} - {1}", ConfigLookup.dg(0), ConfigLookup.dg(6));
        ADList[1, 4] = string.Format("{0} - {1}", ConfigLookup.dg(0), ConfigLookup.dg(7));
    }
}
