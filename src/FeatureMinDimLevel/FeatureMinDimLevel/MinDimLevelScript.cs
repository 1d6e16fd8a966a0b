using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility.FeatureSet;

namespace FeatureMinDimLevel
{
    /// <summary>
    /// Device script base class for the MinDimLevel feature.
    /// This script shouldn't be used directly but rather inherited.
    /// </summary>
    internal abstract class MinDimLevelScript : FeatureScript
    {
        /// <summary>
        /// Creates the feature types data tables.
        /// </summary>
        /// <param name="commManager">Reference to the comm layer for sending/receiving messages</param>
        internal MinDimLevelScript(ICommunicationManager commManager) : base(commManager, null)
        {
            // Read and Set methods index FeatureData by these keys, so every table and its one
            // same-named column are created here, before any action can be queued.
            FeatureData.Add(MinDimLevel.Enabled, new DataTable(MinDimLevel.Enabled));
            FeatureData[MinDimLevel.Enabled].Columns.Add(MinDimLevel.Enabled, typeof(bool));
            FeatureData.Add(MinDimLevel.Value, new DataTable(MinDimLevel.Value));
            FeatureData[MinDimLevel.Value].Columns.Add(MinDimLevel.Value, typeof(int));
            FeatureData.Add(MinDimLevel.PhysicalMinDimLevel, new DataTable(MinDimLevel.PhysicalMinDimLevel));
            FeatureData[MinDimLevel.PhysicalMinDimLevel].Columns.Add(MinDimLevel.PhysicalMinDimLevel, typeof(int));
            // PhysicalMinDimLevel alone starts with a row holding 0. Enabled and Value start
            // empty, and this row stays until ReadPhysicalNode clears it.
            FeatureData[MinDimLevel.PhysicalMinDimLevel].Rows.Add(0);
        }

        /// <summary>
        /// Clears the 'Enabled' feature data, then queues the read of 'Enabled'
        /// </summary>
        /// <param name="node">Device to execute the comms to</param>
        internal void ReadEnabledNode(NetworkNode node)
        {
            // Clearing before queueing keeps an earlier result out of the table while the read is
            // pending. The table stays empty until a row is added again.
            FeatureData[MinDimLevel.Enabled].Clear();
            QueueAction(() => ProcessEnabledNode(node), MinDimLevel.Enabled, ReadWriteStatus.Read, node);
        }

        /// <summary>
        /// Clears the 'Enabled' feature data, then queues the write of 'Enabled'
        /// </summary>
        /// <param name="enabled">enabled</param>
        /// <param name="node">Device to execute the comms to</param>
        internal void SetEnabledNode(bool enabled, NetworkNode node)
        {
            FeatureData[MinDimLevel.Enabled].Clear();
            // A write also empties the Enabled table, so readers see no value until a row is added
            // again.
            QueueAction(() => WriteEnabledNode(enabled, node), MinDimLevel.Enabled, ReadWriteStatus.Write, node);
        }

        /// <summary>
        /// Clears the 'Value' feature data, then queues the read of 'Value'
        /// </summary>
        /// <param name="node">Device to execute the comms to</param>
        internal void ReadValueNode(NetworkNode node)
        {
            FeatureData[MinDimLevel.Value].Clear();
            QueueAction(() => ProcessValueNode(node), MinDimLevel.Value, ReadWriteStatus.Read, node);
        }

        /// <summary>
        /// Clears the 'PhysicalMinDimLevel' feature data, then queues the read of 'PhysicalMinDimLevel'
        /// </summary>
        /// <param name="node">Device to execute the comms to</param>
        internal void ReadPhysicalNode(NetworkNode node)
        {
            FeatureData[MinDimLevel.PhysicalMinDimLevel].Clear();
            QueueAction(() => ProcessPhysicalNode(node), MinDimLevel.PhysicalMinDimLevel, ReadWriteStatus.Read, node);
        }

        /// <summary>
        /// Clears the 'Value' feature data, then queues the write of 'Value'
        /// </summary>
        /// <param name="minDimLevelValue">minDimLevelValue, 0 to 100</param>
        /// <param name="node">Device to execute the comms to</param>
        internal void SetMinDimLevelNode(int minDimLevelValue, NetworkNode node)
        {
            // Accepts 0 to 100 inclusive. The check runs before the clear, so a rejected value
            // leaves the current Value row in place and queues nothing.
            if (minDimLevelValue < 0)
                throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, nameof(minDimLevelValue), 0));
            else if (minDimLevelValue > 100)
                throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, nameof(minDimLevelValue), 100));
            FeatureData[MinDimLevel.Value].Clear();
            QueueAction(() => WriteMinDimLevelNode(minDimLevelValue, node), MinDimLevel.Value, ReadWriteStatus.Write, node);
        }

        /// <summary>
        /// Rows.Add appends and never replaces, so adding twice without a clear leaves two rows.
        /// </summary>
        protected void AddValueRow(int minDimLevelValue)
        {
            FeatureData[MinDimLevel.Value].Rows.Add(minDimLevelValue);
        }

        protected void AddPhysicalRow(int physicalMinDimLevel)
        {
            // Without a prior clear this sits after the initial 0 row from the constructor.
            FeatureData[MinDimLevel.PhysicalMinDimLevel].Rows.Add(physicalMinDimLevel);
        }

        protected void AddEnabledRow(bool enabled)
        {
            FeatureData[MinDimLevel.Enabled].Rows.Add(enabled);
        }

        /// <summary>
        /// Device callback method. Will create comms for the Get Enabled action.
        /// </summary>
        /// <param name="node">The network node this action was executed on</param>
        protected abstract void ProcessEnabledNode(NetworkNode node);

        /// <summary>
        /// Device callback method. Will create comms for the Get Value action.
        /// </summary>
        /// <param name="node">The network node this action was executed on</param>
        protected abstract void ProcessValueNode(NetworkNode node);

        /// <summary>
        /// Device callback method. Will create comms for the Get PhysicalMinDimLevel action.
        /// </summary>
        /// <param name="node">The network node this action was executed on</param>
        protected abstract void ProcessPhysicalNode(NetworkNode node);

        /// <summary>
        /// Device callback method. Will create comms for the Set Enabled action.
        /// </summary>
        /// <param name="enabled">The value for the 'Enabled' parameter</param>
        /// <param name="node">The network node this action was executed on</param>
        protected abstract void WriteEnabledNode(bool enabled, NetworkNode node);

        /// <summary>
        /// Device callback method. Will create comms for the Set Value action.
        /// </summary>
        /// <param name="value">The value for the 'Value' parameter</param>
        /// <param name="node">The network node this action was executed on</param>
        protected abstract void WriteMinDimLevelNode(int value, NetworkNode node);

        /// <summary>
        /// Response handlers for derived scripts. Only the PhysicalMinDimLevel handler is given the
        /// node.
        /// </summary>
        protected abstract void OnEnabledReceived(CommunicationMessage message);

        protected abstract void OnValueReceived(CommunicationMessage message);

        protected abstract void OnPhysicalMinDimLevelReceived(CommunicationMessage message, NetworkNode node);
    }
}
