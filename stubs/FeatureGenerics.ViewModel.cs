// Stand-in for the host framework's view-model base: parameters that validate, clip, copy,
// compare and serialize themselves, and the feature view model that holds them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace FeatureGenerics.ViewModel
{
    public enum ParameterStatus
    {
        Valid,
        InvalidRange
    }

    public class ParameterChangedEventArgs : EventArgs
    {
        public enum PropertyName
        {
            Value,
            ParameterList
        }

        public ParameterChangedEventArgs(PropertyName propertyThatChanged)
        {
            PropertyThatChanged = propertyThatChanged;
        }

        public PropertyName PropertyThatChanged { get; }
    }

    /// <summary>
    /// A parameter as the host reports it, with its children for a composite parameter.
    /// </summary>
    public class SerializedFeatureItemData
    {
        public SerializedFeatureItemData(string name, string value, string unit)
        {
            Name = name;
            Value = value;
            Unit = unit;
        }

        public string Name { get; }

        public string Value { get; }

        public string Unit { get; }

        public List<SerializedFeatureItemData> ItemValues { get; } = new List<SerializedFeatureItemData>();
    }

    public static class ViewModelUtility
    {
        /// <summary>
        /// The status and message of the first parameter that is not valid; Valid if none.
        /// </summary>
        public static ParameterStatus GetCombinedStatus(List<Parameter> parameters, out string message)
        {
            Parameter invalid = parameters.FirstOrDefault(parameter => !parameter.IsValid);
            message = invalid == null ? string.Empty : invalid.StatusMessage;
            return invalid == null ? ParameterStatus.Valid : invalid.Status;
        }
    }

    public abstract class Parameter
    {
        protected ParameterStatus _status;

        protected string _message = string.Empty;

        protected Parameter(string name, string readableName)
        {
            Name = name;
            ReadableName = readableName;
        }

        public event EventHandler<ParameterChangedEventArgs> ParameterChanged;

        public string Name { get; }

        public string ReadableName { get; }

        public ParameterStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string StatusMessage
        {
            get { return _message; }
            set { _message = value; }
        }

        public virtual bool IsValid
        {
            get { return _status == ParameterStatus.Valid; }
        }

        public abstract bool Equals(Parameter other);

        public abstract object Clone();

        public abstract void Copy(Parameter other);

        public abstract void Clip();

        public abstract void Validate();

        public abstract SerializedFeatureItemData Serialize();

        protected void InvokeParameterChanged(ParameterChangedEventArgs.PropertyName propertyThatChanged)
        {
            ParameterChanged?.Invoke(this, new ParameterChangedEventArgs(propertyThatChanged));
        }
    }

    /// <summary>
    /// A single value with its limits. Setting a different value raises ParameterChanged.
    /// </summary>
    public class Parameter<T> : Parameter
    {
        private T _value;

        public Parameter(string name, string readableName) : base(name, readableName)
        {
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }

                _value = value;
                InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Value);
            }
        }

        public T Min { get; set; }

        public T Max { get; set; }

        public string Unit { get; set; }

        /// <summary>
        /// Valid only while the last status is Valid and the value lies within Min..Max.
        /// </summary>
        public override bool IsValid
        {
            get { return base.IsValid && InRange; }
        }

        private bool InRange
        {
            get { return Comparer<T>.Default.Compare(_value, Min) >= 0 && Comparer<T>.Default.Compare(_value, Max) <= 0; }
        }

        public override bool Equals(Parameter other)
        {
            return other is Parameter<T> parameter && EqualityComparer<T>.Default.Equals(_value, parameter.Value);
        }

        public override object Clone()
        {
            return new Parameter<T>(Name, ReadableName) { _value = _value, Min = Min, Max = Max, Unit = Unit, _status = _status, _message = _message };
        }

        /// <summary>
        /// Takes the other's limits and status, then its value, raising ParameterChanged when the
        /// value changed.
        /// </summary>
        public override void Copy(Parameter other)
        {
            var source = (Parameter<T>)other;
            Min = source.Min;
            Max = source.Max;
            _status = source.Status;
            _message = source.StatusMessage;
            Value = source.Value;
        }

        public override void Clip()
        {
            if (Comparer<T>.Default.Compare(_value, Min) < 0)
            {
                Value = Min;
            }
            else if (Comparer<T>.Default.Compare(_value, Max) > 0)
            {
                Value = Max;
            }

            Validate();
        }

        public override void Validate()
        {
            bool inRange = InRange;
            _status = inRange ? ParameterStatus.Valid : ParameterStatus.InvalidRange;
            _message = inRange ? string.Empty : string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, ReadableName, Min + " - " + Max);
        }

        public override SerializedFeatureItemData Serialize()
        {
            return new SerializedFeatureItemData(ReadableName, Convert.ToString(_value), Unit);
        }
    }

    /// <summary>
    /// A feature's view model: its parameters, and the delegates that validate and correct the
    /// model as a whole.
    /// </summary>
    public abstract class FeatureViewModel : INotifyPropertyChanged
    {
        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<bool> ViewModelChanged;

        public string FeatureId { get; }

        public string ReadableName { get; }

        public int FeatureVersion { get; }

        public int? FeatureIdExtension { get; }

        public bool HasEnabled { get; set; }

        public Dictionary<string, Parameter> Parameters { get; protected set; }

        public Action<FeatureViewModel> ValidateModelDelegate { get; set; }

        public Action<FeatureViewModel> CorrectModelDelegate { get; set; }

        public bool IsValid
        {
            get { return Parameters.Values.All(parameter => parameter.IsValid); }
        }

        public abstract object Clone();

        public abstract void InitializeParameterDictionary();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        /// <summary>
        /// Validates each parameter, then the model as a whole.
        /// </summary>
        public void Validate()
        {
            ValidateParameters();
            ValidateModelDelegate?.Invoke(this);
        }

        /// <summary>
        /// Validates each parameter, corrects the model, then validates it again.
        /// </summary>
        public void ValidateAndCorrect()
        {
            ValidateParameters();
            CorrectModelDelegate?.Invoke(this);
            Validate();
        }

        public virtual void Copy(FeatureViewModel model)
        {
            HasEnabled = model.HasEnabled;
            foreach (KeyValuePair<string, Parameter> parameter in Parameters)
            {
                parameter.Value.Copy(model.Parameters[parameter.Key]);
            }
        }

        public bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareParameters)
        {
            if (compareEnable && HasEnabled != other.HasEnabled)
            {
                return false;
            }

            return !compareParameters || Parameters.All(parameter => parameter.Value.Equals(other.Parameters[parameter.Key]));
        }

        public virtual void SubscribeEvents()
        {
        }

        public virtual void UnsubscribeEvents()
        {
        }

        protected virtual void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
        }

        protected void InvokePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void InvokeViewModelChanged(bool enabledChanged)
        {
            ViewModelChanged?.Invoke(this, enabledChanged);
        }

        private void ValidateParameters()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.Validate();
            }
        }
    }
}
