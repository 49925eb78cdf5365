using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CommLibrary;
using VAS3000.Adapter;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// The scene of the RVC-100D (app 41) in CVASData.m_RVC100D: its name and, for each source and
    /// zone of the unit it controls, whether the panel shows it and its 20-character name. ReLoad
    /// asks the device for its scene; the reply's handler fills the cover and GeneralPage then
    /// calls RefreshPage.
    /// </summary>
    public partial class RVC100D : Page
    {
        public int AppID;
        public int DeviceID;

        public RVC100D()
        {
            InitializeComponent();
        }

        public void ReLoad()
        {
            RefreshPage();
            if (DeviceID != 0)
                CVASData.mCVASData.sendCMD_recallRPVC100urrence(AppID, DeviceID);
        }

        public void RefreshPage()
        {
            IORVC100D scene = CVASData.mCVASData.m_RVC100D;
            DeviceName.Text = UtilCover.bytesToString(scene.m_DeviceName, 16).Trim();
            Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");
            ChannelPanel.Children.Clear();
            for (int i = 0; i < scene.left + scene.right; i++)
            {
                DockPanel row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
                row.Children.Add(new CheckBox { IsChecked = scene.m_ChanControlFlag[i] == 1, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 10, 0) });
                row.Children.Add(new TextBox { Text = UtilCover.bytesToString(scene.m_ChanControlName[i], 20).Trim(), MaxLength = 20, Width = 200 });
                ChannelPanel.Children.Add(row);
            }
            // The scene's size is known once a scene came from the device or a file.
            SaveBtn.IsEnabled = scene.len_sence > 0;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            ReLoad();
        }

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            ReLoad();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!PageUtil.checkDevName(DeviceName.Text) || !PageUtil.ask("MSGBOX_STD"))
                return;
            IORVC100D scene = CVASData.mCVASData.m_RVC100D;
            scene.setDevName(DeviceName.Text.Trim());
            for (int i = 0; i < ChannelPanel.Children.Count; i++)
            {
                DockPanel row = (DockPanel)ChannelPanel.Children[i];
                scene.m_ChanControlFlag[i] = (byte)(((CheckBox)row.Children[0]).IsChecked == true ? 1 : 0);
                byte[] name = Encoding.ASCII.GetBytes(IORVC100D.AddStringLenth(((TextBox)row.Children[1]).Text, 20));
                Array.Copy(name, scene.m_ChanControlName[i], 20);
            }
            CVASData.mCVASData.send_CMD_Save_RVC100DSence(AppID, DeviceID);
        }

        private void SaveToFile(object sender, RoutedEventArgs e)
        {
            PageUtil.saveFile(IORVC100D.FileFilter, CVASData.mCVASData.m_RVC100D);
        }

        // The file's scene is shown; Save to Device sends it.
        private void LoadFromFile(object sender, RoutedEventArgs e)
        {
            IORVC100D scene = PageUtil.loadFile<IORVC100D>(IORVC100D.FileFilter);
            if (scene == null)
                return;
            CVASData.mCVASData.m_RVC100D = scene;
            RefreshPage();
        }
    }
}
