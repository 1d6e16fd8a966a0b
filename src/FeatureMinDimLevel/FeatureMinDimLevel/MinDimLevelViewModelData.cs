/*
 * Holds the minimum dim level feature's state: the base enabled flag and one integer percentage
 * parameter, which is stored in the base Parameters dictionary under a fixed key. The public
 * constructor builds the dictionary and sets the parameter's range to 0..100 with a value of 0.
 * Clone uses the private copy constructor, which rebuilds the dictionary and then copies state
 * from the source. The validator may later raise the minimum and set HadDeviceParameter.
 */
using FeatureGenerics.ViewModel;
using FeatureGenerics;
using DeviceLayerInterface.FeatureProperties;

namespace FeatureMinDimLevel
{
    public class MinDimLevelViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Upper bound of the percentage parameter. The lower bound starts at 0, and the validator
        /// may raise it from device properties.
        /// </summary>
        private const int MAX_MINDIMLEVEL_VALUE = 100;

        public MinDimLevelViewModelData(string featureId,
                               string readableName,
                               int featureVersion = 1,
                               int? featureIdExtension = null) : base(featureId,
                                                                       readableName,
                                                                       featureVersion,
                                                                       featureIdExtension)
        {
            // The dictionary must exist before MinDimLevelValue is read, because that getter
            // indexes Parameters by key and casts the result to Parameter<int>.
            InitializeParameterDictionary();
            _enabled = false;

            MinDimLevelValue.Min = 0;
            MinDimLevelValue.Max = MAX_MINDIMLEVEL_VALUE;
            MinDimLevelValue.Value = 0;
        }

        private MinDimLevelViewModelData(MinDimLevelViewModelData model) : base(model.FeatureId,
                                                                       model.ReadableName,
                                                                       model.FeatureVersion,
                                                                       model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            // Copies the source's state into the newly built dictionary. Calling the base version
            // skips this class's change notification.
            base.Copy(model);
        }

        /// <summary>
        /// Set only by the validator, when the device properties supply a minimum dim level.
        /// </summary>
        public bool HadDeviceParameter { get; set; }

        public Parameter<int> MinDimLevelValue
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.MinDimLevelParameterKey]; }
        }

        public override object Clone()
        {
            return new MinDimLevelViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other,
                                                       bool compareEnable,
                                                       bool compareConfiguration)
        {
            // Any other view model type counts as unequal. Matching types compare their parameters
            // through EqualsWithParams.
            if (!(other is MinDimLevelViewModelData))
            {
                return false;
            }

            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged(true);
        }

        public sealed override void InitializeParameterDictionary()
        {
            // Replaces the whole dictionary, so any earlier parameter objects, along with their
            // Min, Max and Value, are discarded.
            Parameters = new System.Collections.Generic.Dictionary<string, Parameter>
            {
                { ParameterKeys.MinDimLevelParameterKey, new Parameter<int>(ParameterKeys.MinDimLevelParameterKey, Strings.MinDimLevelReadableName) { Unit = FeatureGenericStrings.ViewModel_Percentage }}
            };
        }

        private static class ParameterKeys
        {
            public static string MinDimLevelParameterKey
            {
                get { return "minDimLevelValue"; }
            }
        }
    }
}
