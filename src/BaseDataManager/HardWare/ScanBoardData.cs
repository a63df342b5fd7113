/*
 * Data model behind ComPortData.ScanBoardInfo: scan board register bytes and function flags, plus
 * a SenderData with sender link states, the sender register block and per-sender function tables.
 * Each block has its own success flag, set by the matching read, so a consumer can tell stale data
 * from fresh. SenderData.CopyTo fills another SenderData from this one, and GetLinkPort picks the
 * sender and port that a scan board position is built from.
 */
using System;
using System.Collections.Generic;
using LCT.DataManager.CommonDataManager;
using LCT.DataManager.CommonDataManager.Mode;
using LCT.DataManager.TGDataManager;
using HardwareFunctionManager.Mode;
using LCT.Utils.Helpers;

namespace BaseDataManager
{
    public class ScanBoardData
    {
        /// <summary>
        /// 显示屏信息
        /// </summary>
        public SenderData SenderInfo { get; set; }

        /// <summary>
        /// 扫描板配置02寄存器
        /// </summary>
        public byte[] ScanBoradTwoRegister { get; set; } = new byte[AddressMappingScanner.Scanner_ParamAddr_length];
        /// <summary>
        /// 扫描板功能寄存器
        /// </summary>
        public Dictionary<ScanFunction, bool> ScanFunctionDic { get; set; } = new Dictionary<ScanFunction, bool>();

        /// <summary>
        /// 扫描板功能寄存器读取结果
        /// </summary>
        public bool ScanFuncSuccess { get; set; }

        /// <summary>
        /// 扫描板配置寄存器读取结果
        /// </summary>
        public bool SBRegistSuccess { get; set; }

    }

    public class SenderData
    {
        public string CurPortName { get; set; }
        public string SN { get; set; }
        public int SenderModalID { get; set; }
        public int PortCount { get; set; }
        public int SenderCount { get; set; }

        /// <summary>
        /// 发送卡连接的状态
        /// </summary>
        public List<SenderLinkStatus> SenderLinks { get; set; } = new List<SenderLinkStatus>();


        public bool SenderLinksSuccess { get; set; }

        /// <summary>
        /// 发送卡配置02寄存器
        /// </summary>
        public byte[] SenderTwoRegister { get; set; } = new byte[512];

        public bool SenderRegistSuccess { get; set; }

        /// <summary>
        /// Fills an existing SenderData; for any other object type it changes nothing and returns
        /// false.
        /// </summary>
        public bool CopyTo(Object obj)
        {
            if (!(obj is SenderData))
            {
                return false;
            }
            var senderData = obj as SenderData;
            senderData.CurPortName = CurPortName;
            senderData.SN = SN;
            senderData.SenderModalID = SenderModalID;
            senderData.PortCount = PortCount;
            senderData.SenderCount = SenderCount;
            senderData.SenderRegistSuccess = SenderRegistSuccess;
            senderData.SenderLinksSuccess = SenderLinksSuccess;
            // Links are appended to the target's existing list rather than replacing it, so
            // copying twice into the same target doubles its entries.
            for (int i = 0; i < SenderLinks?.Count; i++)
            {
                var senderLinkStatus = new SenderLinkStatus();
                SenderLinks[i].CopyTo(senderLinkStatus);
                senderData.SenderLinks.Add(senderLinkStatus);
            }

            if (SenderTwoRegister != null)
            {
                // Copies into the target's existing array, which must be at least as long as the
                // source.
                Array.Copy(SenderTwoRegister, senderData.SenderTwoRegister, SenderTwoRegister.Length);
            }
            senderData.SenderFunctionSuccess = SenderFunctionSuccess;
            // The function dictionaries are assigned, not copied, so source and target share the
            // same dictionary objects.
            senderData.SenderFunctionDic = SenderFunctionDic;
            senderData.SendersFunctionDic = SendersFunctionDic;
            return true;
        }




        /// <summary>
        /// 发送卡的功能列表
        /// </summary>
        public Dictionary<SendFunction, bool> SenderFunctionDic { get; set; } = new Dictionary<SendFunction, bool>();
        /// <summary>
        /// 每张发送卡的功能列表
        /// </summary>
        public Dictionary<int, Dictionary<SendFunction, bool>> SendersFunctionDic { get; set; } = new Dictionary<int, Dictionary<SendFunction, bool>>();

        public bool SenderFunctionSuccess { get; set; }

        /// <summary>
        /// Scans every sender and takes the first connected port of each, so the last sender with
        /// any connection wins: LinkList [false, true] on the first entry and [true] on the second
        /// give the second entry's SenderIndex with portIndex 0. Both outputs are 0 when false is
        /// returned.
        /// </summary>
        public bool GetLinkPort(out int senderIndex, out int portIndex)
        {
            senderIndex = 0;
            portIndex = 0;
            if (SenderLinks == null || SenderLinks.Count < 1)
                return false;
            bool bConnect = false;
            for (int i = 0; i < SenderLinks.Count; i++)
            {
                var portIndexT = SenderLinks[i].LinkList
                    .IndexOf(true);  //发送卡连接的网口索引
                if (portIndexT != -1)
                {
                    portIndex = portIndexT;
                    senderIndex = SenderLinks[i].SenderIndex;
                    bConnect = true;
                }
            }

            return bConnect;
        }
    }
}
