// Stand-in for the host's communication layer (CommLayer, CommLayerInterface, NetworkLayout):
// only the members the plug-in calls. The host's real layer talks to a DALI bus; this one hands
// the calls to an ICommunicationManager such as the stand-in DaliDevice.
using NetworkLayout;

namespace NetworkLayout
{
    /// <summary>
    /// A device on the network; the stand-in carries no address, since the stand-in device is the only one.
    /// </summary>
    public class NetworkNode
    {
    }
}

namespace CommLayerInterface
{
    /// <summary>
    /// A device's reply.
    /// </summary>
    public class CommunicationMessage
    {
        /// <summary>
        /// The bytes the device answered with.
        /// </summary>
        public byte[] Data { get; set; }
    }
}

namespace CommLayer
{
    using CommLayerInterface;

    /// <summary>
    /// Sends the scripts' memory bank and command requests to a device.
    /// </summary>
    public interface ICommunicationManager
    {
        /// <summary>
        /// Reads length bytes of a memory bank from offset on.
        /// </summary>
        CommunicationMessage ReadMemoryBank(NetworkNode node, ushort bank, byte offset, byte length);

        /// <summary>
        /// Writes the data into a memory bank from offset on.
        /// </summary>
        void WriteMemoryBank(NetworkNode node, ushort bank, byte offset, byte[] data);

        /// <summary>
        /// Writes the data of a command entry from offset on.
        /// </summary>
        void WriteCommandEntry(NetworkNode node, ushort entry, byte offset, byte[] data, bool sendTwice);

        /// <summary>
        /// Allows writes to a memory bank.
        /// </summary>
        void UnlockMemoryBank(NetworkNode node, ushort bank);

        /// <summary>
        /// Refuses writes to a memory bank.
        /// </summary>
        void LockMemoryBank(NetworkNode node, ushort bank);
    }
}
