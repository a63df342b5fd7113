// Stand-in for the maker's ScanBoardConfig library: the list of scan boards in ScanBordInfo.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ScanBoardConfig
{
    public class ScanBordInfo
    {
        public int ModuleID { get; set; }
        public int HardWareID { get; set; }
        public string ScanBordName { get; set; }
    }

    public static class ConfiginfoFile
    {
        /// <summary>The program's base directory, ending in its separator.</summary>
        public static string ProgramDataPath => AppContext.BaseDirectory;

        public static bool ReadScanBordInfoFromFile(string path, out List<ScanBordInfo> scanBordInfoList)
        {
            scanBordInfoList = null;
            if (!File.Exists(path))
                return false;
            using (var stream = File.OpenRead(path))
                scanBordInfoList = (List<ScanBordInfo>)new XmlSerializer(typeof(List<ScanBordInfo>)).Deserialize(stream);
            return true;
        }
    }
}
