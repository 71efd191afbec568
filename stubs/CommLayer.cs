// Stand-in for the host program's communication and network layers: only the members that the
// plug-in and its script base call.
using NetworkLayout;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// Reads, writes, locks and unlocks a device's memory banks.
    /// </summary>
    public interface ICommunicationManager
    {
        CommunicationMessage ReadMemoryBank(NetworkNode node, ushort bank, byte address, byte length);

        void WriteMemoryBank(NetworkNode node, ushort bank, byte address, byte[] data);

        void UnlockMemoryBank(NetworkNode node, ushort bank);

        void LockMemoryBank(NetworkNode node, ushort bank);
    }
}

namespace CommLayerInterface
{
    /// <summary>
    /// A device's reply: the address read and the bytes from there.
    /// </summary>
    public class CommunicationMessage
    {
        public int Addr { get; set; }

        public byte[] Data { get; set; }
    }
}

namespace NetworkLayout
{
    /// <summary>
    /// A node of the host's network, handed through to the device.
    /// </summary>
    public class NetworkNode
    {
    }
}

namespace DeviceLayerInterface
{
    public interface IDeviceProperties
    {
    }
}
