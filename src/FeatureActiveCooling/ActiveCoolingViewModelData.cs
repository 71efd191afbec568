using System;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;
using Utility;
using System.Collections.Generic;

namespace FeatureActiveCooling
{
    public class ActiveCoolingViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Minimum and maximum temperature values
        /// </summary>
        public const int MIN_TEMP = 0;
        public const int MAX_TEMP = 150;

        /// <summary>
        /// Maximum dimming level in percent
        /// </summary>
        public const int MAX_DIMLEVEL = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FeatureActiveCooling.ActiveCoolingViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">Unique feature id</param>
        /// <param name="readableName">User readable feature name</param>
        /// <param name="featureVersion">Feature version</param>
        /// <param name="featureIdExtension">Optional feature id extension</param>
        public ActiveCoolingViewModelData(string featureId, string readableName, int featureVersion = 1
                                          , int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Every lookup must run before InitMinMaxDefaults. Init supplies the beta and
            // resistance values that the resistance limits are computed from.
            HasEnabled = ConfigLookup.dg(0) != 0;

            TempSchedule = new ActiveCoolingTempSchedule();

            ValidateModelDelegate = FanScheduleCalculator.ApplyScheduleStatuses;

            CorrectModelDelegate = FanScheduleCalculator.ApplyIfValid;

            // The parameter dictionary must exist before Init and InitMinMaxDefaults, because both
            // index into it and cast its entries to concrete types.
            InitializeParameterDictionary();

            Init();

            InitMinMaxDefaults(ConfigLookup.dg(0) != 0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FeatureActiveCooling.ActiveCoolingViewModelData"/> class.
        /// </summary>
        /// <param name="model">Model</param>
        private ActiveCoolingViewModelData(ActiveCoolingViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            TempSchedule = new ActiveCoolingTempSchedule();

            ValidateModelDelegate = FanScheduleCalculator.ApplyScheduleStatuses;

            CorrectModelDelegate = FanScheduleCalculator.ApplyIfValid;

            InitializeParameterDictionary();

            // Here the base Copy is called directly, not the override. The clone therefore does
            // not recalculate TempSchedule or raise a change notification, and its TempSchedule
            // starts empty.
            base.Copy(model);
        }

        #region Properties

        public ActiveCoolingSchedule Schedule
        {
            get { return (ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]; }
        }

        public Parameter<int> BetaValue
        {
            get { return (Parameter<int>)Parameters[ActiveCoolingParameters.Betavalue]; }
        }

        public Parameter<int> ResistanceValue
        {
            get { return (Parameter<int>)Parameters[ActiveCoolingParameters.Resistancevalue]; }
        }

        /// <summary>
        /// Gets or sets the temperature schedule.
        /// </summary>
        /// <value>The temperature schedule values calculated from the resistance values</value>
        public ActiveCoolingTempSchedule TempSchedule { get; set; }

        #endregion

        #region Public Methods

        #region Clone

        /// <summary>
        /// Deep copy construction, uses new constructor impl
        /// </summary>
        public override object Clone()
        {
            return new ActiveCoolingViewModelData(this);
        }

        #endregion

        #region EqualsViewModelFromDevice

        /// <summary>
        /// Compare View Model with Device Model (UI vs Diag), check if data object are same (equal)
        /// </summary>
        /// <param name="other">Model for comparison</param>
        /// <param name="compareEnable">Compare enabled state</param>
        /// <param name="compareConfiguration">Compare configuration</param>
        /// <returns>compare result</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // If other is a different view model type, the result comes from configuration instead
            // of a comparison.
            if (!(other is ActiveCoolingViewModelData))
            {
                return ConfigLookup.dg(0) != 0;
            }

            // Return base object
            return base.EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        #endregion

        #region Copy

        public override void Copy(FeatureViewModel model)
        {
            if (!(model is ActiveCoolingViewModelData))
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, "ActiveCoolingViewModelData"));
            }

            // The base copy must finish first, so the temperatures are derived from the newly
            // copied resistance, beta and schedule values.
            base.Copy(model);

            CalculateTempvalues();
            // Listeners are notified only after TempSchedule matches the copied data.
            InvokeViewModelChanged(ConfigLookup.dg(0) != 0);
        }

        #endregion

        #region InitializeParameterDictionary

        /// <summary>
        /// This method is sealed because both constructors call it. Each call replaces the whole
        /// dictionary, which drops any earlier parameter values and limits.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                {ActiveCoolingParameters.Schedule,  new ActiveCoolingSchedule() }
                ,{ActiveCoolingParameters.Betavalue, new Parameter<int>(ActiveCoolingParameters.Betavalue, Strings.LocalizedTextOne) {Unit = FeatureGenericStrings.ViewModel_Kelvin}}
                ,{ActiveCoolingParameters.Resistancevalue, new Parameter<int>(ActiveCoolingParameters.Resistancevalue, Strings.LocalizedTextSix) {Unit = FeatureGenericStrings.ViewModel_Ohm}}
            };
        }

        #endregion

        #region CalculateTempvalues
        /// <summary>
        /// Calculates the tempvalues with the given resistances.
        /// </summary>
        protected void CalculateTempvalues()
        {
            int beta = BetaValue.Value;
            int resValue = ResistanceValue.Value;

            // Resistance converts to temperature through the configured beta and reference
            // resistance, so changing either one moves both derived temperatures even if the
            // schedule is unchanged.
            int maxTemp = Calculation.ResistanceToTemperature(Schedule.RFanMaxTemperature.Value, beta, resValue, ConfigLookup.dg(0));
            int startTemp = Calculation.ResistanceToTemperature(Schedule.RFanStartTemperature.Value, beta, resValue, ConfigLookup.dg(0));

            // The computed temperatures are clipped into the configured range, so a resistance
            // outside the curve shows a boundary temperature instead of an out-of-range value.
            TempSchedule.FanStart = Validation.Clip(startTemp, ConfigLookup.dg(0), ConfigLookup.dg(15));
            TempSchedule.FanMax = Validation.Clip(maxTemp, ConfigLookup.dg(0), ConfigLookup.dg(15));
        }
        #endregion
        #region InitMinMaxDefaults

        protected void InitMinMaxDefaults(bool variableScheduleValues)
        {
            int beta = BetaValue.Value;
            int resistanceValue = ResistanceValue.Value;

            // The minimum temperature maps to the maximum resistance, because the thermistor
            // resistance falls as temperature rises. The resistance limits below are therefore
            // crossed: the resistance at the high temperature becomes Min, and the resistance at
            // the low temperature becomes Max.
            int resistanceMinTemp = Calculation.TemperatureToResistance(ConfigLookup.gw(0), beta, resistanceValue, ConfigLookup.dg(0));
            int resistanceMaxTemp = Calculation.TemperatureToResistance(ConfigLookup.gw(1), beta, resistanceValue, ConfigLookup.dg(0));

            // With variable schedule values, the three fan levels limit each other so that min
            // level <= start level <= max level. Each neighbour bound is applied only while that
            // neighbour is valid, so an invalid value never becomes a limit for another field.
            if (variableScheduleValues)
            {
                // These values are read before any bound changes, so every limit below uses the
                // levels as they stood on entry.
                int minLevel = Schedule.FanMinLevel.Value;
                int startLevel = Schedule.FanStartLevel.Value;
                int maxLevel = Schedule.FanMaxLevel.Value;
                Schedule.FanMinLevel.Min = ConfigLookup.dg(0);
                // Check if fan start level is valid
                if (Schedule.FanStartLevel.IsValid)
                {
                    Schedule.FanMinLevel.Max = startLevel;
                }
                // Check if fan min level is valid
                if (Schedule.FanMinLevel.IsValid)
                {
                    Schedule.FanStartLevel.Min = minLevel;
                }
                // Check if fan max level is valid
                if (Schedule.FanMaxLevel.IsValid)
                {
                    Schedule.FanStartLevel.Max = maxLevel;
                }
                // Check if fan start level is valid
                if (Schedule.FanStartLevel.IsValid)
                {
                    Schedule.FanMaxLevel.Min = startLevel;
                }
                Schedule.FanMaxLevel.Max = ConfigLookup.dg(7);
            }
            else
            {
                Schedule.FanMinLevel.Max = ConfigLookup.dg(7);
                Schedule.FanStartLevel.Max = ConfigLookup.dg(7);
                Schedule.FanMaxLevel.Max = ConfigLookup.dg(7);
            }

            Schedule.RFanStartTemperature.Min = resistanceMaxTemp;
            Schedule.RFanMaxTemperature.Min = resistanceMaxTemp;
            Schedule.RFanMaxTemperature.Max = resistanceMinTemp;
            Schedule.RFanStartTemperature.Max = resistanceMinTemp;

            BetaValue.Min = ConfigLookup.dg(16);
            ResistanceValue.Min = ConfigLookup.dg(17);
            ResistanceValue.Max = ConfigLookup.dg(18);
            BetaValue.Max = ConfigLookup.dg(17);
        }

        #endregion

        #endregion

        #region Private Methods

        #region Init

        /// <summary>
        /// Init sets the factory defaults for the schedule levels, the resistance thresholds, the
        /// beta value and the resistance value. It is called only by the public constructor.
        /// </summary>
        private void Init()
        {
            Schedule.FanMinLevel.Value = ConfigLookup.dg(0);
            Schedule.FanStartLevel.Value = ConfigLookup.dg(19);
            Schedule.FanMaxLevel.Value = ConfigLookup.dg(7);
            Schedule.RFanMaxTemperature.Value = ConfigLookup.dg(21);
            Schedule.RFanStartTemperature.Value = ConfigLookup.dg(20);
            BetaValue.Value = ConfigLookup.dg(22);
            ResistanceValue.Value = ConfigLookup.dg(23);
        }

        #endregion

        #endregion
    }
}
