/*
 * Final view model for the minimum dim level feature. It reuses the data class for construction
 * and copying, and keeps its event subscriptions in step by dropping them before a copy replaces
 * state and restoring them afterwards.
 */
using DeviceLayerInterface.FeatureProperties;

using FeatureGenerics.ViewModel;
using FeatureGenerics;

namespace FeatureMinDimLevel
{
    public sealed class MinDimLevelViewModel : MinDimLevelViewModelData
    {
        public MinDimLevelViewModel(string featureId,
                               string readableName,
                               int featureVersion = 1,
                               int? featureIdExtension = null) : base(featureId,
                                                                       readableName,
                                                                       featureVersion,
                                                                       featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            // The inherited Copy has already raised a change while events were unsubscribed, so
            // this call is the one raised with subscriptions restored.
            InvokeViewModelChanged(true);
        }
    }
}
