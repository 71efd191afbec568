// Stand-in for the device: its memory banks as byte arrays. Banks start locked; a write lands only
// while its bank is unlocked. Whoever creates it puts the thermistor bank's beta and reference
// resistance into it, high byte first.
using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    public class MemoryBankDevice : ICommunicationManager
    {
        private const int BankSize = 256;

        private readonly Dictionary<ushort, byte[]> _banks = new Dictionary<ushort, byte[]>();

        private readonly HashSet<ushort> _unlockedBanks = new HashSet<ushort>();

        /// <summary>
        /// The bank's bytes, as the device holds them.
        /// </summary>
        public byte[] Bank(ushort bank)
        {
            if (!_banks.TryGetValue(bank, out byte[] bytes))
            {
                bytes = new byte[BankSize];
                _banks.Add(bank, bytes);
            }

            return bytes;
        }

        public bool IsLocked(ushort bank)
        {
            return !_unlockedBanks.Contains(bank);
        }

        public CommunicationMessage ReadMemoryBank(NetworkNode node, ushort bank, byte address, byte length)
        {
            byte[] data = new byte[length];
            Array.Copy(Bank(bank), address, data, 0, length);
            return new CommunicationMessage { Addr = address, Data = data };
        }

        public void WriteMemoryBank(NetworkNode node, ushort bank, byte address, byte[] data)
        {
            if (IsLocked(bank))
            {
                throw new InvalidOperationException(string.Format("Memory bank {0} is locked.", bank));
            }

            data.CopyTo(Bank(bank), address);
        }

        public void UnlockMemoryBank(NetworkNode node, ushort bank)
        {
            _unlockedBanks.Add(bank);
        }

        public void LockMemoryBank(NetworkNode node, ushort bank)
        {
            _unlockedBanks.Remove(bank);
        }
    }
}
