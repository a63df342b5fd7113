/*
 * Holds the single process-wide ComPortData, created lazily on first access, whose ScanBoardInfo
 * is the shared store the device managers read and write.
 */
using HardwareFunctionManager.Mode;

namespace BaseDataManager
{
    public class ComPortData
    {
        private static object _initLock = new object();
        private static ComPortData _instance;

        public ScanBoardData ScanBoardInfo { get; set; } = new ScanBoardData();

        public static ComPortData Instance
        {
            get
            {
                if (_instance == null)
                    CreateInstance();
                return _instance;
            }
        }

        /// <summary>
        /// Checked again under the lock so concurrent first accesses create only one instance.
        /// </summary>
        private static void CreateInstance()
        {
            lock (_initLock)
            {
                if (_instance == null)
                    _instance = new ComPortData();
            }
        }

    }
}
