// Stand-in for the maker's LCT server client (Nova.LCT.Message.Client): the proxy interface that BaseDataManager
// reads the cards through, and a simulator of the server with the sending cards and scan boards behind its COM ports.
using System.Collections.Generic;

namespace Nova.LCT.Message.Client
{
    public interface ILCTServerBaseProxy
    {
        /// <summary>Reads a sending card's memory; null where no card answers.</summary>
        byte[] ReadSenderData(string portName, byte senderIndex, uint address, int length);

        /// <summary>Reads the memory of the scan board on Ethernet port portIndex of a sending card; null where no card answers.</summary>
        byte[] ReadScannerData(string portName, byte senderIndex, byte portIndex, uint address, int length);
    }

    /// <summary>Each card is a memory of bytes by address; a card that was never written does not answer.</summary>
    public class LCTServerSimulator : ILCTServerBaseProxy
    {
        private readonly Dictionary<string, Dictionary<uint, byte>> _cards = new Dictionary<string, Dictionary<uint, byte>>();

        public void WriteSenderData(string portName, byte senderIndex, uint address, byte[] data)
        {
            Write(SenderCard(portName, senderIndex), address, data);
        }

        public void WriteScannerData(string portName, byte senderIndex, byte portIndex, uint address, byte[] data)
        {
            Write(ScannerCard(portName, senderIndex, portIndex), address, data);
        }

        public byte[] ReadSenderData(string portName, byte senderIndex, uint address, int length)
        {
            return Read(SenderCard(portName, senderIndex), address, length);
        }

        public byte[] ReadScannerData(string portName, byte senderIndex, byte portIndex, uint address, int length)
        {
            return Read(ScannerCard(portName, senderIndex, portIndex), address, length);
        }

        private static string SenderCard(string portName, byte senderIndex)
        {
            return portName + "/" + senderIndex;
        }

        private static string ScannerCard(string portName, byte senderIndex, byte portIndex)
        {
            return SenderCard(portName, senderIndex) + "/" + portIndex;
        }

        private void Write(string card, uint address, byte[] data)
        {
            if (!_cards.TryGetValue(card, out var memory))
                _cards[card] = memory = new Dictionary<uint, byte>();
            for (int i = 0; i < data.Length; i++)
                memory[address + (uint)i] = data[i];
        }

        private byte[] Read(string card, uint address, int length)
        {
            if (!_cards.TryGetValue(card, out var memory))
                return null;
            var data = new byte[length];
            for (int i = 0; i < length; i++)
                memory.TryGetValue(address + (uint)i, out data[i]);
            return data;
        }
    }
}
