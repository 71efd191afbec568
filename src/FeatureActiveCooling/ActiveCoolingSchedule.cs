/*
 * Groups five integer parameters into one composite schedule parameter: three fan levels in
 * percent and two temperature thresholds in ohms. Both constructors register the children in a
 * dictionary keyed by the ActiveCoolingParameters names and subscribe to their change events, so
 * any child change is re-raised by the schedule. Validity, validation, clipping and serialization
 * all walk that dictionary and combine the children's results, and Clip and Validate also store a
 * combined status and message. Clone builds a new schedule whose children are clones, while Copy
 * overwrites this schedule's child values in place and announces them as one parameter-list
 * change.
 */
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;


namespace FeatureActiveCooling
{
    public class ActiveCoolingSchedule : FeatureGenerics.ViewModel.Parameter
    {
        /// <summary>
        /// The fan levels carry a percentage unit, while the two R temperature fields below carry
        /// an ohm unit, so temperature thresholds are entered as resistance values.
        /// </summary>
        private readonly FeatureGenerics.ViewModel.Parameter<int> _fanMinLevel = new FeatureGenerics.ViewModel.Parameter<int>(ActiveCoolingParameters.FanMinLevel, Strings.FanMinLevelText) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage };
        private readonly FeatureGenerics.ViewModel.Parameter<int> _fanStartLevel = new FeatureGenerics.ViewModel.Parameter<int>(ActiveCoolingParameters.FanStartLevel, Strings.FanStartLevelText) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage };
        private readonly FeatureGenerics.ViewModel.Parameter<int> _fanMaxLevel = new FeatureGenerics.ViewModel.Parameter<int>(ActiveCoolingParameters.FanMaxLevel, Strings.FanMaxLevelText) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage };
        private readonly FeatureGenerics.ViewModel.Parameter<int> _rFanStartTemperature = new FeatureGenerics.ViewModel.Parameter<int>(ActiveCoolingParameters.RFanStartTemperature, Strings.RFanStartTemperatureText) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Ohm };
        private readonly FeatureGenerics.ViewModel.Parameter<int> _rFanMaxTemperature = new FeatureGenerics.ViewModel.Parameter<int>(ActiveCoolingParameters.RFanMaxTemperature, Strings.RFanMaxTemperatureText) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Ohm };
        /// <summary>
        /// Maps each ActiveCoolingParameters key to the matching child field. AddParameters fills
        /// it once in each constructor with these five entries.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
        /// <summary>
        /// Keeps the five children created by the field initializers and takes its name from
        /// ActiveCoolingParameters.Schedule.
        /// </summary>
        public ActiveCoolingSchedule() : base(ActiveCoolingParameters.Schedule, "")
        {
            AddParameters();
            SubscribeToParameterChangedEvents();
        }
        /// <summary>
        /// Copy constructor used by Clone. It clones each child rather than sharing it, so edits to
        /// the copy never reach the source. Like the default constructor, it subscribes to its own
        /// children's change events, so a clone forwards their changes.
        /// </summary>
        public ActiveCoolingSchedule(ActiveCoolingSchedule schedule) : base(schedule.Name, "")
        {
            // The field initializers have already run at this point, so these assignments replace
            // their fresh children with clones of the source's children.
            _fanMinLevel = (Parameter<int>)schedule.FanMinLevel.Clone();
            _fanStartLevel = (Parameter<int>)schedule.FanStartLevel.Clone();
            _fanMaxLevel = (Parameter<int>)schedule.FanMaxLevel.Clone();
            _rFanStartTemperature = (Parameter<int>)schedule.RFanStartTemperature.Clone();
            _rFanMaxTemperature = (Parameter<int>)schedule.RFanMaxTemperature.Clone();
            // Status and message are copied as stored rather than recomputed, so the clone reports
            // the source's last Clip or Validate result until it is clipped or validated itself.
            _status = schedule.Status;
            _message = schedule.StatusMessage;
            AddParameters();
            SubscribeToParameterChangedEvents();
        }
        public Parameter<int> FanMinLevel
        {
            get { return _fanMinLevel; }
        }
        public Parameter<int> FanStartLevel
        {
            get { return _fanStartLevel; }
        }
        public Parameter<int> FanMaxLevel
        {
            get { return _fanMaxLevel; }
        }
        public Parameter<int> RFanStartTemperature
        {
            get { return _rFanStartTemperature; }
        }
        public Parameter<int> RFanMaxTemperature
        {
            get { return _rFanMaxTemperature; }
        }
        public override bool IsValid
        {
            get
            {
                // Uses &= instead of stopping at the first failure, so every child's IsValid is
                // read. A single invalid child makes the result false.
                var valid = true;
                foreach (var parameter in _parameters.Values)
                {
                    valid &= parameter.IsValid;
                }

                return valid;
            }
        }
        /// <summary>
        /// Exposed so that Equals can look up the matching child of another schedule by key.
        /// </summary>
        internal Dictionary<string, Parameter> Parameters { get => _parameters; }
        public override string ToString()
        {

            // Builds one "Name: Value" line per child in a fixed order, each ending with
            // Environment.NewLine. For example, a child named FanMinLevel holding 20 yields the
            // line FanMinLevel: 20.
            var stateSchedule = string.Empty;
            stateSchedule += string.Format(_fanMinLevel.Name + ":" + " " + _fanMinLevel.Value + System.Environment.NewLine);
            stateSchedule += string.Format(_fanStartLevel.Name + ":" + " " + _fanStartLevel.Value + System.Environment.NewLine);
            stateSchedule += string.Format(_fanMaxLevel.Name + ":" + " " + _fanMaxLevel.Value + System.Environment.NewLine);
            stateSchedule += string.Format(_rFanStartTemperature.Name + ":" + " " + _rFanStartTemperature.Value + System.Environment.NewLine);
            stateSchedule += string.Format(_rFanMaxTemperature.Name + ":" + " " + _rFanMaxTemperature.Value + System.Environment.NewLine);

            return stateSchedule;

        }
        public override bool Equals(Parameter other)
        {
            // Anything that is not an ActiveCoolingSchedule, including null, compares unequal.
            var otherSchedule = other as ActiveCoolingSchedule;
            if (otherSchedule == null)
            {
                return false;
            }

            var retVal = true;
            foreach (var parameter in _parameters)
            {
                // The key lookup always resolves because both schedules built their dictionaries
                // with the same five keys. Every pair is compared, and all pairs must be equal for
                // a true result.
                retVal &= parameter.Value.Equals(otherSchedule.Parameters[parameter.Key]);
            }

            return retVal;
        }
        public override object Clone()
        {
            return new ActiveCoolingSchedule(this);
        }
        public override void Copy(Parameter other)
        {
            // other must be an ActiveCoolingSchedule: any other type throws InvalidCastException,
            // and null fails on the first member access.
            var schedule = (ActiveCoolingSchedule)other;
            // Detaching first means any change events the children raise while being copied are
            // not forwarded one by one. After re-subscribing, a single ParameterList change stands
            // for the whole copy.
            UnsubscribeToParameterChangedEvents();
            _fanMinLevel.Copy(schedule.FanMinLevel);
            _fanStartLevel.Copy(schedule.FanStartLevel);
            _fanMaxLevel.Copy(schedule.FanMaxLevel);
            _rFanStartTemperature.Copy(schedule.RFanStartTemperature);
            _rFanMaxTemperature.Copy(schedule.RFanMaxTemperature);
            SubscribeToParameterChangedEvents();
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.ParameterList);
        }
        public override void Clip()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            // Runs after every child has been clipped, so the combined status and message reflect
            // the clipped values.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }
        public override void Validate()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }


        /// <summary>
        /// Produces one item named by ReadableName, holding one serialized entry per child.
        /// </summary>
        public override FeatureGenerics.ViewModel.SerializedFeatureItemData Serialize()
        {
            var retVal = new FeatureGenerics.ViewModel.SerializedFeatureItemData(ReadableName, "", "");

            foreach (var parameter in _parameters.Values)
            {
                retVal.ItemValues.Add(parameter.Serialize());
            }

            return retVal;
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so this must run only once per instance, which
        /// each constructor does.
        /// </summary>
        private void AddParameters()
        {
            _parameters.Add(ActiveCoolingParameters.FanMinLevel, _fanMinLevel);
            _parameters.Add(ActiveCoolingParameters.FanStartLevel, _fanStartLevel);
            _parameters.Add(ActiveCoolingParameters.FanMaxLevel, _fanMaxLevel);
            _parameters.Add(ActiveCoolingParameters.RFanStartTemperature, _rFanStartTemperature);
            _parameters.Add(ActiveCoolingParameters.RFanMaxTemperature, _rFanMaxTemperature);
        }
        private void SubscribeToParameterChangedEvents()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged += OnParameterChanged;
            }
        }
        /// <summary>
        /// Called only by Copy, which re-subscribes right afterwards so the handler ends up
        /// attached once per child.
        /// </summary>
        private void UnsubscribeToParameterChangedEvents()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged -= OnParameterChanged;
            }
        }
        /// <summary>
        /// Relays the child's changed-property identifier so that listeners on the schedule learn
        /// which kind of change occurred.
        /// </summary>
        private void OnParameterChanged(object sender, FeatureGenerics.ViewModel.ParameterChangedEventArgs eventArgs)
        {
            InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }


    }
}
