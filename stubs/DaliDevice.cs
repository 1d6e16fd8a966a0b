// Stand-in for a DALI lighting device, which can't be had here: memory banks of bytes, all 0 and
// unlocked at first. A command entry is kept in the same store, under its entry number as the bank.
using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// A DALI device in memory that answers the communication layer's requests.
    /// </summary>
    public class DaliDevice : ICommunicationManager
    {
        private readonly SortedDictionary<ushort, byte[]> _memoryBanks = new SortedDictionary<ushort, byte[]>();
        private readonly HashSet<ushort> _lockedBanks = new HashSet<ushort>();

        /// <summary>
        /// Every memory bank written so far, by its number, for the host to see.
        /// </summary>
        public IReadOnlyDictionary<ushort, byte[]> MemoryBanks
        {
            get { return _memoryBanks; }
        }

        /// <summary>
        /// A byte of a memory bank; the host may set it whether the bank is locked or not.
        /// </summary>
        public byte this[ushort bank, byte offset]
        {
            get { return Bank(bank)[offset]; }
            set { Bank(bank)[offset] = value; }
        }

        /// <summary>
        /// Tells whether writes to a memory bank are refused.
        /// </summary>
        public bool IsLocked(ushort bank)
        {
            return _lockedBanks.Contains(bank);
        }

        /// <summary>
        /// Answers with the bytes that are there.
        /// </summary>
        public CommunicationMessage ReadMemoryBank(NetworkNode node, ushort bank, byte offset, byte length)
        {
            byte[] data = new byte[length];
            Array.Copy(Bank(bank), offset, data, 0, length);
            return new CommunicationMessage { Data = data };
        }

        /// <summary>
        /// Stores the bytes unless the bank is locked.
        /// </summary>
        public void WriteMemoryBank(NetworkNode node, ushort bank, byte offset, byte[] data)
        {
            if (!IsLocked(bank))
            {
                data.CopyTo(Bank(bank), offset);
            }
        }

        /// <summary>
        /// Stores the command's data at that entry and offset; the stand-in takes a command once.
        /// </summary>
        public void WriteCommandEntry(NetworkNode node, ushort entry, byte offset, byte[] data, bool sendTwice)
        {
            data.CopyTo(Bank(entry), offset);
        }

        /// <summary>
        /// Allows writes to a memory bank.
        /// </summary>
        public void UnlockMemoryBank(NetworkNode node, ushort bank)
        {
            _lockedBanks.Remove(bank);
        }

        /// <summary>
        /// Refuses writes to a memory bank.
        /// </summary>
        public void LockMemoryBank(NetworkNode node, ushort bank)
        {
            _lockedBanks.Add(bank);
        }

        private byte[] Bank(ushort bank)
        {
            if (!_memoryBanks.TryGetValue(bank, out byte[] bytes))
            {
                bytes = new byte[256];
                _memoryBanks.Add(bank, bytes);
            }
            return bytes;
        }
    }
}
