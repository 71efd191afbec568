/*
 * Holds the fixed string keys that name the active cooling parameters. The schedule uses them as
 * parameter names and as the keys that pair its children when comparing.
 */
namespace FeatureActiveCooling
{
    public static class ActiveCoolingParameters
    {
        public static string Betavalue { get { return "Betavalue"; } }
        public static string Resistancevalue { get { return "Resistancevalue";} }
        public static string Schedule { get { return "Schedule"; } }
        /// <summary>
        /// Unlike the other keys, this text differs from its property name and contains a space.
        /// </summary>
        public static string TempValues { get { return "Temperature Values"; } }
        public static string FanMinLevel { get { return "FanMinLevel"; } }
        public static string FanStartLevel { get { return "FanStartLevel"; } }
        public static string FanMaxLevel { get { return "FanMaxLevel"; } }
        public static string RFanStartTemperature { get { return "RFanStartTemperature"; } }
        public static string RFanMaxTemperature { get { return "RFanMaxTemperature"; } }
    }
}
