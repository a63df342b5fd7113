/*
 * Checks ScanBoardVersionManager.GetScanBoardCardVer on a scan board at COM3, sender 1, Ethernet
 * port 2, which ScanBoard builds fresh in its own simulator for each case.
 */
using System.Text;
using BaseDataManager.DataManager;
using LCT.Utils.Models;
using Nova.LCT.Message.Client;
using Xunit;

namespace BaseDataManager.Tests
{
    public class ScanBoardVersionManagerTests
    {
        private readonly ScanBoardPositionNew _position = new ScanBoardPositionNew { SelectedPortName = "COM3", SenderIndex = 1, PortIndex = 2 };

        /// <summary>A scan board at _position with the module ID, HardWareID, version bytes 1.2.1A.0 and a remark.</summary>
        private LCTServerSimulator ScanBoard(int moduleID, byte hardwareID)
        {
            var simulator = new LCTServerSimulator();
            // The module ID goes low byte first: 4097 is 0x1001, written as 0x01 then 0x10.
            simulator.WriteScannerData("COM3", 1, 2, 0, new[] { (byte)moduleID, (byte)(moduleID >> 8) });
            simulator.WriteScannerData("COM3", 1, 2, 0x02000209, new[] { hardwareID });
            simulator.WriteScannerData("COM3", 1, 2, 0x08000004, new byte[] { 0x01, 0x02, 0x1A, 0x00 });
            simulator.WriteScannerData("COM3", 1, 2, 0x08000008, Encoding.UTF8.GetBytes("Firmware FromRemark_V1.0"));
            return simulator;
        }

        [Fact]
        public void GetScanBoardCardVer_ReadsIdVersionRemarkAndListedName()
        {
            var version = new ScanBoardVersionManager().GetScanBoardCardVer(ScanBoard(4097, 9), _position);

            Assert.True(version.ReadResultInfo);
            Assert.Equal(4097, version.ScanBoardID);
            // Each version byte appears in hex with no leading zero, so 0x01, 0x02, 0x1A, 0x00
            // give 1.2.1A.0.
            Assert.Equal("1.2.1A.0", version.ProgramVersion);
            Assert.Equal("Firmware FromRemark_V1.0", version.ProgramRemark);
            // The name is not the remark's FromRemark, so the expected name is the one listed for
            // module 4097.
            Assert.Equal("RV-A8", version.ScanBoardName);
        }

        [Theory]
        [InlineData(4352, 3, "RV-B32")]       // listed under two HardWareIDs: the one the board reports
        [InlineData(18000, 0, "FromRemark")]  // 18000: always from the remark
        [InlineData(12345, 0, "FromRemark")]  // not listed: from the remark
        public void GetScanBoardCardVer_NamesTheBoard(int moduleID, byte hardwareID, string name)
        {
            // Each case builds its own board, so only the module ID and HardWareID vary, and the
            // remark always carries FromRemark.
            Assert.Equal(name, new ScanBoardVersionManager().GetScanBoardCardVer(ScanBoard(moduleID, hardwareID), _position).ScanBoardName);
        }
    }
}
