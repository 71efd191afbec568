// Stand-in for the host framework's script base: tables of received data by feature name, and
// memory bank access through the communication manager.
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureGenerics.Scripts
{
    public enum ReadWriteStatus
    {
        Pending,
        Busy
    }

    public abstract class FeatureScript
    {
        private readonly ICommunicationManager _commManager;

        protected FeatureScript(ICommunicationManager commManager, object specialParametersObject)
        {
            _commManager = commManager;
        }

        protected Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        public DataTable GetData(string featureName)
        {
            return FeatureData[featureName];
        }

        public abstract List<ushort> UsedMemoryBanks();

        /// <summary>
        /// The device answers at once, so each action runs when it is queued, in the order queued.
        /// </summary>
        protected void QueueAction(Action action, string featureName, ReadWriteStatus status, NetworkNode node)
        {
            action();
        }

        protected void ReadMemoryBank(ushort bank, byte address, byte length, Action<CommunicationMessage> callback, NetworkNode node)
        {
            callback(_commManager.ReadMemoryBank(node, bank, address, length));
        }

        protected void WriteMemoryBank(ushort bank, byte address, byte[] data, NetworkNode node)
        {
            _commManager.WriteMemoryBank(node, bank, address, data);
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
