using System.Windows.Threading;
using CommLibrary;
using VAS3000.Adapter;
using VAS3000.common;
using VAS3000.Language;

namespace VAS3000
{
    /// <summary>
    /// The start of the program without its windows (App.OnStartup runs it on the UI thread): the
    /// INI settings and the language, the shared data stores on the transports, the main unit and
    /// the reply path. MainWindow joins the pages to the router this returns.
    /// </summary>
    public static class AppStart
    {
        // The main unit: the AVS-906 (app 37) with device ID 256, as the pages address it.
        public const ushort MainAppID = 37;
        public const ushort MainDevID = 256;

        public static ReplyRouter Start(Dispatcher dispatcher, string iniPath = null)
        {
            LocalizationXamlManager.LoadLanguage(iniPath);
            // The transports are the static NetUdpClient.netUdpClient and NetCilent.netCilent;
            // ShareData hands the UDP one to the stores, so they exist before it.
            CVASData.ShareData();
            CAVS100Data.ShareData();
            CAHData.ShareData();
            foreach (DeviceProvision main in new[] { CVASData.mCVASData.mainDevProvision, CAVS100Data.mCAVS100Data.mainDevProvision })
            {
                main.pAppID = MainAppID;
                main.pDeviceID = MainDevID;
            }
            ReplyRouter router = new ReplyRouter(dispatcher);
            router.Attach(NetUdpClient.netUdpClient);
            router.Attach(NetCilent.netCilent);
            return router;
        }
    }
}
