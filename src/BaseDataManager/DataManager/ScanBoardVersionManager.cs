/*
 * Reads a scan board's identity and program version through the server proxy and resolves a
 * display name for it. GetScanBoardCardVer reads the two-byte board ID first and only then the
 * hardware type byte and a 256-byte program block, filling one ScanBoardCardVer whose
 * ReadResultInfo reflects the last step attempted. The name comes from the ScanBordInfo.xml list
 * in the program data folder when the module ID and, for some IDs, the hardware ID match, and
 * otherwise from the program remark text.
 */
using System;
using System.Text;
using BaseDataManager.Mode.ScanBorad;
using LCT.DataManager.TGDataManager;
using LCT.Utils.Helpers;
using LCT.Utils.Models;
using Nova.LCT.Message.Client;
using ScanBoardConfig;

namespace BaseDataManager.DataManager
{
    public class ScanBoardVersionManager
    {

        public ScanBoardCardVer GetScanBoardCardVer(ILCTServerBaseProxy serverProxy, ScanBoardPositionNew scanBoardPosition)
        {
            ScanBoardCardVer boardCardVer = new ScanBoardCardVer();
            // The object is returned even when a read fails, so callers check ReadResultInfo;
            // after a failed ID read the name, version and remark stay null.
            if (GetScanBoardID(serverProxy, scanBoardPosition, boardCardVer))
            {
                GetScanBoardFPGA(serverProxy, scanBoardPosition, boardCardVer);
                return boardCardVer;
            }

            return boardCardVer;
        }

        private bool GetScanBoardID(ILCTServerBaseProxy serverProxy, ScanBoardPositionNew scanBoardPosition, ScanBoardCardVer boardCardVer)
        {
            byte[] dataID = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanBoardPosition, 0u, "", 2);
            if (dataID != null && dataID.Length == 2)
            {
                // Little-endian: reply bytes 0x34, 0x12 give ID 0x1234.
                boardCardVer.ScanBoardID = dataID[1] << 8 | dataID[0];
                boardCardVer.ReadResultInfo = true;
                return true;
            }
            else
            {
                boardCardVer.ReadResultInfo = false;
                return false;
            }

        }

        private bool GetScanBoardFPGA(ILCTServerBaseProxy serverProxy, ScanBoardPositionNew scanBoardPosition, ScanBoardCardVer boardCardVer)
        {
            byte[] dataType = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanBoardPosition,
                0x02000209u, "",
                1);

            if (dataType == null || dataType.Length != 1)
            {
                boardCardVer.ReadResultInfo = false;
                return false;
            }

            // CommonHelper maps the type byte to the hardware ID that later tells apart list
            // entries sharing one module ID.
            var scanHardwareID = CommonHelper.GetNVScanHardwareID(dataType[0]);

            byte[] dataResult = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanBoardPosition,
                0x08000000u, "",
                256);

            // Both replies must have exactly the requested length; a shorter reply fails the read
            // instead of being parsed.
            if (dataResult == null || dataResult.Length != 256)
            {
                boardCardVer.ReadResultInfo = false;
                return false;
            }
            byte[] dataVer = new byte[4];
            Array.Copy(dataResult, 4, dataVer, 0, 4);
            boardCardVer.ProgramVersion = GetVerInfo(BytesToInt(dataVer));
            // Bytes 8 to 129 are decoded as UTF-8 text with NUL padding trimmed from both ends.
            boardCardVer.ProgramRemark = Encoding.UTF8.GetString(dataResult, 8, 122).Trim('\0');
            boardCardVer.ScanBoardName = GetScanBoardNameByModuleID(boardCardVer.ScanBoardID, boardCardVer.ProgramRemark, scanHardwareID);
            boardCardVer.ReadResultInfo = true;
            return true;
        }

        /// <summary>
        /// Assembles the first four bytes little-endian; the array must hold at least four.
        /// </summary>
        private int BytesToInt(byte[] bytesData)
        {
            var number = 0;
            for (int i = 0; i < 4; i++)
            {
                number += (bytesData[i] << (8 * i));
            }
            return number;
        }

        /// <summary>
        /// Formats each byte from lowest to highest in hex, one digit for values up to 0x0F and two
        /// otherwise, joined by dots: 0x0A1B0201 gives "1.2.1B.A".
        /// </summary>
        private string GetVerInfo(int ver)
        {
            var number = "";
            Byte[] arr = new byte[4];
            int index = 0;
            for (int i = 0; i < 4; i++)
            {
                arr[i] = (Byte)(ver >> index);
                index += 8;
                if (arr[i] <= 0x0f)
                {
                    number += $"{arr[i]:X1}.";
                }
                else
                {
                    number += $"{arr[i]:X2}.";
                }
            }

            if (number.Length > 0)
            {
                // Drops the trailing dot; the loop always adds four parts, so this always runs.
                number = number.Remove(number.Length - 1);
            }
            return number;
        }

        private string GetScanBoardNameByModuleID(int moduleID, string strRemark, int scanHardwareID)
        {
            // The XML list is read on every call, before any check, even when the name ends up
            // taken from the remark.
            ConfiginfoFile.ReadScanBordInfoFromFile(ConfiginfoFile.ProgramDataPath + "ScanBordInfo.xml", out var scanBordInfoList);
            // Module ID 18000 always takes its name from the remark, whatever the list holds.
            if (SameScanBoardModuleID(moduleID))
            {
                return GetScanBoardNameFromRemarkInfo(strRemark);
            }

            if (scanBordInfoList == null || scanBordInfoList.Count == 0)
            {
                return GetScanBoardNameFromRemarkInfo(strRemark);
            }
            foreach (var scanBordInfo in scanBordInfoList)
            {
                if (scanBordInfo.ModuleID == moduleID)
                {
                    // For IDs that CommonHelper.NVScanBordMouleID accepts, the entry must also
                    // match the hardware ID; a mismatch keeps searching, and if nothing matches
                    // the remark is used.
                    if (CommonHelper.NVScanBordMouleID(moduleID))
                    {
                        if (scanBordInfo.HardWareID == scanHardwareID)
                        {
                            return scanBordInfo.ScanBordName;
                        }
                    }
                    else
                    {
                        return scanBordInfo.ScanBordName;
                    }
                }
            }

            return GetScanBoardNameFromRemarkInfo(strRemark);
        }

        private bool SameScanBoardModuleID(int moduleID)
        {
            if (moduleID == 18000)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the text between the first space and the first underscore: "abc XYZ_1" gives
        /// "XYZ"; with no space the name starts at the beginning ("XYZ_1" gives "XYZ"), and with no
        /// underscore, or one before the space, the result is empty.
        /// </summary>
        private string GetScanBoardNameFromRemarkInfo(string remark)
        {
            string name = "";
            if (string.IsNullOrEmpty(remark))
            {
                return "";
            }

            var index1 = remark.IndexOf(" ");
            var index2 = remark.IndexOf("_");
            if (index2 > index1 + 1)
            {
                name = remark.Substring(index1 + 1, index2 - index1 - 1);
            }

            return name;
        }




    }
}
