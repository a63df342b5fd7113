/*
 * Collects the configuration of one serial port's sender cards, and of the scan board behind them,
 * into the process-wide ComPortData.Instance.ScanBoardInfo, so every instance and every other
 * reader of that singleton sees the same data. Each Read method asks the device through the server
 * proxy, stores what came back and sets a matching success flag whether or not the read worked.
 * ReadSenderLink has to succeed first, because GetSBPosition turns its link list into the
 * ScanBoardPositionNew that the register and function reads then address. RestDeviceState clears
 * only the scan board flags before a new round of reads.
 */
using System;
using System.Collections.Generic;
using HardwareFunctionManager;
using HardwareFunctionManager.Mode;
using HardwareFunctionManager.Scanborad;
using LCT.DataManager.CommonDataManager;
using LCT.DataManager.CommonDataManager.Mode;
using LCT.DataManager.TGDataManager;
using LCT.Utils.Models;
using Nova.LCT.Message.Client;

namespace BaseDataManager.DataManager
{

    public class DeviceConfigManager
    {
        /// <summary>
        /// Port name used for the link query and copied into every position GetSBPosition builds.
        /// </summary>
        private readonly string _portName;
        private readonly ILCTServerBaseProxy _serverProxy;

        /// <summary>
        /// Makes sure the shared ScanBoardInfo and its SenderInfo exist and records the port name
        /// there; because the store is global, building a second manager switches CurPortName for
        /// all readers.
        /// </summary>
        public DeviceConfigManager(string portName, ILCTServerBaseProxy serverProxy)
        {
            if (ComPortData.Instance.ScanBoardInfo == null)
                ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
            if (ComPortData.Instance.ScanBoardInfo.SenderInfo == null)
                ComPortData.Instance.ScanBoardInfo.SenderInfo = new SenderData();
            ComPortData.Instance.ScanBoardInfo.SenderInfo.CurPortName = portName;
            _portName = portName;
            _serverProxy = serverProxy;
        }


        /// <summary>
        /// powerlink
        /// </summary>
        /// <returns></returns>
        public bool ReadSenderLink()
        {
            // Reads the link state of every sender on the port and copies each entry into a fresh
            // SenderLinkStatus inside a new SenderLinks list.
            SenderPortLinkAccessor dataReadHelper = new SenderPortLinkAccessor(_serverProxy);
            // A successful call that returns no links counts as a failure, so SenderLinksSuccess
            // is true only when at least one sender status was read.
            if (dataReadHelper.GetSenderPortStatusByCom(_portName, out var senderLinks) && senderLinks?.Count > 0)
            {
                ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderLinks = new List<SenderLinkStatus>();
                for (int i = 0; i < senderLinks.Count; i++)
                {
                    var senderLinkStatus = new SenderLinkStatus();
                    senderLinks[i].CopyTo(senderLinkStatus);
                    ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderLinks.Add(senderLinkStatus);

                }
                ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderLinksSuccess = true;
                return true;
            }

            // On failure the previous SenderLinks list stays in place; only the flag marks it as
            // stale, and GetSBPosition checks that flag before using the list.
            ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderLinksSuccess = false;
            return false;
        }

        public bool GetSBPosition(out ScanBoardPositionNew scanBoardPosition)
        {
            // The position is created and given the port name even when false is returned, so the
            // out value is never null.
            scanBoardPosition = new ScanBoardPositionNew();
            scanBoardPosition.SelectedPortName = _portName;
            // Needs both the link read flag and a connected port; GetLinkPort picks the last
            // sender with a live port, e.g. two senders read with only the second connected on its
            // third port give that sender's SenderIndex and PortIndex 2.
            if (ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderLinksSuccess && ComPortData.Instance.ScanBoardInfo.SenderInfo.GetLinkPort(out var senderIndex,out var portIndex))
            {
                scanBoardPosition.SenderIndex = senderIndex;
                scanBoardPosition.PortIndex = portIndex;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 发送卡配置02寄存器
        /// </summary>
        /// <param name="scanBoardPosition"></param>
        /// <returns></returns>
        public bool ReadSenderConfig02(ScanBoardPositionNew scanBoardPosition)
        {
            // Reads 512 bytes at address 0x02000000 from the sender at the given position into
            // SenderTwoRegister; any non-empty reply counts as success, and SenderRegistSuccess
            // records the outcome either way.
            byte[] data = MarsDataSend.ReceiveCommandBySender(_serverProxy, scanBoardPosition, 0x02000000u, "", 512);
            if (data != null && data.Length != 0)
            {
                Array.Copy(data, ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderTwoRegister, 512);
                if (ComPortData.Instance.ScanBoardInfo == null)
                    ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
                if (ComPortData.Instance.ScanBoardInfo.SenderInfo == null)
                    ComPortData.Instance.ScanBoardInfo.SenderInfo = new SenderData();
                ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderRegistSuccess = true;
                return true;
            }

            if (ComPortData.Instance.ScanBoardInfo == null)
                ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
            if (ComPortData.Instance.ScanBoardInfo.SenderInfo == null)
                ComPortData.Instance.ScanBoardInfo.SenderInfo = new SenderData();
            ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderRegistSuccess = false;
            return false;
        }


        /// <summary>
        /// 扫描板配置02寄存器
        /// </summary>
        /// <param name="scanBoardPosition"></param>
        /// <returns></returns>
        public bool ReadScanBoardConfig02(ScanBoardPositionNew scanBoardPosition)
        {
            // Same pattern for the scan board: Scanner_ParamAddr_length bytes from
            // Scanner_ParamAddr go into ScanBoradTwoRegister, which ScanBoardData sizes to that
            // same length, and SBRegistSuccess records the outcome.
            byte[] data = MarsDataSend.ReceiveCommandByScanner(_serverProxy, scanBoardPosition, (uint)AddressMappingScanner.Scanner_ParamAddr, "", AddressMappingScanner.Scanner_ParamAddr_length);
            if (data != null && data.Length != 0)
            {
                Array.Copy(data, ComPortData.Instance.ScanBoardInfo.ScanBoradTwoRegister, AddressMappingScanner.Scanner_ParamAddr_length);
                if (ComPortData.Instance.ScanBoardInfo == null)
                    ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
                ComPortData.Instance.ScanBoardInfo.SBRegistSuccess = true;
                return true;
            }

            if (ComPortData.Instance.ScanBoardInfo == null)
                ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
            ComPortData.Instance.ScanBoardInfo.SBRegistSuccess = false;
            return false;
        }


        /// <summary>
        /// 读取发送卡功能
        /// </summary>
        /// <param name="portName"></param>
        /// <returns></returns>
        public bool ReadSendersFunction(string portName, int senderNum)
        {
            if (ComPortData.Instance.ScanBoardInfo == null)
                ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
            if (ComPortData.Instance.ScanBoardInfo.SenderInfo == null)
                ComPortData.Instance.ScanBoardInfo.SenderInfo = new SenderData();
            // Both function tables are replaced rather than merged, so results from an earlier
            // port or sender count do not survive this call.
            ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic = new Dictionary<SendFunction, bool>();
            ComPortData.Instance.ScanBoardInfo.SenderInfo.SendersFunctionDic = new Dictionary<int, Dictionary<SendFunction, bool>>();
            ComPortData.Instance.ScanBoardInfo.SenderInfo.CurPortName = portName;
            ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderCount = senderNum;
            // Sender 0 is read first and its result lands in SenderFunctionDic; its success flag
            // alone sets SenderFunctionSuccess.
            var function = new SenderFunctionList().GetSenderFunction(_serverProxy, portName, 0, out var isSuccess);
            foreach (var item in function.Keys)
            {
                if (ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic.ContainsKey(item))
                {
                    ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic[item] = function[item];
                }
                else
                {
                    ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic.Add(item, function[item]);
                }
            }

            ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionSuccess = isSuccess;


            // Entry 0 is the same dictionary object as SenderFunctionDic, so a later
            // ReadSenderFunction merge into SenderFunctionDic also shows up here.
            ComPortData.Instance.ScanBoardInfo.SenderInfo.SendersFunctionDic[0] = ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic;
            // Senders 1 to senderNum - 1 are each read and stored as returned; with senderNum of 0
            // or 1 only sender 0 is read.
            for (int i = 1; i < senderNum; i++)
            {
                var functionTemp = new SenderFunctionList().GetSenderFunction(_serverProxy, portName, (byte)i, out isSuccess);
                ComPortData.Instance.ScanBoardInfo.SenderInfo.SendersFunctionDic[i] = functionTemp;
            }
            // isSuccess is overwritten by each loop read, so the result is that of the last sender
            // read, e.g. senderNum 3 returns the outcome for sender 2 even if sender 1 failed.
            return isSuccess;
        }

        public bool ReadSenderFunction(ScanBoardPositionNew scanBoardPosition)
        {
            // Reads one sender's functions and merges them into the existing SenderFunctionDic:
            // reported keys are added or overwritten and unreported keys keep their old values;
            // SendersFunctionDic changes only through the entry it shares with SenderFunctionDic.
            var function = new SenderFunctionList().GetSenderFunction(_serverProxy, scanBoardPosition.SelectedPortName, (byte)scanBoardPosition.SenderIndex, out var isSuccess);
            if (ComPortData.Instance.ScanBoardInfo == null)
                ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
            if (ComPortData.Instance.ScanBoardInfo.SenderInfo == null)
                ComPortData.Instance.ScanBoardInfo.SenderInfo = new SenderData();
            if (ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic == null)
                ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic = new Dictionary<SendFunction, bool>();

            foreach (var item in function.Keys)
            {
                if (ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic.ContainsKey(item))
                {
                    ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic[item] = function[item];
                }
                else
                {
                    ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionDic.Add(item, function[item]);
                }
            }

            ComPortData.Instance.ScanBoardInfo.SenderInfo.SenderFunctionSuccess = isSuccess;
            return isSuccess;
        }


        /// <summary>
        /// 读取扫描板功能
        /// </summary>
        /// <param name="scanBoardPosition"></param>
        /// <param name="isDefault"></param>
        public bool ReadScandBoardFunction(ScanBoardPositionNew scanBoardPosition,bool isDefault)
        {
            var scanFunctionList = new ScanFunctionList();

            Dictionary<ScanFunction, bool> function;
            bool isSuccess = false;
            // With isDefault the built-in default table is used and no device read happens, so
            // isSuccess stays false: the defaults are merged, ScanFuncSuccess is set false and
            // false is returned.
            if (isDefault)
            {
                function = scanFunctionList.GetDefaultCardFunction();
            }
            else
            {
                function = scanFunctionList.GetRvCardFunction(_serverProxy, scanBoardPosition, out isSuccess);
            }

            if (ComPortData.Instance.ScanBoardInfo == null)
                ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
            if (ComPortData.Instance.ScanBoardInfo.ScanFunctionDic == null)
                ComPortData.Instance.ScanBoardInfo.ScanFunctionDic = new Dictionary<ScanFunction, bool>();
            // The merge only adds or overwrites, so functions the board no longer reports keep
            // their previous value in ScanFunctionDic.
            foreach (var item in function?.Keys)
            {
                if (ComPortData.Instance.ScanBoardInfo.ScanFunctionDic.ContainsKey(item))
                {
                    ComPortData.Instance.ScanBoardInfo.ScanFunctionDic[item] = function[item];
                }
                else
                {
                    ComPortData.Instance.ScanBoardInfo.ScanFunctionDic.Add(item, function[item]);
                }
            }
            ComPortData.Instance.ScanBoardInfo.ScanFuncSuccess = isSuccess;
            return isSuccess;

        }

        /// <summary>
        /// Clears the two scan board read flags so earlier results are not taken as current; the
        /// stored register bytes, the function table and all sender flags are kept.
        /// </summary>
        public void RestDeviceState()
        {
            if (ComPortData.Instance.ScanBoardInfo == null)
                ComPortData.Instance.ScanBoardInfo = new ScanBoardData();
            ComPortData.Instance.ScanBoardInfo.ScanFuncSuccess = false;
            ComPortData.Instance.ScanBoardInfo.SBRegistSuccess = false;
        }
    }
}
