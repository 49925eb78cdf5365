namespace VAS3000
{
    // Application (model) IDs carried in bytes 5..6 of every frame.
    public static class CommandID
    {
        public const int CMD_CODE_APP_VAS3606_R_CONT = 37;
        public const int CMD_CODE_APP_VAS3606_R_EX = 38;
        public const int CMD_CODE_APP_64_R2_RFM = 39;
        public const int CMD_CODE_APP_64_R2_RPM = 40;
        public const int CMD_CODE_APP_AVS_100BGM = 45;
        public const int CMD_CODE_APP_AD40 = 49;
        public const int CMD_CODE_APP_PXE = 54;
    }

    public enum AprotocolID
    {
        RFM = 39,
        WDRPM = 40,
    }

    // App IDs of other programs on the same network; they are not listed as devices.
    public static class METERAPP_PROTOMSG
    {
        public const int APPID_ANDROID = 7;
        public const int APPID_POWERCENTER = 42;
    }

    // Codes the main window passes to the open page's refreshCurrentPage(cmd).
    public enum enumCommand
    {
        DATA_ON_RESET = 1,
        DATA_STATUS_CHANGE,
        DATA_STATUS_CHANGEmode,
        DATA_STATUS_CHANGEkind,
        DATA_COMM_START,
        DATA_ALL_LOAD,
        DATA_ALL_SAVE,
        DATA_ALL_DEFAULT,
        DATA_RFM_ALL_LOAD,
        DATA_RFM_ALL_SAVE,
        DATA_RFM_ALL_DEFAULT,
        DATA_ACTION_Start,
        DATA_ACTION_FINSIHED,
        DATA_REFRESH_AUDIOPAGE,
        DATA_REFRESH_ReCHCURVE,
        DATA_CURRENT_METER_DATA_REFRESH,
        DATA_ITEMLIST_FINSIHED,
        DATA_RECORDSTATUS_FINSIHED,
        DATA_AUDIOFILE_FINSIHED,
        DATA_DELETE_FINSIHED,
    }

    // Main-window indicator messages (preWph of message 1281; 0x52 is "a command was sent").
    public enum WinCMD
    {
        EVENT_FAULT_INDICATOR = 0x60,
        EVENT_CON_STATUS_INDICAROR = 0x61,
    }

    // Head and device keys of ConnectionModel.Messager registrations.
    public enum IPAddrHead
    {
        AA_CONTROL = 1,
    }

    public enum EnumDevice
    {
        DEV_MAIN = 1,
    }

    public static class Constants
    {
        public enum EQ_BYPASS
        {
            ON = 1,
        }
    }

    public static class VasCMD
    {
        // Set while an EQ curve is being dragged.
        public static bool isEQRunning = false;
    }

    // Position byte of an AVS-906 fault record (same order as myClass.ErrorPage).
    public enum AVS906_ERRPAGEPOS
    {
        AVS906_SPLineShort_POS = 0,
        AVS906_SPPowerVal_POS,
        AVS906_SPPowerCurrent_POS,
        AVS906_SPPowerProblem_POS,
        AVS906_ACInputSystem_POS,
        AVS906_ACPowerOL_POS,
        AVS906_ACTemperature_POS,
        AVS906_ACPowerVal_POS,
    }

    public static class AppIDList
    {
        /// <summary>
        /// AD40 and PXE units take device numbers (high byte of the device ID) 1..50; other
        /// models always pass.
        /// </summary>
        public static bool isBelongToPXESeriesII(int machineID, int deviceID)
        {
            if (machineID != 49 && machineID != 54)
                return true;
            return deviceID / 256 >= 1 && deviceID / 256 <= 50;
        }
    }

    public static class StrValueTables
    {
        // EQ Q factor by Q index (index 35 is the flat default, Q 3.6).
        public static double[] QVFactorTable = makeQTable();

        private static double[] makeQTable()
        {
            double[] t = new double[256];
            for (int i = 0; i < t.Length; i++)
                t[i] = (i + 1) / 10.0;
            return t;
        }
    }
}
