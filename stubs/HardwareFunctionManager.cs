// Stand-in for the maker's HardwareFunctionManager library: the functions of sending cards and scan boards,
// read from the card's function byte (bit n set: the function whose value is n is supported).
using System;
using System.Collections.Generic;
using HardwareFunctionManager.Mode;
using LCT.DataManager.TGDataManager;
using LCT.Utils.Models;
using Nova.LCT.Message.Client;

namespace HardwareFunctionManager.Mode
{
    public enum SendFunction
    {
        BrightnessAdjust = 0,
        GammaAdjust = 1,
        LowLatency = 2,
        AudioOutput = 3
    }

    public enum ScanFunction
    {
        PixelCalibration = 0,
        SmartModule = 1,
        BadPixelDetection = 2,
        PowerSaving = 3
    }
}

namespace HardwareFunctionManager
{
    internal static class FunctionByte
    {
        public const uint Address = 0x0A000100;

        /// <summary>An entry for every member; all false where the card did not answer.</summary>
        public static Dictionary<T, bool> ToFunctions<T>(byte[] data, out bool isSuccess) where T : struct, Enum
        {
            isSuccess = data != null && data.Length == 1;
            var functions = new Dictionary<T, bool>();
            foreach (var function in Enum.GetValues<T>())
                functions[function] = isSuccess && (data[0] >> Convert.ToInt32(function) & 1) == 1;
            return functions;
        }
    }

    public class SenderFunctionList
    {
        public Dictionary<SendFunction, bool> GetSenderFunction(ILCTServerBaseProxy serverProxy, string portName, byte senderIndex, out bool isSuccess)
        {
            return FunctionByte.ToFunctions<SendFunction>(serverProxy.ReadSenderData(portName, senderIndex, FunctionByte.Address, 1), out isSuccess);
        }
    }
}

namespace HardwareFunctionManager.Scanborad
{
    public class ScanFunctionList
    {
        public Dictionary<ScanFunction, bool> GetRvCardFunction(ILCTServerBaseProxy serverProxy, ScanBoardPositionNew position, out bool isSuccess)
        {
            var data = MarsDataSend.ReceiveCommandByScanner(serverProxy, position, FunctionByte.Address, "", 1);
            return FunctionByte.ToFunctions<ScanFunction>(data, out isSuccess);
        }

        public Dictionary<ScanFunction, bool> GetDefaultCardFunction()
        {
            return FunctionByte.ToFunctions<ScanFunction>(null, out _);
        }
    }
}
