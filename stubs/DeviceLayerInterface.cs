// Stand-in for the host's device layer (DeviceLayerInterface): what a device reports of itself.
namespace DeviceLayerInterface
{
    using DeviceLayerInterface.FeatureProperties;

    /// <summary>
    /// What a device reports of its capabilities.
    /// </summary>
    public interface IDeviceProperties
    {
    }

    /// <summary>
    /// The device properties the host hands to the plug-in.
    /// </summary>
    public class DeviceProperties : IDeviceProperties, IPropertiesMinDimLevel
    {
        /// <summary>
        /// The device's own minimum dimming level in percent, or null when it reports none.
        /// </summary>
        public int? MinimumDimLevel { get; set; }
    }
}

namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// Device properties of the MinDimLevel feature.
    /// </summary>
    public interface IPropertiesMinDimLevel : IDeviceProperties
    {
        /// <summary>
        /// The device's own minimum dimming level in percent, or null when it reports none.
        /// </summary>
        int? MinimumDimLevel { get; }
    }
}
