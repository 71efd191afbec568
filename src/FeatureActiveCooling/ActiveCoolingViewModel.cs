using FeatureActiveCooling;
using FeatureGenerics.ViewModel;
using System;
using Utility;

namespace FeatureActiveCooling
{
    /// <summary>
    /// FeatureActiveCooling viewmodel of Control
    /// </summary>
    public sealed class ActiveCoolingViewModel : ActiveCoolingViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveCoolingViewModel"/> class
        /// </summary>
        /// <param name="featureId">FeatureId</param>
        /// <param name="readableName">Readable name of feature</param>
        /// <param name="featureVersion">Feature version</param>
        /// <param name="featureIdExtension">Feature extension Id. <see cref="CompatibilityMap.FeatureIdExtension"/></param>
        public ActiveCoolingViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Calculate and write values
            this.CalculateTempvalues();

            // Subscribe events
            this.SubscribeEvents();
        }

        /// <summary>
        /// Copies all parameters of this model from the specified model
        /// </summary>
        /// <param name="model">FeatureViewModel to copy from</param>
        public override void Copy(FeatureViewModel model)
        {
            // Handlers are detached while copying, so the many parameter writes inside base.Copy
            // do not each fire ParameterChanged and recalculate.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            // One change notification is raised for the whole copy instead.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Subscribe events
        /// </summary>
        public override void SubscribeEvents()
        {
            // Every parameter shares the same handler; TempSchedule has its own handler because
            // its changes need a resistance conversion.
            foreach (Parameter parameter in this.Parameters.Values)
            {
                parameter.ParameterChanged += this.ParameterChanged;
            }

            // Subscribe to the change event
            TempSchedule.ParameterChanged += this.ScheduleParamChanged;
        }

        /// <summary>
        /// UnsubscribeHandlers
        /// Unsubscribes handlers
        /// </summary>
        public override void UnsubscribeEvents()
        {
            foreach (Parameter parameter in this.Parameters.Values)
            {
                parameter.ParameterChanged -= this.ParameterChanged;
            }

            // Unsubscribe from the change event
            TempSchedule.ParameterChanged -= this.ScheduleParamChanged;
        }

        /// <summary>
        /// Parameter changed event handler
        /// </summary>
        /// <param name="sender">Sender parameter</param>
        /// <param name="eventArgs">ParameterChangedEventArgs</param>
        protected override void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            // The defaults are written with handlers detached, because writing parameters from
            // inside the handler would re-enter it without end.
            UnsubscribeEvents();
            this.InitMinMaxDefaults(true);
            this.SubscribeEvents();
            base.ValidateAndCorrect();

            // Detached again because CalculateTempvalues writes parameters too; validation runs
            // only after the handlers are back.
            UnsubscribeEvents();
            this.CalculateTempvalues();
            this.SubscribeEvents();
            base.Validate();

            // Cast to Parameter
            Parameter parameter = (Parameter)sender;

            base.InvokePropertyChanged(parameter.Name);
            // TempValues is raised for any parameter change, since the derived values may depend
            // on any of them.
            this.InvokePropertyChanged(ActiveCoolingParameters.TempValues);
        }

        /// <summary>
        /// ScheduleParamChanged
        /// </summary>
        /// <param name="sender">Sender parameter</param>
        /// <param name="eventArgs">EventArgs</param>
        private void ScheduleParamChanged(object sender, EventArgs eventArgs)
        {
            // Copy schedule from view model
            ActiveCoolingSchedule schedule =
                new ActiveCoolingSchedule(Schedule);

            // The beta value and the resistance value are read fresh on each schedule change, so
            // the conversion always uses the current thermistor settings.
            int beta = BetaValue.Value;
            int resistance = ResistanceValue.Value;

            // Convert schedule temperatures to resistance values
            schedule.RFanStartTemperature.Value =
                Calculation.TemperatureToResistance(TempSchedule.FanStart, beta, resistance, 0);
            // Both points go through the same conversion with the same beta and resistance, so
            // they keep a consistent scale.
            schedule.RFanMaxTemperature.Value =
                Calculation.TemperatureToResistance(TempSchedule.FanMax, beta, resistance, 0);

            // Copy schedule ranges
            this.Parameters[ActiveCoolingParameters.Schedule].Copy(schedule);

            // The schedule is changed through Copy rather than by replacing the parameter, so any
            // existing references to the parameter stay valid.
            this.InvokePropertyChanged(ActiveCoolingParameters.Schedule);
        }
    }
}
