/*
 * Checks a feature view model before it is used. A null model throws ArgumentException, and a
 * model that is not MinDimLevelViewModelData throws InvalidCastException. Otherwise the typed
 * overload applies device limits: when the properties expose a minimum dim level, it becomes the
 * parameter's lower bound and HadDeviceParameter is set.
 */
using System;

using FeatureGenerics;

using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;

using FeatureGenerics.ViewModel;

namespace FeatureMinDimLevel
{
    internal static class MinDimLevelValidator
    {
        public static void Validate(IDeviceProperties properties, FeatureViewModel model)
        {
            if (model == null)
            {
                throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
            }

            // The validation performed inside this calls into the overloaded one.
            if (!(model is MinDimLevelViewModelData specificModel))
            {
                throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
            }
            // The as cast gives null for properties that lack the interface, and the overload then
            // leaves the model unchanged.
            Validate(properties as IPropertiesMinDimLevel, specificModel);
        }

        private static void Validate(
           IPropertiesMinDimLevel properties, MinDimLevelViewModelData model)
        {
            if (properties != null && properties.MinimumDimLevel != null)
            {
                model.MinDimLevelValue.Min = properties.MinimumDimLevel.Value;
                model.HadDeviceParameter = true;
            }
        }
    }
}
