#region Using Directives

using System;
using System.Data;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

#endregion Using Directives

namespace FeatureMinDimLevel
{
    /// <summary>
    /// Plug-in entry for the MinDimLevel feature: picks the script for an id and builds the view
    /// model and data handler.
    /// </summary>
    public class FeatureMinDimLevel : IFeaturePlugin
    {
        #region Interface Methods

        public string FeatureId
        {
            get { return Utility.FeatureSet.MinDimLevel.FeatureId; }
        }

        /// <summary>
        /// This function returns the instance of the Script object, based on the key passed to it. The Script object is responsible
        /// for handling all the Read and Write operations pertaining to the Min Dim Level Feature
        /// </summary>
        /// <param name="scriptId">Unique identifier of the script needed</param>
        /// <param name="commManager">Communication manager to be used in the script.</param>
        /// <param name="specialParametersObject"> Any special parameters that need to be passed.</param>
        /// <returns></returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            // Ids compare ordinally and case-sensitively. The second id is a literal with no
            // ScriptAlias constant, and any other id returns null.
            if (scriptId == Utility.FeatureSet.MinDimLevel.ScriptAlias.MinDimLevelScript)
            {
                return new StandardMinDimLevelScript(commManager);
            }
            else if (scriptId == "MinDimLevelPropertiesScript")
            {
                return new LockedBankMinDimLevelScript(commManager);
            }

            return null;
        }

        /// <summary>
        /// Get the View Model associated with this feature, if it has one.
        /// </summary>
        /// <param name="featureVersion">Version of the feature.</param>
        /// <param name="featureId">Unique identifier of this feature.</param>
        /// <param name="readableName">Readable name of the feature if any.</param>
        /// <param name="specialParametersObject">Any special parameters that need to be passed.</param>
        /// <returns>Appropriate view model for the feature if any, else null.</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null,
                                             object specialParametersObject = null)
        {
            // The id and short name always come from the MinDimLevel constants, whatever is passed
            // in.
            return new MinDimLevelViewModel(Utility.FeatureSet.MinDimLevel.FeatureId, Utility.FeatureSet.MinDimLevel.ShortName,
                                            featureVersion);
        }

        /// <summary>
        /// Initializes the properties inside the view model based on the properties in the Device Properties object.
        /// </summary>
        /// <param name="properties">Device properties object containing information about the device's capabilities.</param>
        /// <param name="viewModel">The view model associated with the feature</param>
        /// <param name="readNode">The NetworkNode for the device</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            MinDimLevelValidator.Validate(properties, viewModel);
        }

        /// <summary>
        /// Populates the Data Handler object with the appropriate Model object that can be used to store the feature's data, and a TempModel object as well.
        /// This method should also create the FeatureScripts object an populate it with the necessary scripts.
        /// </summary>
        /// <param name="viewModel">The view model of the feature.</param>
        /// <param name="featureSet">Interface that contains a list of features that are available on the device.</param>
        /// <param name="privilegesData">Privileges For the current user. May be null in non secured or local connections</param>        
        /// <returns>Returns the data handler object associated with this particular version of the feature.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as-cast gives null for a view model of any other type, and that null is what
            // reaches the base constructor.
            return new MinDimLevelDataHandler(viewModel as MinDimLevelViewModel);
        }

        #endregion Interface Methods
    }

    /// <summary>
    /// Moves the feature's data between the model, the device script and saved files. Reads land in
    /// TempData, while writes and saves use Model.
    /// </summary>
    internal class MinDimLevelDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        public MinDimLevelDataHandler(MinDimLevelViewModel model) : base(model, Utility.FeatureSet.MinDimLevel.FeatureId)
        {

        }


        #region Properties

        /// <summary>
        /// A direct cast, so a model that is not MinDimLevelViewModelData throws
        /// InvalidCastException on first access.
        /// </summary>
        private MinDimLevelViewModelData Data
        {
            get { return (MinDimLevelViewModelData)Model; }
        }

        private MinDimLevelViewModelData TempData
        {
            get { return (MinDimLevelViewModelData)TempModel; }
        }

        #endregion Properties

        public bool IsDataValidForSaving()
        {
            return Model.IsValid;
        }

        /// <summary>
        /// Both early returns give a FeatureData with no items, never null. SetFeatureData rejects
        /// such a result because it needs both items.
        /// </summary>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
            if (!Model.IsValid)
            {
                string invalidInformation = String.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid,
                                                          FeatureId);
                InvokeErrorMessage(invalidInformation, null);
                return featureData;
            }

            // If we're only allowing viewing, create and return an empty file.
            if (allowSaving == false)
            {
                return featureData;
            }

            // The table name, column name and item key are the same string, and
            // TransferTableToModel_ForEnabled finds the value by that column name.
            DataTable tableForEnabled = CreateTableForEnabled();
            FeatureItemData featureItemDataForEnabled = new FeatureItemData()
            {
                ItemName = Utility.FeatureSet.MinDimLevel.Enabled,
                FeatureData = tableForEnabled
            };
            featureData.ItemData.Add(featureItemDataForEnabled.ItemName, featureItemDataForEnabled);

            // Only MinDimLevelValue.Value is saved. The physical minimum (Min) is not, so a load
            // keeps whatever Min the model already has.
            DataTable tableForValue = CreateTableForValue();
            FeatureItemData featureItemDataForValue = new FeatureItemData()
            {
                ItemName = Utility.FeatureSet.MinDimLevel.Value,
                FeatureData = tableForValue
            };
            featureData.ItemData.Add(featureItemDataForValue.ItemName, featureItemDataForValue);

            return featureData;
        }


        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // Both items must be present even when only one is to be loaded; otherwise an error is
            // raised and null is returned.
            if ((!data.ItemData.ContainsKey(Utility.FeatureSet.MinDimLevel.Enabled)) ||
                (!data.ItemData.ContainsKey(Utility.FeatureSet.MinDimLevel.Value)))
            {
                string invalidInformation = String.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues,
                                                          base.FeatureId);
                InvokeErrorMessage(invalidInformation, null);
                return null;
            }

            // The file's values go into a clone, which is returned; this handler's Model is not
            // replaced. With a flag false, that item keeps the clone's value.
            MinDimLevelViewModelData newModel = (MinDimLevelViewModelData)Model.Clone();
            if (allowLoadingEnabled)
            {
                DataTable enabledTable = data.ItemData[Utility.FeatureSet.MinDimLevel.Enabled].FeatureData;
                TransferTableToModel_ForEnabled(enabledTable, newModel);
            }

            if (allowLoadingConfiguration)
            {
                DataTable valueTable = data.ItemData[Utility.FeatureSet.MinDimLevel.Value].FeatureData;
                TransferTableToModel_ForValue(valueTable, newModel);
            }

            // Validate the Model so that all our results are current.
            newModel.Validate();

            return newModel;
        }

        public override void ReadEnabled()
        {
            // The cast runs outside the action given to ExecuteReadWriteFunction, so a script of
            // another type throws here rather than inside it. The same applies to the other reads
            // and writes.
            StandardMinDimLevelScript minDimLevelScript = (StandardMinDimLevelScript)Script;
            ExecuteReadWriteFunction(() => { minDimLevelScript.ReadEnabledNode(ReadNode); },
                                     Utility.FeatureSet.MinDimLevel.Enabled);
        }

        public override void ReadConfiguration()
        {
            StandardMinDimLevelScript minDimLevelScript = (StandardMinDimLevelScript)Script;

            // The physical minimum is read only when the device did not supply a parameter. Its
            // table also goes to TransferTableToModel_ForValue.
            if (!Data.HadDeviceParameter)
            {
                ExecuteReadWriteFunction(() => { minDimLevelScript.ReadPhysicalNode(ReadNode); },
                                         Utility.FeatureSet.MinDimLevel.PhysicalMinDimLevel);
            }

            ExecuteReadWriteFunction(() => { minDimLevelScript.ReadValueNode(ReadNode); },
                                     Utility.FeatureSet.MinDimLevel.Value);
        }

        public override void WriteEnabled()
        {
            StandardMinDimLevelScript minDimLevelScript = (StandardMinDimLevelScript)Script;
            ExecuteReadWriteFunction(() => { minDimLevelScript.SetEnabledNode(Model.FeatureEnabled, WriteNode); },
                                     Utility.FeatureSet.MinDimLevel.Enabled);
        }

        public override void WriteConfiguration()
        {
            StandardMinDimLevelScript minDimLevelScript = (StandardMinDimLevelScript)Script;
            ExecuteReadWriteFunction(
                () => { minDimLevelScript.SetMinDimLevelNode(Data.MinDimLevelValue.Value, WriteNode); },
                Utility.FeatureSet.MinDimLevel.Value);
        }

        public override void HandleFeatureDataReceived(string featureName)
        {            
            // Names other than the three items are fetched and then ignored. Value and
            // PhysicalMinDimLevel share one transfer, which checks each column on its own.
            DataTable dataTable = Script.GetData(featureName);
            if (featureName == Utility.FeatureSet.MinDimLevel.Enabled)
            {
                TransferTableToModel_ForEnabled(dataTable, TempData);
            }
            else if ((featureName == Utility.FeatureSet.MinDimLevel.Value) || (featureName == Utility.FeatureSet.MinDimLevel.PhysicalMinDimLevel))
            {
                TransferTableToModel_ForValue(dataTable, TempData);
            }
        }

        #region Private Methods

        private DataTable CreateTableForEnabled()
        {
            DataTable table = new DataTable(Utility.FeatureSet.MinDimLevel.Enabled);

            table.Columns.Add(Utility.FeatureSet.MinDimLevel.Enabled, typeof(bool));
            table.Rows.Add(new object[1] {Model.FeatureEnabled});

            return table;
        }

        private DataTable CreateTableForValue()
        {
            DataTable table = new DataTable(Utility.FeatureSet.MinDimLevel.Value);

            table.Columns.Add(Utility.FeatureSet.MinDimLevel.Value, typeof(int));
            table.Rows.Add(new object[1] {Data.MinDimLevelValue.Value});

            return table;
        }

        private void TransferTableToModel_ForEnabled(DataTable table, MinDimLevelViewModelData model)
        {
            // A table missing the column, or with zero or several rows, leaves the model unchanged
            // without an error. A DBNull or non-bool cell throws InvalidCastException.
            if ((table.Columns.Contains(Utility.FeatureSet.MinDimLevel.Enabled)) && (table.Rows.Count == 1))
            {
                model.FeatureEnabled = (bool)table.Rows[0][Utility.FeatureSet.MinDimLevel.Enabled];
            }
        }

        private void TransferTableToModel_ForValue(DataTable table, MinDimLevelViewModelData model)
        {
            if (table.Columns.Contains(Utility.FeatureSet.MinDimLevel.Value) && (table.Rows.Count == 1))
            {                
                // Unboxing needs a boxed int exactly, so a long or DBNull cell throws
                // InvalidCastException.
                model.MinDimLevelValue.Value = (int)table.Rows[0][Utility.FeatureSet.MinDimLevel.Value];
            }

            if (table.Columns.Contains(Utility.FeatureSet.MinDimLevel.PhysicalMinDimLevel) &&
                table.Rows.Count == 1)
            {
                int physicalValue = (int)table.Rows[0][Utility.FeatureSet.MinDimLevel.PhysicalMinDimLevel];
                // Zero leaves Min unchanged, so 0 counts as no reading: 0 keeps the old Min, while
                // 5 sets it to 5. Value is not moved to the new Min.
                if (physicalValue != 0)
                {
                    model.MinDimLevelValue.Min = physicalValue;
                }
            }
        }

        #endregion Private Methods
    }
}
