// Stand-in for the host framework's view models (FeatureGenerics.ViewModel): a feature's enabled
// state and its parameters, each with a range; only the members the plug-in and the host call.
using System;
using System.Collections.Generic;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// A feature's settings as the host shows them.
    /// </summary>
    public abstract class FeatureViewModel : ICloneable
    {
        protected bool _enabled;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        /// <summary>
        /// Raised when the model changed; the argument tells whether it did.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        /// <summary>The feature's id.</summary>
        public string FeatureId { get; private set; }

        /// <summary>The feature's readable name.</summary>
        public string ReadableName { get; private set; }

        /// <summary>The feature's version.</summary>
        public int FeatureVersion { get; private set; }

        /// <summary>The feature id's extension, if any.</summary>
        public int? FeatureIdExtension { get; private set; }

        /// <summary>The parameters by their keys.</summary>
        public Dictionary<string, Parameter> Parameters { get; protected set; }

        /// <summary>Whether the feature is enabled.</summary>
        public bool FeatureEnabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>True when every parameter's value lies within its range.</summary>
        public bool IsValid
        {
            get { return Validate(); }
        }

        /// <summary>
        /// Checks every parameter's value against its range.
        /// </summary>
        public bool Validate()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                if (!parameter.IsWithinRange)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the parameters.
        /// </summary>
        public abstract void InitializeParameterDictionary();

        /// <summary>
        /// Copies the model.
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// Tells whether the model equals what the device gave.
        /// </summary>
        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        /// <summary>
        /// Takes the enabled state and each parameter's range and value of another model.
        /// </summary>
        public virtual void Copy(FeatureViewModel model)
        {
            _enabled = model._enabled;
            foreach (KeyValuePair<string, Parameter> parameter in Parameters)
            {
                parameter.Value.CopyFrom(model.Parameters[parameter.Key]);
            }
        }

        /// <summary>
        /// Compares the enabled state and/or the parameters' values, as the flags say.
        /// </summary>
        public bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            if (compareEnable && _enabled != other._enabled)
            {
                return false;
            }
            if (compareConfiguration)
            {
                foreach (KeyValuePair<string, Parameter> parameter in Parameters)
                {
                    if (!other.Parameters.TryGetValue(parameter.Key, out Parameter otherParameter) ||
                        !parameter.Value.ValueEquals(otherParameter))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Tells the listeners that the model changed.
        /// </summary>
        public void InvokeViewModelChanged(bool hasChanged)
        {
            ViewModelChanged?.Invoke(this, hasChanged);
        }

        /// <summary>
        /// Lets a parameter's change reach the model's listeners.
        /// </summary>
        public void SubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.Changed += OnParameterChanged;
            }
        }

        /// <summary>
        /// Stops a parameter's change from reaching the model's listeners.
        /// </summary>
        public void UnsubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.Changed -= OnParameterChanged;
            }
        }

        private void OnParameterChanged(object sender, EventArgs e)
        {
            InvokeViewModelChanged(true);
        }
    }

    /// <summary>
    /// A feature's setting.
    /// </summary>
    public abstract class Parameter
    {
        protected Parameter(string key, string readableName)
        {
            Key = key;
            ReadableName = readableName;
        }

        /// <summary>Raised when the range or the value changed.</summary>
        public event EventHandler Changed;

        /// <summary>The parameter's key.</summary>
        public string Key { get; private set; }

        /// <summary>The parameter's readable name.</summary>
        public string ReadableName { get; private set; }

        /// <summary>The value's unit.</summary>
        public string Unit { get; set; }

        internal abstract bool IsWithinRange { get; }

        internal abstract bool ValueEquals(Parameter other);

        internal abstract void CopyFrom(Parameter other);

        protected void InvokeChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A setting with a value and its range; a value out of range is kept, and makes the model invalid.
    /// </summary>
    public class Parameter<T> : Parameter where T : IComparable<T>
    {
        private T _min;
        private T _max;
        private T _value;

        public Parameter(string key, string readableName) : base(key, readableName)
        {
        }

        /// <summary>The lowest valid value.</summary>
        public T Min
        {
            get { return _min; }
            set { _min = value; InvokeChanged(); }
        }

        /// <summary>The highest valid value.</summary>
        public T Max
        {
            get { return _max; }
            set { _max = value; InvokeChanged(); }
        }

        /// <summary>The value.</summary>
        public T Value
        {
            get { return _value; }
            set { _value = value; InvokeChanged(); }
        }

        internal override bool IsWithinRange
        {
            get { return _value.CompareTo(_min) >= 0 && _value.CompareTo(_max) <= 0; }
        }

        internal override bool ValueEquals(Parameter other)
        {
            return other is Parameter<T> parameter && _value.CompareTo(parameter._value) == 0;
        }

        internal override void CopyFrom(Parameter other)
        {
            Parameter<T> parameter = (Parameter<T>)other;
            Min = parameter._min;
            Max = parameter._max;
            Value = parameter._value;
        }
    }
}
