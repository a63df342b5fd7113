/*
 * Seeds the LCT server simulator with one sending card on COM3 and the scan board on its Ethernet
 * port 1, then runs each DeviceConfigManager read in turn. Each result is printed next to what the
 * read stored in the shared scan board data. The link read comes first because the position it
 * leads to, sender 0 port 1, is where every scan board byte was written. The version read goes to
 * the simulator directly with that same position.
 */
using System;
using System.Linq;
using System.Text;
using BaseDataManager;
using BaseDataManager.DataManager;
using Nova.LCT.Message.Client;

namespace BaseDataManager.Example
{
    /// <summary>Reads a sending card on COM3 and the scan board on its Ethernet port 1, on the LCT server simulator.</summary>
    public static class Program
    {
        public static void Main()
        {
            var simulator = new LCTServerSimulator();
            simulator.WriteSenderData("COM3", 0, 0x0A000000, new byte[] { 0b0000_0010 });       // Ethernet port 1 linked
            // Bits 0 and 2 are set, so BrightnessAdjust and LowLatency read as supported and the
            // other two as not.
            simulator.WriteSenderData("COM3", 0, 0x0A000100, new byte[] { 0b0000_0101 });       // function byte
            // These are 512 bytes for the sending card's register; the byte cast wraps, so the
            // values run 0 to 255 twice.
            simulator.WriteSenderData("COM3", 0, 0x02000000, Enumerable.Range(0, 512).Select(i => (byte)i).ToArray());
            // The low byte comes first, so 0x00 then 0x11 give 0x1100.
            simulator.WriteScannerData("COM3", 0, 1, 0, new byte[] { 0x00, 0x11 });             // module ID 4352
            simulator.WriteScannerData("COM3", 0, 1, 0x02000000, Enumerable.Repeat((byte)0x5A, 1024).ToArray());
            simulator.WriteScannerData("COM3", 0, 1, 0x02000209, new byte[] { 3 });             // HardWareID 3
            // The scan board's function byte has PixelCalibration and SmartModule set.
            simulator.WriteScannerData("COM3", 0, 1, 0x0A000100, new byte[] { 0b0000_0011 });
            simulator.WriteScannerData("COM3", 0, 1, 0x08000004, new byte[] { 0x01, 0x02, 0x1A, 0x00 });
            simulator.WriteScannerData("COM3", 0, 1, 0x08000008, Encoding.UTF8.GetBytes("Firmware RV-B32_V1.2"));

            var data = ComPortData.Instance.ScanBoardInfo;
            var manager = new DeviceConfigManager("COM3", simulator);
            Console.WriteLine($"1. ReadSenderLink: {manager.ReadSenderLink()}, links of sender 0: {string.Join(",", data.SenderInfo.SenderLinks[0].LinkList)}");
            // Only port 1 of sender 0 is linked, so the position found is COM3, sender 0, port 1,
            // which matches the scan board writes above.
            manager.GetSBPosition(out var position);
            Console.WriteLine($"   GetSBPosition: {position.SelectedPortName} sender {position.SenderIndex} port {position.PortIndex}");
            Console.WriteLine($"2. ReadSenderConfig02: {manager.ReadSenderConfig02(position)}, bytes 0-3: {BitConverter.ToString(data.SenderInfo.SenderTwoRegister, 0, 4)}");
            Console.WriteLine($"3. ReadScanBoardConfig02: {manager.ReadScanBoardConfig02(position)}, SBRegistSuccess {data.SBRegistSuccess}, byte 0: {data.ScanBoradTwoRegister[0]:X2}");
            Console.WriteLine($"4. ReadSendersFunction: {manager.ReadSendersFunction("COM3", 1)}, ReadSenderFunction: {manager.ReadSenderFunction(position)}, functions: {string.Join(", ", data.SenderInfo.SenderFunctionDic)}");
            Console.WriteLine($"5. ReadScandBoardFunction: {manager.ReadScandBoardFunction(position, false)}, functions: {string.Join(", ", data.ScanFunctionDic)}");
            // This clears ScanFuncSuccess and SBRegistSuccess, which step 6 prints.
            manager.RestDeviceState();
            Console.WriteLine($"6. RestDeviceState: ScanFuncSuccess {data.ScanFuncSuccess}, SBRegistSuccess {data.SBRegistSuccess}");
            var version = new ScanBoardVersionManager().GetScanBoardCardVer(simulator, position);
            Console.WriteLine($"7. GetScanBoardCardVer: {version.ReadResultInfo}, ID {version.ScanBoardID}, name {version.ScanBoardName}, version {version.ProgramVersion}, remark {version.ProgramRemark}");
            var copy = new SenderData();
            Console.WriteLine($"8. SenderData.CopyTo: {data.SenderInfo.CopyTo(copy)}, copy's port {copy.CurPortName}, links {copy.SenderLinks.Count}, SenderRegistSuccess {copy.SenderRegistSuccess}");
        }
    }
}
