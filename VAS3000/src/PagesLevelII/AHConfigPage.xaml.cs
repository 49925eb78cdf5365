/*
 * Edits only the AH-1504 device name. updateFromData shows the 16 name bytes of CAHData's cover,
 * trimmed, along with the device ID in hex. SaveBtn_Click writes the trimmed name back as 16 bytes
 * and starts the save with its timer. LoadFromFile replaces the whole cover before showing and
 * sending it.
 */
using System.Windows;
using CommLibrary;
using VAS3000.common;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// Settings of the AH-1504 (app 44): its name in CAHData's AH-1504 cover, loaded, saved and
    /// reset through CAHData, with the retry timers GeneralPage stops when the reply comes.
    /// </summary>
    public partial class AHConfigPage : DeviceConfigPage
    {
        private const string fileFilter = "AH1504 File(*.AH)|*.AH";

        public AHConfigPage()
        {
            InitializeComponent();
        }

        protected override void sendSave()
        {
            CAHData.mCAHData.send_AH_1504_Data(AppID, DeviceID, 0);
        }

        protected override void sendRecall()
        {
            CAHData.mCAHData.sendCMD_recallAH1504(AppID, DeviceID);
        }

        protected override void sendDefault()
        {
            CAHData.mCAHData.sendCMD_DefaultSet1504_series(AppID, DeviceID);
        }

        public override void updateFromData()
        {
            DeviceName.Text = UtilCover.bytesToString(CAHData.mCAHData.m_AH1504Cover.m_DeviceName_AH, 16).Trim();
            Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!PageUtil.checkDevName(DeviceName.Text) || !PageUtil.ask("MSGBOX_STD"))
                return;
            // Only the name bytes are replaced. The rest of the cover stays as it was last loaded
            // or recalled, and that is what sendSave sends.
            CAHData.mCAHData.m_AH1504Cover.m_DeviceName_AH = UtilCover.stringToBytes(DeviceName.Text.Trim(), 16);
            start(true, sendSave, SavetoD_senderTimer);
        }

        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            PageUtil.saveFile(fileFilter, CAHData.mCAHData.m_AH1504Cover);
        }

        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            // If the result is null, the current cover is kept and nothing is sent.
            IOAH1504 cover = PageUtil.loadFile<IOAH1504>(fileFilter);
            if (cover == null)
                return;
            CAHData.mCAHData.m_AH1504Cover = cover;
            showAndSend();
        }
    }
}
