// Stand-in for the maker's LCT.DataManager library: reads of the cards' memory through the LCT server,
// the scan board's address map, and the sending cards' link status.
using System.Collections.Generic;
using LCT.DataManager.CommonDataManager.Mode;
using LCT.Utils.Models;
using Nova.LCT.Message.Client;

namespace LCT.DataManager.TGDataManager
{
    public static class AddressMappingScanner
    {
        public const int Scanner_ParamAddr = 0x02000000;
        public const int Scanner_ParamAddr_length = 1024;
    }

    public static class MarsDataSend
    {
        /// <summary>Reads the sending card at the position; null where it does not answer.</summary>
        public static byte[] ReceiveCommandBySender(ILCTServerBaseProxy serverProxy, ScanBoardPositionNew position, uint address, string commandName, int length)
        {
            return serverProxy.ReadSenderData(position.SelectedPortName, (byte)position.SenderIndex, address, length);
        }

        /// <summary>Reads the scan board at the position; null where it does not answer.</summary>
        public static byte[] ReceiveCommandByScanner(ILCTServerBaseProxy serverProxy, ScanBoardPositionNew position, uint address, string commandName, int length)
        {
            return serverProxy.ReadScannerData(position.SelectedPortName, (byte)position.SenderIndex, (byte)position.PortIndex, address, length);
        }
    }
}

namespace LCT.DataManager.CommonDataManager.Mode
{
    public class SenderLinkStatus
    {
        public int SenderIndex { get; set; }

        /// <summary>One entry an Ethernet port of the sending card: true where it is linked.</summary>
        public List<bool> LinkList { get; set; } = new List<bool>();

        public bool CopyTo(object obj)
        {
            if (!(obj is SenderLinkStatus))
                return false;
            var linkStatus = obj as SenderLinkStatus;
            linkStatus.SenderIndex = SenderIndex;
            linkStatus.LinkList = new List<bool>(LinkList);
            return true;
        }
    }
}

namespace LCT.DataManager.CommonDataManager
{
    public class SenderPortLinkAccessor
    {
        private const uint LinkAddress = 0x0A000000;
        private const int PortCount = 8;
        private readonly ILCTServerBaseProxy _serverProxy;

        public SenderPortLinkAccessor(ILCTServerBaseProxy serverProxy)
        {
            _serverProxy = serverProxy;
        }

        /// <summary>Reads the link byte of sending card 0, 1, … on the port until one does not answer.</summary>
        public bool GetSenderPortStatusByCom(string portName, out List<SenderLinkStatus> senderLinks)
        {
            senderLinks = new List<SenderLinkStatus>();
            for (int senderIndex = 0; senderIndex <= byte.MaxValue; senderIndex++)
            {
                var data = _serverProxy.ReadSenderData(portName, (byte)senderIndex, LinkAddress, 1);
                if (data == null || data.Length != 1)
                    break;
                var linkStatus = new SenderLinkStatus { SenderIndex = senderIndex };
                for (int port = 0; port < PortCount; port++)
                    linkStatus.LinkList.Add((data[0] >> port & 1) == 1);
                senderLinks.Add(linkStatus);
            }
            return senderLinks.Count > 0;
        }
    }
}
