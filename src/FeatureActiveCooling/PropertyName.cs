namespace FeatureActiveCooling
{
    /// <summary>
    /// Readable names of the device values that the script's range messages quote.
    /// </summary>
    public static class PropertyName
    {
        public static string StartPointTemp { get { return "Start point temperature"; } }
        public static string StartPointFanlevel { get { return "Start point fan level"; } }
        public static string MaxPointTemp { get { return "Max point temperature"; } }
        public static string MaxPointFanlevel { get { return "Max point fan level"; } }
        public static string MinimumFanLevel { get { return "Minimum fan level"; } }
    }
}
