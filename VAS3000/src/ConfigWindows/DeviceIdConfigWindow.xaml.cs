/*
 * Window that edits the sub-device IDs held by the shared iDConfigAdapter and saves them. Each
 * time the window is shown, it reloads the adapter and binds its Items. A save is sent once. If
 * the adapter reports the data valid, the window is locked and a 5 s timer resends until C_Success
 * unlocks it. C_Success is registered with MessageManager under a key built from the type name,
 * and it shows a green banner that a background thread hides 3 s later. Closing only hides the
 * window, so one instance is shown again and again, and the text box handlers filter keys and log
 * IDs outside 2–49.
 */
using MahApps.Metro.Controls;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using VAS3000.Adapter;
using VAS3000.Language;
using System.Timers;
using MaterialDesignThemes.Wpf;
using System.Data;

namespace VAS3000.ConfigWindows
{
    public partial class DeviceIdConfigWindow : MetroWindow
    {
        /// <summary>
        /// Must be set before a valid save, since C_Save calls clearSource on it.
        /// </summary>
        public MainWindow _parentWin;

        public const byte ID_Main = 1;          // 主机 ID
        public const byte ID_Max = 50;          // 可配置的子机最大值 子机ID 范围 2-49

        /// <summary>
        /// Key under which C_Success is registered; InitkeyValuePairs assigns it on every
        /// construction, always to the same string.
        /// </summary>
        public static string Message_C_Success;
        /// <summary>
        /// Interval, repeat and Elapsed handler are set in InitTimer, which replaces this instance
        /// with a new timer.
        /// </summary>
        System.Timers.Timer saveAckTimer = new System.Timers.Timer();
        /// <summary>
        /// Counts Elapsed ticks since the last accepted save; C_Save resets it and Timer_Elapsed
        /// stops at the sixth tick.
        /// </summary>
        private int saveCount = 0;

        /// <summary>
        /// Hides the success banner after a delay; InitThread rebuilds it before every start
        /// because a Thread object can be started only once.
        /// </summary>
        private Thread SaveSuccessThread;


        public DeviceIdConfigWindow()
        {
            InitializeComponent();
            InitTimer();
            InitkeyValuePairs();
            InitThread();

        }

        private void InitThread()
        {
            SaveSuccessThread = new Thread(SaveSuccess);
            SaveSuccessThread.IsBackground = true;
        }

        private void SaveSuccess()
        {

            // Keeps the success banner visible for 3 s; the hide is queued on the dispatcher
            // because this method runs off the UI thread.
            Thread.Sleep(3000);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {

                progresses.Visibility = Visibility.Hidden;

            }));

            SaveSuccessThread.Abort();
        }

        private void InitkeyValuePairs()
        {
            // Gives "VAS3000.ConfigWindows.DeviceIdConfigWindowC_Success", the full type name
            // followed by the suffix.
            Message_C_Success = MethodBase.GetCurrentMethod().DeclaringType.FullName + "C_Success";
            MessageManager.AddAction(Message_C_Success, C_Success);

        }

        /// <summary>
        /// The window is disabled and the resend timer started only when the adapter accepts the
        /// save. The timer resends every 5 s until C_Success stops it, six times at most.
        /// </summary>
        public void C_Save()
        {
            // The first send happens here; the timer only adds resends after it.
            CVASData.mCVASData.iDConfigAdapter.Save();

            if (CVASData.mCVASData.iDConfigAdapter.isSaveValid)
            {

                SetStatus(false);
                saveCount = 0;
                saveAckTimer.Start();
                _parentWin.clearSource();
                CVASData.mCVASData.isOffLineDevOpen = true;

                CVASData.mCVASData.sendCMD_readVAS3606InitialDevList();


            }
            else
            {
                // Invalid IDs leave the window enabled and the timer stopped; only a localized
                // message box is shown.
                MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_WID"));
            }

        }

        /// <summary>
        /// Handler for the Message_C_Success key; SetStatus queues its UI changes, so it may be
        /// called from any thread, and stopping the timer ends the resends.
        /// </summary>
        public void C_Success()
        {

            SetStatus(true);
            saveAckTimer.Stop();
        }

        /// <summary>
        /// True re-enables the window with the green success banner, false disables it behind a
        /// transparent "Saving" banner; all work goes through BeginInvoke, so callers need not be
        /// on the UI thread.
        /// </summary>
        public void SetStatus(bool isFinished)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {


                if (isFinished)
                {
                    IsEnabled = true;
                    progresses.Background = Brushes.LimeGreen;
                    progresses.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = "Saved successfully";

                    // A banner still pending from an earlier success is cancelled, so only the
                    // newest thread times the 3 s hide.
                    if(SaveSuccessThread.IsAlive)
                    {
                        SaveSuccessThread.Abort();
                    }

                    InitThread();
                    SaveSuccessThread.Start();
                }
                else
                {
                    IsEnabled = false;
                    progresses.Background = Brushes.Transparent;
                    progresses.Visibility = Visibility.Visible;
                    progressing.Visibility = Visibility.Visible;
                    finished.Visibility = Visibility.Collapsed;
                    WarningMSG.Text = "Saving";

                }
            }));


        }
        
        private void AutoBtn_Click(object sender, RoutedEventArgs e)
        {
            CVASData.mCVASData.iDConfigAdapter.Auto();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // Hides rather than closes, like the Closing handler, so the same instance can be
            // shown again.
            Hide();
        }

        private void InitTimer()
        {
            // Fires every 5000 ms and repeats; it stays disabled until C_Save starts it.
            saveAckTimer = new System.Timers.Timer(5000);
            saveAckTimer.Enabled = false;
            saveAckTimer.AutoReset = true;
            saveAckTimer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
        }
        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Requests the device list again before hiding; cancelling the close keeps this window
            // object usable for the next show.
            CVASData.mCVASData.sendCMD_readVAS3606InitialDevList();
            progresses.Visibility = Visibility.Hidden;
            this.Hide();
            e.Cancel = true;
        }

        // Each time the window is shown it lists the sub-devices of the current device list.
        private void MetroWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                // Reloads the adapter before binding its Items, so every show starts from the
                // adapter's current data.
                CVASData.mCVASData.iDConfigAdapter.load();
                DataContext = CVASData.mCVASData.iDConfigAdapter.Items;
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            C_Save();

        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;

            // With Shift held every key is swallowed, which blocks shifted symbols such as "!" on
            // the digit row.
            bool isShiftPressed = ((Keyboard.Modifiers & ModifierKeys.Shift) != 0);
            if (isShiftPressed)
            {
                e.Handled = true;
            }
            else
            {
                // Otherwise only top-row and keypad digits, letters A–Z, Delete, Backspace, Tab
                // and Enter get through; each of those groups is contiguous in the Key enum, which
                // the range tests rely on.
                if ((e.Key < Key.D0 || e.Key > Key.D9) &&
                    (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) &&
                    e.Key != Key.Delete && e.Key != Key.Back && e.Key != Key.Tab && e.Key != Key.Return &&
                    (e.Key < Key.A || e.Key > Key.Z))
                {
                    e.Handled = true;
                }

            }

            // The text is read before this key is applied, since this is a preview event; the
            // check below only writes debug output and rejects nothing.
            string id = tb.Text.Trim();

            if (!string.IsNullOrEmpty(id))
            {
                Debug.WriteLine("input string is " + id);
                byte id_value = 0;
                if (Byte.TryParse(id, out id_value))
                {
                    // Flags the host ID and anything from ID_Max up: "50" logs "#####32" in hex,
                    // while "300" fails Byte.TryParse and logs nothing.
                    if (id_value == DeviceIdConfigWindow.ID_Main || id_value >= DeviceIdConfigWindow.ID_Max)
                    {

                        Debug.WriteLine("#####" + string.Format("{0:X}", id_value));
                    }
                }
            }
           

        }

        /// <summary>
        /// Runs on a thread-pool thread, since no SynchronizingObject is set, so the UI work below
        /// is queued to the dispatcher.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Debug.WriteLine("Save iDConfigAdapter");
            CVASData.mCVASData.iDConfigAdapter.Save();
            // No answer after six resends: stop, as the settings pages do, and free the window.
            if (++saveCount > 5)
            {
                saveAckTimer.Stop();
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    // Re-enables input and hides the "Saving" banner without showing success.
                    IsEnabled = true;
                    progresses.Visibility = Visibility.Hidden;
                }));
            }
        }

        private void TextBox_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            // Same range check as the key handler, run when a touch ends.
            TextBox tb = sender as TextBox;

            string id = tb.Text.Trim();

            if (!string.IsNullOrEmpty(id))
            {
                Debug.WriteLine("input string is " + id);
                byte id_value = 0;
                if (Byte.TryParse(id, out id_value))
                {
                    if (id_value == DeviceIdConfigWindow.ID_Main || id_value >= DeviceIdConfigWindow.ID_Max)
                    {

                        Debug.WriteLine("#####" + string.Format("{0:X}", id_value));
                    }
                }
            }
            
        }

        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Same range check on focus loss, when the text holds the finished entry.
            TextBox tb = sender as TextBox;

            string id = tb.Text.Trim();

            if (!string.IsNullOrEmpty(id))
            {
                Debug.WriteLine("input string is " + id);
                byte id_value = 0;
                if (Byte.TryParse(id, out id_value))
                {
                    if (id_value == DeviceIdConfigWindow.ID_Main || id_value >= DeviceIdConfigWindow.ID_Max)
                    {

                        Debug.WriteLine("#####" + string.Format("{0:X}", id_value));
                    }
                }
            }

        }

    }
}
