// Stand-in for the host framework's data handlers (FeatureGenerics.DataHandler): the link between
// a feature's view model, its script and the host's files.
using System;
using System.Collections.Generic;
using System.Data;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// Reads and writes a feature's model through its script.
    /// </summary>
    public abstract class FeatureDataHandlerBase
    {
        private FeatureScript _script;

        protected FeatureDataHandlerBase(FeatureViewModel model, string featureId)
        {
            Model = model;
            TempModel = (FeatureViewModel)model.Clone();
            FeatureId = featureId;
        }

        /// <summary>
        /// Raised with a message and its exception, if any, when an action failed.
        /// </summary>
        public event Action<string, Exception> ErrorMessage;

        /// <summary>The model the host shows.</summary>
        public FeatureViewModel Model { get; private set; }

        /// <summary>The model that takes what the reads return.</summary>
        public FeatureViewModel TempModel { get; private set; }

        /// <summary>The feature's id.</summary>
        public string FeatureId { get; private set; }

        /// <summary>The device to read from.</summary>
        public NetworkNode ReadNode { get; set; }

        /// <summary>The device to write to.</summary>
        public NetworkNode WriteNode { get; set; }

        /// <summary>The script that talks to the device; its reads reach HandleFeatureDataReceived.</summary>
        public FeatureScript Script
        {
            get { return _script; }
            set
            {
                _script = value;
                _script.FeatureDataReceived += HandleFeatureDataReceived;
            }
        }

        /// <summary>Reads the enabled state into TempModel.</summary>
        public abstract void ReadEnabled();

        /// <summary>Reads the configuration into TempModel.</summary>
        public abstract void ReadConfiguration();

        /// <summary>Writes the model's enabled state.</summary>
        public abstract void WriteEnabled();

        /// <summary>Writes the model's configuration.</summary>
        public abstract void WriteConfiguration();

        /// <summary>Takes an item the script has read into TempModel.</summary>
        public abstract void HandleFeatureDataReceived(string featureName);

        protected void ExecuteReadWriteFunction(Action action, string featureName)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                InvokeErrorMessage(exception.Message, exception);
            }
        }

        protected void InvokeErrorMessage(string message, Exception exception)
        {
            ErrorMessage?.Invoke(message, exception);
        }
    }

    /// <summary>
    /// A feature's data as the host saves and loads it.
    /// </summary>
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        /// <summary>The feature's id.</summary>
        public string FeatureId { get; private set; }

        /// <summary>The feature id's extension, if any.</summary>
        public int? FeatureIdExtension { get; private set; }

        /// <summary>The feature's version.</summary>
        public int FeatureVersion { get; private set; }

        /// <summary>The items by name.</summary>
        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    /// <summary>
    /// One item of a feature's data.
    /// </summary>
    public class FeatureItemData
    {
        /// <summary>The item's name.</summary>
        public string ItemName { get; set; }

        /// <summary>The item's table.</summary>
        public DataTable FeatureData { get; set; }
    }
}
