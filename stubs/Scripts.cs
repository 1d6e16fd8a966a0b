// Stand-in for the host framework's device scripts (FeatureGenerics.Scripts). The host queues a
// script's actions; here an action runs against the device at once, and a read's table is
// announced when it is done.
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureGenerics.Scripts
{
    /// <summary>
    /// Whether an action reads or writes.
    /// </summary>
    public enum ReadWriteStatus
    {
        Read,
        Write
    }

    /// <summary>
    /// A feature's device script: reads into and writes from its data tables.
    /// </summary>
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager _commManager;

        protected FeatureScript(ICommunicationManager commManager, object specialParametersObject)
        {
            _commManager = commManager;
        }

        /// <summary>
        /// Raised with the item's name once a read's data has arrived.
        /// </summary>
        public event Action<string> FeatureDataReceived;

        /// <summary>
        /// The data tables by item name.
        /// </summary>
        protected Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        /// <summary>
        /// The data table of an item.
        /// </summary>
        public DataTable GetData(string featureName)
        {
            return FeatureData[featureName];
        }

        /// <summary>
        /// The memory banks the script uses.
        /// </summary>
        public virtual List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>();
        }

        protected void QueueAction(Action action, string featureName, ReadWriteStatus status, NetworkNode node)
        {
            action();
            if (status == ReadWriteStatus.Read)
            {
                FeatureDataReceived?.Invoke(featureName);
            }
        }

        protected void ReadMemoryBank(ushort bank, byte offset, byte length, Action<CommunicationMessage> callback, NetworkNode node)
        {
            callback(_commManager.ReadMemoryBank(node, bank, offset, length));
        }

        protected void WriteMemoryBank(ushort bank, byte offset, byte[] data, NetworkNode node)
        {
            _commManager.WriteMemoryBank(node, bank, offset, data);
        }

        protected void WriteCommandEntry(ushort entry, byte offset, byte[] data, NetworkNode node, bool sendTwice)
        {
            _commManager.WriteCommandEntry(node, entry, offset, data, sendTwice);
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.UnlockMemoryBank(node, bank);
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.LockMemoryBank(node, bank);
        }
    }
}
