// Stand-in for the maker's LCT.Utils library: the scan board's position and the helpers that name scan boards.
using System.Linq;
using ScanBoardConfig;

namespace LCT.Utils.Models
{
    /// <summary>Where a scan board is: the COM port, the sending card on it and that card's Ethernet port.</summary>
    public class ScanBoardPositionNew
    {
        public string SelectedPortName { get; set; }
        public int SenderIndex { get; set; }
        public int PortIndex { get; set; }
    }
}

namespace LCT.Utils.Helpers
{
    public static class CommonHelper
    {
        public static int GetNVScanHardwareID(byte hardwareByte)
        {
            return hardwareByte;
        }

        /// <summary>True where ScanBordInfo.xml lists the module ID under more than one HardWareID.</summary>
        public static bool NVScanBordMouleID(int moduleID)
        {
            return ConfiginfoFile.ReadScanBordInfoFromFile(ConfiginfoFile.ProgramDataPath + "ScanBordInfo.xml", out var infos)
                && infos.Where(info => info.ModuleID == moduleID).Select(info => info.HardWareID).Distinct().Count() > 1;
        }
    }
}
