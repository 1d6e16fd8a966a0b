// Stand-in for the host framework's plug-in interfaces (FeatureGenerics.Interfaces): how the host
// loads a feature plug-in and saves and loads its data.
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// A feature plug-in as the host loads it.
    /// </summary>
    public interface IFeaturePlugin
    {
        /// <summary>The feature's id.</summary>
        string FeatureId { get; }

        /// <summary>The script for the id, or null.</summary>
        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        /// <summary>The feature's view model.</summary>
        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);

        /// <summary>Takes the device's properties into the view model.</summary>
        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);

        /// <summary>The feature's data handler.</summary>
        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }

    /// <summary>
    /// A data handler whose data the host saves to and loads from files.
    /// </summary>
    public interface IFileDataHandler
    {
        /// <summary>The model's data to save.</summary>
        FeatureData GetFeatureData(bool allowSaving);

        /// <summary>A new model from loaded data.</summary>
        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }

    /// <summary>
    /// The features a device has.
    /// </summary>
    public interface IFeatures
    {
    }

    /// <summary>
    /// The current user's privileges.
    /// </summary>
    public class PrivilegesData
    {
    }
}
