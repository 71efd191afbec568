// Stand-in for the host framework's Utility library: the thermistor calculation and the
// ActiveCooling feature set, with only the members that the plug-in calls.
using System;
using FeatureGenerics.Interfaces;

namespace Utility
{
    /// <summary>
    /// The thermistor beta equation, with the reference resistance taken at 25 °C.
    /// </summary>
    public static class Calculation
    {
        private const double KelvinOffset = 273.15;

        private const double ReferenceKelvin = 25 + KelvinOffset;

        /// <summary>
        /// Temperature in °C of a resistance in Ohm. The last argument is not used by the beta
        /// equation; every caller passes 0.
        /// </summary>
        public static int ResistanceToTemperature(double resistance, int beta, int referenceResistance, int unused)
        {
            double kelvin = 1 / (1 / ReferenceKelvin + Math.Log(resistance / referenceResistance) / beta);
            return (int)Math.Round(kelvin - KelvinOffset);
        }

        /// <summary>
        /// Resistance in Ohm at a temperature in °C. The last argument is not used by the beta
        /// equation; every caller passes 0.
        /// </summary>
        public static int TemperatureToResistance(double temperature, int beta, int referenceResistance, int unused)
        {
            return (int)Math.Round(referenceResistance * Math.Exp(beta * (1 / (temperature + KelvinOffset) - 1 / ReferenceKelvin)));
        }
    }

    public static class FeatureSet
    {
        public static readonly ActiveCoolingFeature ActiveCooling = new ActiveCoolingFeature();
    }

    /// <summary>
    /// The ActiveCooling feature's id, name, and the keys of its items and table columns.
    /// </summary>
    public class ActiveCoolingFeature : IFeatures
    {
        public string FeatureId { get { return "ActiveCooling"; } }
        public string ShortName { get { return "Active cooling"; } }
        public string Values { get { return "Values"; } }
        public string Beta { get { return "Beta"; } }
        public string Resistance { get { return "Resistance"; } }
        public string StartPoint { get { return "StartPoint"; } }
        public string MaxPoint { get { return "MaxPoint"; } }
        public string MinLevel { get { return "MinLevel"; } }
        public string FanLevel { get { return "FanLevel"; } }
        public string FanTemp { get { return "FanTemp"; } }
    }
}
