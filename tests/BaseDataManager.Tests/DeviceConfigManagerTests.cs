/*
 * Tests drive DeviceConfigManager against an LCTServerSimulator and check both the return values
 * and what the reads left in ComPortData.Instance.ScanBoardInfo. xUnit builds a new instance of
 * the test class for each test. Every test therefore starts with an empty simulator, where no card
 * answers until written, and with fresh scan board data from the constructor. The bits and bytes
 * written at the link, function and register addresses decide each expected value.
 */
using System.Linq;
using BaseDataManager;
using BaseDataManager.DataManager;
using HardwareFunctionManager.Mode;
using LCT.Utils.Models;
using Nova.LCT.Message.Client;
using Xunit;

// ComPortData.Instance is one shared object: no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BaseDataManager.Tests
{
    public class DeviceConfigManagerTests
    {
        private const string Port = "COM3";
        private readonly LCTServerSimulator _simulator = new LCTServerSimulator();
        /// <summary>
        /// Sender 0, Ethernet port 1 of COM3: the scan board writes below use the same indexes, or
        /// the reads would find no card.
        /// </summary>
        private readonly ScanBoardPositionNew _position = new ScanBoardPositionNew { SelectedPortName = Port, SenderIndex = 0, PortIndex = 1 };

        public DeviceConfigManagerTests()
        {
            // Replaces the shared data so results stored by an earlier test cannot satisfy this
            // test's assertions.
            ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
        }

        private ScanBoardData Data => ComPortData.Instance.ScanBoardInfo;

        private DeviceConfigManager Manager(string port = Port) => new DeviceConfigManager(port, _simulator);

        [Fact]
        public void ReadSenderLinkAndGetSBPosition_LocateTheLinkedPort()
        {
            // With bit 2 only, index 2 alone of the eight link entries is true, and the position
            // found is that port.
            _simulator.WriteSenderData(Port, 0, 0x0A000000, new byte[] { 0b0000_0100 });
            var manager = Manager();

            Assert.True(manager.ReadSenderLink());
            Assert.True(Data.SenderInfo.SenderLinksSuccess);
            Assert.Equal(new[] { false, false, true, false, false, false, false, false }, Data.SenderInfo.SenderLinks.Single().LinkList);
            Assert.True(manager.GetSBPosition(out var position));
            Assert.Equal((Port, 0, 2), (position.SelectedPortName, position.SenderIndex, position.PortIndex));
        }

        [Fact]
        public void SenderLinkRules()
        {
            // Nothing was written on COM9, so sender 0 does not answer; the link read finds no
            // card and reports false.
            var noCard = Manager("COM9");
            Assert.False(noCard.ReadSenderLink());
            Assert.False(Data.SenderInfo.SenderLinksSuccess);
            Assert.False(noCard.GetSBPosition(out _));

            // A link byte of 0 still answers, so the read succeeds, but with no linked port there
            // is no position.
            _simulator.WriteSenderData(Port, 0, 0x0A000000, new byte[] { 0 });
            var noLink = Manager();
            Assert.True(noLink.ReadSenderLink());
            Assert.False(noLink.GetSBPosition(out _));

            // Sender 0 links port 0 and sender 1 links port 3. The link read stops at sender 2,
            // which does not answer, and the expected position is the second card's port 3.
            _simulator.WriteSenderData("COM4", 0, 0x0A000000, new byte[] { 0b0000_0001 });
            _simulator.WriteSenderData("COM4", 1, 0x0A000000, new byte[] { 0b0000_1000 });
            var twoCards = Manager("COM4");
            Assert.True(twoCards.ReadSenderLink());
            Assert.True(twoCards.GetSBPosition(out var position));
            Assert.Equal((1, 3), (position.SenderIndex, position.PortIndex));
        }

        [Fact]
        public void ReadSenderConfig02_StoresTheRegister()
        {
            // The byte cast wraps: i = 37 gives 259, stored as 3. All 512 bytes must come back
            // equal.
            var register = Enumerable.Range(0, 512).Select(i => (byte)(i * 7)).ToArray();
            _simulator.WriteSenderData(Port, 0, 0x02000000, register);

            Assert.True(Manager().ReadSenderConfig02(_position));
            Assert.True(Data.SenderInfo.SenderRegistSuccess);
            Assert.Equal(register, Data.SenderInfo.SenderTwoRegister);
        }

        [Fact]
        public void ReadScanBoardConfig02_StoresTheRegister()
        {
            var register = Enumerable.Range(0, 1024).Select(i => (byte)(i * 3)).ToArray();
            _simulator.WriteScannerData(Port, 0, 1, 0x02000000, register);

            Assert.True(Manager().ReadScanBoardConfig02(_position));
            Assert.True(Data.SBRegistSuccess);
            Assert.Equal(register, Data.ScanBoradTwoRegister);
        }

        [Fact]
        public void CardsThatDoNotAnswer_ReadFalse()
        {
            var manager = Manager();

            Assert.False(manager.ReadSenderConfig02(_position));
            Assert.False(Data.SenderInfo.SenderRegistSuccess);
            Assert.False(manager.ReadScanBoardConfig02(_position));
            Assert.False(Data.SBRegistSuccess);
            Assert.False(new ScanBoardVersionManager().GetScanBoardCardVer(_simulator, _position).ReadResultInfo);
        }

        [Fact]
        public void ReadSendersFunctionAndReadSenderFunction_KeepEachCardsOwnList()
        {
            // Sender 0 has bits 0 and 2 (BrightnessAdjust and LowLatency) and sender 1 has bits 1
            // and 3 (GammaAdjust and AudioOutput), so a list stored for the wrong card fails the
            // checks.
            _simulator.WriteSenderData(Port, 0, 0x0A000100, new byte[] { 0b0000_0101 });
            _simulator.WriteSenderData(Port, 1, 0x0A000100, new byte[] { 0b0000_1010 });
            var manager = Manager();

            Assert.True(manager.ReadSendersFunction(Port, 2));
            Assert.Equal(2, Data.SenderInfo.SenderCount);
            Assert.True(Data.SenderInfo.SendersFunctionDic[0][SendFunction.LowLatency]);
            Assert.False(Data.SenderInfo.SendersFunctionDic[0][SendFunction.AudioOutput]);
            Assert.False(Data.SenderInfo.SendersFunctionDic[1][SendFunction.LowLatency]);
            Assert.True(Data.SenderInfo.SendersFunctionDic[1][SendFunction.AudioOutput]);

            Assert.True(manager.ReadSenderFunction(new ScanBoardPositionNew { SelectedPortName = Port, SenderIndex = 1 }));
            Assert.True(Data.SenderInfo.SenderFunctionSuccess);
            Assert.True(Data.SenderInfo.SenderFunctionDic[SendFunction.GammaAdjust]);
            Assert.False(Data.SenderInfo.SenderFunctionDic[SendFunction.BrightnessAdjust]);
        }

        [Fact]
        public void ReadScandBoardFunction_FromTheCardOrTheDefaults()
        {
            // 0b0110 sets SmartModule and BadPixelDetection, so in enum order the flags are false,
            // true, true, false.
            _simulator.WriteScannerData(Port, 0, 1, 0x0A000100, new byte[] { 0b0000_0110 });
            var manager = Manager();

            Assert.True(manager.ReadScandBoardFunction(_position, false));
            Assert.True(Data.ScanFuncSuccess);
            Assert.Equal(new[] { false, true, true, false }, Data.ScanFunctionDic.OrderBy(f => f.Key).Select(f => f.Value));

            // With true, the test expects false and every function false, the same result
            // FunctionByte gives for no data, even though the card's byte is still written.
            Assert.False(manager.ReadScandBoardFunction(_position, true));
            Assert.False(Data.ScanFuncSuccess);
            Assert.All(Data.ScanFunctionDic.Values, Assert.False);
        }

        [Fact]
        public void RestDeviceState_ClearsTheScanBoardReadResults()
        {
            // These are set first, so the false values checked after the call can only come from
            // RestDeviceState.
            Data.ScanFuncSuccess = true;
            Data.SBRegistSuccess = true;

            Manager().RestDeviceState();

            Assert.False(Data.ScanFuncSuccess);
            Assert.False(Data.SBRegistSuccess);
        }

        [Fact]
        public void SenderDataCopyTo_CopiesIntoSenderDataOnly()
        {
            // Only three register bytes are written, but the simulator answers unwritten addresses
            // with 0, so the register read still succeeds.
            _simulator.WriteSenderData(Port, 0, 0x0A000000, new byte[] { 0b0000_0010 });
            _simulator.WriteSenderData(Port, 0, 0x02000000, new byte[] { 9, 8, 7 });
            var manager = Manager();
            manager.ReadSenderLink();
            manager.ReadSenderConfig02(_position);
            var copy = new SenderData();

            Assert.True(Data.SenderInfo.CopyTo(copy));
            Assert.Equal(Port, copy.CurPortName);
            Assert.True(copy.SenderLinksSuccess && copy.SenderRegistSuccess);
            // The copy is a different object with equal contents, so it shares no link entries
            // with the source.
            Assert.NotSame(Data.SenderInfo.SenderLinks[0], copy.SenderLinks[0]);
            Assert.Equal(Data.SenderInfo.SenderLinks[0].LinkList, copy.SenderLinks[0].LinkList);
            Assert.Equal(Data.SenderInfo.SenderTwoRegister, copy.SenderTwoRegister);
            Assert.False(Data.SenderInfo.CopyTo(new object()));
        }
    }
}
