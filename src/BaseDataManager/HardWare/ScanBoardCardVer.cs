/*
 * Holds one scan board version read: board ID, resolved name, program version and remark, and
 * whether the last read step worked.
 */
namespace BaseDataManager.Mode.ScanBorad
{
    public class ScanBoardCardVer
    {
        public int ScanBoardID { get; set; }                //扫描板ID，

        public string ScanBoardName { get; set; }//扫描板名称

        public string ProgramVersion { get; set; }            //程序版本号，

        public string ProgramRemark { get; set; }               //程序备注，

        public bool ReadResultInfo { get; set; }
    }
}
