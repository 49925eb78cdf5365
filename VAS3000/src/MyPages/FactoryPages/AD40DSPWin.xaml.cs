/*
 * Runs a device's DSP editing window: a ten-band EQ with a frequency-response graph, a dynamics
 * gain slider, three input gain spinners with typed-entry text boxes, and mute, 48V and mic/line
 * switches. Each control writes its new value into the shared CVASData.mCVASData record and sends
 * the matching command, addressed by appID and devID. Views are repainted from that record rather
 * than from the controls, through updateDspPage and the *_fromData methods, so the record and the
 * screen stay in step. EQ sends are gated by the shared isReady flag, which each send here clears.
 * Device messages and a two-second scene recall started at load bring changes back in.
 */
using MahApps.Metro.Controls;
using VAS3000;
using VAS3000.Adapter;
using DanteLib.UiUtils.Dante.Controls;
using Lib.Controls;
using System.Diagnostics;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;
using System.Threading;


namespace VAS3000.MyPages.FactoryPages
{
    /// <summary>
    /// AD40DSPWin.xaml 的交互逻辑
    /// </summary>
    public partial class AD40DSPWin : MetroWindow
    {
        /// <summary>
        /// Static, so every instance shares it. Only the flat branch of onEqValueChanged writes it
        /// here, setting it to false.
        /// </summary>
        public static bool isFlat = false;
        #region Attributes
        private CDrawerFFT myfft;
        public CEQControl CEQ;
        /// <summary>
        /// appID and devID address every command this window sends. They must be set before the
        /// window loads, because the Loaded handler sends with them at once.
        /// </summary>
        public int appID;
        public int devID;
        /// <summary>
        /// Static and shared across windows. Only slot 0 is written, by the dynamics gain handlers.
        /// </summary>
        public static int[] tmpG = new int[7];
        private int EQflat = 0;
        /// <summary>
        /// The constructor gives it a two-second interval and a handler that re-requests the
        /// current scene. It is started on Loaded and stopped on Unloaded.
        /// </summary>
        public DispatcherTimer DSPRecall_senderTimer = new DispatcherTimer();
     
        #endregion Attributes
        public MainWindow _parentWin { get; set; }
        /// <summary>
        /// Wires the graph's mouse events, the slider, the EQ control and the spinners. The gain
        /// text boxes start read-only, so typing works only after a double-click.
        /// </summary>
        public AD40DSPWin()
        {
            InitializeComponent();
            myfft = new CDrawerFFT(10, userfft);
            userfft.onFFTMouseMoveEvent += new Lib.Controls.FFTDrawer.fftDrawMouseMove(onfftDrawMouseMove);
            userfft.onFFTMouseDownEvent += new Lib.Controls.FFTDrawer.fftDrawMouseDown(userfft_onFFTMouseDownEvent);
            userfft.onFFTMouseUpEvent += new Lib.Controls.FFTDrawer.fftDrawMouseUp(userfft_onFFTMouseUpEvent);

            dynGSlider.OnKaCs_SliderValueChanged += new Cs_Slider.Cs_SliderValueChanged(dynGainValueChanged);
            dynGSlider.OnKaCs_SliderKeyValueChanged += new Cs_Slider.Cs_SliderKeyValueChanged(dynGainKeyValueChanged);
            // Registered with handledEventsToo set to true, so the release still reaches
            // dyn_MouseLeftButtonUp when the slider marks it handled. That handler is where a
            // drag's final gain is sent.
            dynGSlider.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(dyn_MouseLeftButtonUp), true);

            eqControl.onEQControlChangedEvent += new CEQControl.eqControlChanged(onEqValueChanged);
            // CEQ refers to the same element as eqControl, looked up by its XAML name.
            CEQ = (CEQControl)this.FindName("eqControl");

            // All three spinners share one handler, which takes the gain slot from the tag each
            // event carries.
            NAudiodB.onSpinValueClickChangeEvent += onSpinChangeHandle;
            Input1dB.onSpinValueClickChangeEvent += onSpinChangeHandle;
            Input2dB.onSpinValueClickChangeEvent += onSpinChangeHandle;

            NAudio.TextChanged += Text_TextChanged;
            NAudio.LostFocus += TextBox_LostFocus;
            NAudio.MouseDoubleClick += Text_MouseDoubleClick;
            NAudio.PreviewKeyDown += Text_Preview_KeyDown;
            NAudio.IsReadOnly = true;
           

            Input1.TextChanged += Text_TextChanged;
            Input1.LostFocus += TextBox_LostFocus;
            Input1.MouseDoubleClick += Text_MouseDoubleClick;
            Input1.PreviewKeyDown += Text_Preview_KeyDown;
            Input1.IsReadOnly = true;

            Input2.TextChanged += Text_TextChanged;
            Input2.LostFocus += TextBox_LostFocus;
            Input2.MouseDoubleClick += Text_MouseDoubleClick;
            Input2.PreviewKeyDown += Text_Preview_KeyDown;
            Input2.IsReadOnly = true;

            // Hooks refreshEQPartGUI_viaMsg to the shared messenger so incoming device messages
            // repaint an EQ band. The callback re-dispatches to the UI thread before it touches
            // any control.
            ConnectionModel.Instance.Messager.Register(0x0001, 0x0003, 0x45, refreshEQPartGUI_viaMsg);
            if (this.DSPRecall_senderTimer == null) this.DSPRecall_senderTimer = new DispatcherTimer();
            DSPRecall_senderTimer.Interval = new TimeSpan(0, 0, 2);
            DSPRecall_senderTimer.Tick += new EventHandler(Recall_Tick);
        }
        private void Recall_Tick(object sender, EventArgs e)
        {
            CVASData.mCVASData.sendCMD_recallDSPCurrentSence(appID, devID);
        }
        /// <summary>
        /// Spinner steps map to gain as step*0.5-60 dB, and the record and the device get step+1.
        /// Example: step 96 shows -12dB and is stored and sent as 97; step 0 is -60dB, sent as 1.
        /// Afterwards updateDspPage(0) repaints every spinner from the record.
        /// </summary>
        private void onSpinChangeHandle(object sender, int fvalue, EQFragType etpe, int itg, EventArgs e)
        {
            Debug.WriteLine("current fvalue is :  {0}\t eqfratype :{1}\t iTag is {2}\t", fvalue, etpe, itg);
            int ch_index = itg;
            double gain = fvalue * 0.5 - 60;
            string dBFormat = string.Format("{0}dB", gain);
            SpinnerControl sc = (SpinnerControl)sender;
            sc.valueTxt = dBFormat;
            CVASData.mCVASData.miO40DCover.AVS40D_Gain[ch_index] = ((byte)fvalue + 1);
            CVASData.mCVASData.sendCMD_40DGain(ch_index,appID, devID, fvalue+1);
            updateDspPage(0);
        }
        /// <summary>
        /// Bytes 9 and 10 form a big-endian command, and bytes 11 and 12 give the channel and the
        /// band. For command 0x46 the channel is shifted up by 5, so bytes 00 46 01 03 give channel
        /// 6, band 3. The array must hold at least 13 bytes.
        /// </summary>
        public void refreshEQPartGUI_viaMsg(byte[] data)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                int commad = data[9] * 256 + data[10];
                int ch_index = data[11];
                int eq_index = data[12];
                if (commad == 0x46)
                {
                    ch_index += 5;
                }
                // The band is recopied from the single channel record whatever the channel is, and
                // bands outside 0..9 are ignored.
                updateSingleEQFFTControl_fromData(ch_index, eq_index, true);

                Debug.WriteLine("refrelseh eq...from message..............................");

                return;
            }));

        }
        /// <summary>
        /// Runs while the slider moves. It updates the record, tmpG[0] and the readout but sends
        /// nothing; the value goes out from the mouse-up or key handlers. The stored value is
        /// step+1, as for the spinners.
        /// </summary>
        void dynGainValueChanged(object sender, int value)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                int ch_index = 0;

                CVASData.mCVASData.m_40DChanelEdit.dynLimitData.limit_gain = (byte)(value + 1);
                tmpG[ch_index] = value;
                updateDynGainSlider_fromData(ch_index);
            })); //--------------BeginInvoke---------
        }

        /// <summary>
        /// A keyboard change has no mouse-up to send it, so it is sent here at once as channel 0
        /// gain.
        /// </summary>
        void dynGainKeyValueChanged(object sender, int value)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
               
                int ch_index = 0;


                CVASData.mCVASData.m_40DChanelEdit.dynLimitData.limit_gain = (byte)(value + 1);
                tmpG[ch_index] = value;
                CVASData.mCVASData.sendCMD_40DGain(0,appID, devID, value + 1);
                updateDynGainSlider_fromData(ch_index);
            }));
        }
        /// <summary>
        /// Reads ValueNum straight from the slider at release, stores it plus one, and sends that
        /// byte as channel 0 gain.
        /// </summary>
        void dyn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            int ch_index = 0;
            CVASData.mCVASData.m_40DChanelEdit.dynLimitData.limit_gain = (byte)(dynGSlider.ValueNum + 1);
            CVASData.mCVASData.sendCMD_40DGain(0,appID, devID, CVASData.mCVASData.m_40DChanelEdit.dynLimitData.limit_gain);

        }

        /// <summary>
        /// Handles three cases by eqindex: whole-EQ bypass, flat, or a single band 0..9. Bypass and
        /// band edits go into the record first and are sent only while isReady is true. A send
        /// clears isReady, so edits made before it is set true again stay in the record unsent.
        /// updateDspPage(0) then repaints everything from the record.
        /// </summary>
        private void onEqValueChanged(object sender, int eqindex)
        {
            int ch_index = 0;
            bool isClick = false;
            Debug.WriteLine("eqchontrol   with eqindex  =  " + eqindex );
            if (eqindex == CEQControl.ENTIRE_BYPASS)//entire EQ bypass action..
            {
                CVASData.mCVASData.m_40DChanelEdit.eqAll_bypas = eqControl.mEntireByPass;
                if (CVASData.mCVASData.isReady)//waiting for device response,otherwise it will become slow!
                {
                    // The bypass change is sent with band index 2.
                    CVASData.mCVASData.sendCMD_40DChannelEQ(0,2,appID, devID);
                    CVASData.mCVASData.isReady = false;
                }
                
            }
            else if (eqindex == CEQControl.FLAT)//new feature 2016-10-16
            {//flat from UI control
                AD40DSPWin.isFlat = false;
                // Flat is sent straight away, without checking or clearing isReady.
                CVASData.mCVASData.sendCMD_EQFlat(0,appID, devID);
            }
            else
            {
                // The control's band values are copied into the record before sending, so the
                // command carries what the user set.
                CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[eqindex].copyEQ(eqControl.m_eqEdit[eqindex]);
                if (CVASData.mCVASData.isReady)
                {
                    CVASData.mCVASData.sendCMD_40DChannelEQ(0, eqindex,appID, devID);
                    CVASData.mCVASData.isReady = false;
                }
 
            }
            updateDspPage(ch_index);
            
                }
        /// <summary>
        /// Handles drags on a graph point. Nothing happens when no point is hit (pkindex negative),
        /// when the record is null or when isReady is false. Whole-EQ bypass also stops the edit,
        /// after the band has been resolved.
        /// </summary>
        private void onfftDrawMouseMove(int freqindex, int gaindex, int qindex, int pkindex, MouseEventArgs e)
        {
            if (pkindex >= 0 && CVASData.mCVASData != null)
            {
                if (CVASData.mCVASData.isReady)

                {
                    int ch_index = 0;
                    int eqindex = 0;
                    //pkindex 0..7 to eq_index 2..9, pkindex 8..9 to eq_index 0..1
                    if (pkindex >= 0 && pkindex <= 7)
                    {
                        eqindex = pkindex + 2;
                    }
                    else if (pkindex >= 8 && pkindex <= 9)
                    {
                        eqindex = pkindex - 8;
                    }
                    // 12 dB high-pass and low-pass bands have no Q, so any Q drag on them is
                    // dropped.
                    if (CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[eqindex].eq_Filterindex == EQFilterType.HPF_12
                        || CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[eqindex].eq_Filterindex == EQFilterType.LPF_12)
                    {
                        qindex = FFTDrawer.NO_Q;
                    }
                    Debug.WriteLine(CVASData.mCVASData.m_40DChanelEdit.eqAll_bypas);
                    if (CVASData.mCVASData.m_40DChanelEdit.eqAll_bypas == (byte)Constants.EQ_BYPASS.ON) return;
                    // A Q-only drag sets Q, and a frequency drag sets frequency and gain together.
                    // If both or neither are given, no field changes but the band is still sent.
                    if (freqindex == FFTDrawer.NO_FREQ && qindex != FFTDrawer.NO_Q)
                    {
                        CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[eqindex].eq_qfactorindex = (byte)qindex;
                    }
                    else if (freqindex != FFTDrawer.NO_FREQ && qindex == FFTDrawer.NO_Q)
                    {
                        CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[eqindex].eq_freqindex = freqindex;
                        CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[eqindex].eq_gainindex = (byte)gaindex;
                    }
                    CVASData.mCVASData.sendCMD_40DChannelEQ(ch_index, eqindex, appID, devID);

                    // Clearing isReady makes further drags do nothing until it is set true again.
                    // The band then repaints from the record.
                    CVASData.mCVASData.isReady = false;
                    updateSingleEQFFTControl_fromData(ch_index, eqindex, true);

                }
            }
        }
        /// <summary>
        /// Repaints the whole page from the record. chindex is passed on to the EQ and slider
        /// updates. The switches treat 1 as on, and the spinners read gain slots 3, 1 and 2 minus
        /// one. Example: a slot value of 121 gives step 120, shown as 0dB.
        /// </summary>
        public void updateDspPage(int chindex)//只根据通道更新
        {
            Debug.WriteLine("updateDspPage {0} channel",chindex);
                updateWholeEQControl_fromData(chindex);
                updateDynGainSlider_fromData(chindex);
                //new features 2016-07-13
                muteBtn.IsSelected = CVASData.mCVASData.miO40DCover.isMute_40 == 1;
                Input148V.IsSelected = CVASData.mCVASData.miO40DCover.isDC48V[0] == 1;
                Input248V.IsSelected = CVASData.mCVASData.miO40DCover.isDC48V[1] == 1;
                MIC_S_1.IsSelected = CVASData.mCVASData.miO40DCover.S_MicSelect[0]==1;
                if (MIC_S_1.IsSelected)
                {
                    // The label comes from a resource key, MIC when selected and LINK otherwise,
                    // so it follows the loaded resource dictionary.
                    MIC_S_1.SetResourceReference(ContentControl.ContentProperty, "Str_S_MIC");
                }
                else
                {
                    MIC_S_1.SetResourceReference(ContentControl.ContentProperty, "Str_S_LINK");
                }
                MIC_S_2.IsSelected = CVASData.mCVASData.miO40DCover.S_MicSelect[1]==1;
                if (MIC_S_2.IsSelected)
                {
                    MIC_S_2.SetResourceReference(ContentControl.ContentProperty, "Str_S_MIC");
                }
                else
                {
                    MIC_S_2.SetResourceReference(ContentControl.ContentProperty, "Str_S_LINK");
                }
                NAudiodB.Value = CVASData.mCVASData.miO40DCover.AVS40D_Gain[3] - 1;
                double NAudiodBgain = (CVASData.mCVASData.miO40DCover.AVS40D_Gain[3] - 1) * 0.5 - 60;
                string NAudiodBdBFormat = string.Format("{0}dB", NAudiodBgain);
                NAudiodB.valueTxt = NAudiodBdBFormat;
                Input1dB.Value = CVASData.mCVASData.miO40DCover.AVS40D_Gain[1] - 1;
                double Input1dBgain = (CVASData.mCVASData.miO40DCover.AVS40D_Gain[1] - 1) * 0.5 - 60;
                string Input1dBdBFormat = string.Format("{0}dB", Input1dBgain);
                Input1dB.valueTxt = Input1dBdBFormat;
                Input2dB.Value = CVASData.mCVASData.miO40DCover.AVS40D_Gain[2] - 1;
                double Input2dBgain = (CVASData.mCVASData.miO40DCover.AVS40D_Gain[2] - 1) * 0.5 - 60;
                string Input2dBdBFormat = string.Format("{0}dB", Input2dBgain);
                Input2dB.valueTxt = Input2dBdBFormat;
        }
        /// <summary>
        /// Copies one band and the bypass flag from the record into the EQ control. With isRefresh
        /// set, it also redraws that band's curve and its parameter controls. Indices outside 0..9
        /// do nothing.
        /// </summary>
        public void updateSingleEQFFTControl_fromData(int chindex, int eqindex, bool isRefresh = true)
        {
            if ((eqindex >= 0) && (eqindex < 10))
            {
                eqControl.m_eqEdit[eqindex].copyEQ(CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[eqindex]);
                eqControl.mEntireByPass = CVASData.mCVASData.m_40DChanelEdit.eqAll_bypas;
                if (isRefresh)
                {
                    Debug.WriteLine("update single eq with eqindex is------------------------------------------------ {0}", eqindex);
                    myfft.draw40DEQ_witheqindex(eqindex);
                    eqControl.refreshEQParameterControls(eqindex);
                }
            }
        }
        /// <summary>
        /// Copies all ten bands and the bypass flag, then refreshes and redraws. Channels 5 and up
        /// disable the whole EQ control, channels up to 3 enable bypass, and channel 4 gets neither
        /// call.
        /// </summary>
        public void updateWholeEQControl_fromData(int chindex)
        {
                for (int eqindex = 0; eqindex < 10; eqindex++)
                {
                    eqControl.m_eqEdit[eqindex].copyEQ(CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[eqindex]);
                }
                eqControl.mEntireByPass = CVASData.mCVASData.m_40DChanelEdit.eqAll_bypas; //----二通道时 BYPass流程问题!

                eqControl.refreshControl();
                myfft.draw40DEQ();
                if (chindex >= 5)
                {
                    CEQ.Disable_All();
                }
                if (chindex <= 3)
                {
                    CEQ.able_bypass();
                }
        }
        /// <summary>
        /// Queued on the UI thread, so it runs after the current handler returns. Step is
        /// limit_gain minus one: 97 gives step 96 and -12dB. The slider is enabled only when limit
        /// bypass is 0 and chindex is below 5, and the same gain is handed to the graph as its
        /// master gain before the redraw.
        /// </summary>
        public void updateDynGainSlider_fromData(int chindex)//DynGain contral
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {

                int step = CVASData.mCVASData.m_40DChanelEdit.dynLimitData.limit_gain - 1;
                dynGSlider.ValueNum = step;
                double gain = step * 0.5 - 60;
                string dBFormat = string.Format("{0}dB", gain);
                dynEdGain.Text = dBFormat;
                dynGSlider.IsEnabled = (CVASData.mCVASData.m_40DChanelEdit.dynLimitData.limit_bypas == 0);
                if (chindex >= 5)
                    dynGSlider.IsEnabled = false;

                //-------------new features to display the EQPhon curve----2016-04-19
                userfft.masterGainI = gain;
                userfft.Redraw();
            }));
        }
        private void userfft_onFFTMouseUpEvent(Point px, MouseButtonEventArgs e)
        {
            // VasCMD.isEQRunning is a static flag that is true from a press on the graph until its
            // release.
            VasCMD.isEQRunning = false;

        }

        private void userfft_onFFTMouseDownEvent(Point px, MouseButtonEventArgs e)
        {
            // Set on press and cleared by the mouse-up handler above.
            VasCMD.isEQRunning = true;

        }
        /// <summary>
        /// Copies the meter reading from the record to the meter control through the dispatcher, so
        /// callers need not be on the UI thread.
        /// </summary>
        public void MeterChange()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                meter.posvalue = CVASData.mCVASData.miO40DCover.MeterNum;
                Debug.WriteLine("++++++++++++++++++++++++++++++++++++++++++++++++" + meter.posvalue);

            }));
        }

        private void MUTE_Click(object sender, RoutedEventArgs e)
        {
            // The toggle follows the stored mute state and stores the state it sends.
            if (CVASData.mCVASData.miO40DCover.isMute_40 == 0)
            {
                // The sender must be a CSwitcher, or the cast throws.
                CSwitcher muteses = (CSwitcher)sender;
                muteses.IsSelected = true;
                CVASData.mCVASData.miO40DCover.isMute_40 = 1;
                CVASData.mCVASData.sendCMD_40D_mute(appID, devID, 1);
            }
            else
            {
                CSwitcher muteses = (CSwitcher)sender;
                muteses.IsSelected = false;
                CVASData.mCVASData.miO40DCover.isMute_40 = 0;
                CVASData.mCVASData.sendCMD_40D_mute(appID, devID, 0);
            }
        }

        /// <summary>
        /// Toggles the input 1 48V flag in the record, then sends both inputs' flags in one
        /// command, so input 2's current flag is resent along with it.
        /// </summary>
        private void Input148V_Click(object sender, RoutedEventArgs e)
        {
            if (CVASData.mCVASData.miO40DCover.isDC48V[0] == 0)
            {
                CSwitcher DC48VInput1ses = (CSwitcher)sender;
                DC48VInput1ses.IsSelected = true;
                CVASData.mCVASData.miO40DCover.isDC48V[0] = 1;
            }
            else
            {
                CSwitcher DC48VInput1ses = (CSwitcher)sender;
                DC48VInput1ses.IsSelected = false;
                CVASData.mCVASData.miO40DCover.isDC48V[0] = 0;
            }
            CVASData.mCVASData.sendCMD_40D_48V(appID, devID, CVASData.mCVASData.miO40DCover.isDC48V[0], CVASData.mCVASData.miO40DCover.isDC48V[1]);
        }

        /// <summary>
        /// Same as input 1, for the second flag. Both flags still travel in one command.
        /// </summary>
        private void Input248V_Click(object sender, RoutedEventArgs e)
        {
            if (CVASData.mCVASData.miO40DCover.isDC48V[1] == 0)
            {
                CSwitcher DC48VInput2ses = (CSwitcher)sender;
                DC48VInput2ses.IsSelected = true;
                CVASData.mCVASData.miO40DCover.isDC48V[1] = 1;
            }
            else
            {
                CSwitcher DC48VInput2ses = (CSwitcher)sender;
                DC48VInput2ses.IsSelected = false;
                CVASData.mCVASData.miO40DCover.isDC48V[1] = 0;
            }
            CVASData.mCVASData.sendCMD_40D_48V(appID, devID, CVASData.mCVASData.miO40DCover.isDC48V[0], CVASData.mCVASData.miO40DCover.isDC48V[1]);
        }

        /// <summary>
        /// Toggles input 1 between mic and line, sets the label from the matching resource key, and
        /// sends both inputs' selections together.
        /// </summary>
        private void MICS1_Click(object sender, RoutedEventArgs e)
        {
            if (CVASData.mCVASData.miO40DCover.S_MicSelect[0] == 0)
            {
                CSwitcher MICS1ses = (CSwitcher)sender;
                MICS1ses.IsSelected = true;
                MICS1ses.SetResourceReference(ContentControl.ContentProperty, "Str_S_MIC");
                CVASData.mCVASData.miO40DCover.S_MicSelect[0] = 1;
            }
            else
            {
                CSwitcher MICS1ses = (CSwitcher)sender;
                MICS1ses.IsSelected = false;
                MICS1ses.SetResourceReference(ContentControl.ContentProperty, "Str_S_LINK");
                CVASData.mCVASData.miO40DCover.S_MicSelect[0] = 0;
            }
            CVASData.mCVASData.sendCMD_40D_MIC(appID, devID, CVASData.mCVASData.miO40DCover.S_MicSelect[0], CVASData.mCVASData.miO40DCover.S_MicSelect[1]);
        }

        /// <summary>
        /// Same as MICS1_Click, for the second input's selection slot.
        /// </summary>
        private void MICS2_Click(object sender, RoutedEventArgs e)
        {
            if (CVASData.mCVASData.miO40DCover.S_MicSelect[1] == 0)
            {
                CSwitcher MICS2ses = (CSwitcher)sender;
                MICS2ses.IsSelected = true;
                MICS2ses.SetResourceReference(ContentControl.ContentProperty, "Str_S_MIC");
                CVASData.mCVASData.miO40DCover.S_MicSelect[1] = 1;
            }
            else
            {
                CSwitcher MICS2ses = (CSwitcher)sender;
                MICS2ses.IsSelected = false;
                MICS2ses.SetResourceReference(ContentControl.ContentProperty, "Str_S_LINK");
                CVASData.mCVASData.miO40DCover.S_MicSelect[1] = 0;
            }
            CVASData.mCVASData.sendCMD_40D_MIC(appID, devID, CVASData.mCVASData.miO40DCover.S_MicSelect[0], CVASData.mCVASData.miO40DCover.S_MicSelect[1]);
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The scene is read once at load and then every two seconds by the timer. The timer
            // and the meter stream are turned on here and off again on unload.
            CVASData.mCVASData.sendCMD_recallDSPCurrentSence(appID, devID);
            DSPRecall_senderTimer.Start();
            CVASData.mCVASData.sendCMD_recallMeter(appID, devID, 1);//界面启动接受电平表数据
        }

        //新增代码 窗口关闭事件窗口
        private void MetroWindow_UnLoaded(object sender, RoutedEventArgs e)
        {
            DSPRecall_senderTimer.Stop();
            // Sending 0 stops the meter stream that the Loaded handler started with 1.
            CVASData.mCVASData.sendCMD_recallMeter(appID, devID, 0);//界面关闭停止接受电平表数据
        }

        /// <summary>
        /// A double-click is the only way to make a gain text box editable. The text is selected so
        /// that typing replaces it.
        /// </summary>
        private void Text_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            txt.IsReadOnly = false;
            txt.Focus();
            txt.SelectAll();
        }

        /// <summary>
        /// Only insertions into an editable box are checked. A lone "-" is allowed so a negative
        /// number can be started. Otherwise, if the whole text no longer parses as a double, the
        /// inserted span is removed and the caret is put back at its start: typing "a" after "-12"
        /// gives "-12a", which reverts to "-12".
        /// </summary>
        private void Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0 && (txt.IsReadOnly == false))
            {

                if (txt.Text.Equals("-"))
                {
                    return;
                }

                double parsed;
                if (!double.TryParse(txt.Text, out parsed))
                {
                    txt.Text = txt.Text.Remove(offset, change[0].AddedLength);
                    txt.Select(offset, 0);
                }
            }
        }

        /// <summary>
        /// Leaving the box makes it read-only again without applying the value; only Return applies
        /// it.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            txt.IsReadOnly = true;
        }
        /// <summary>
        /// The spinner is found by the box's name plus "dB", so Input1 gives Input1dB, and its tag
        /// is the gain slot. On Return the typed dB is truncated toward zero and turned into a step
        /// as (dB+60)*2: "-12.5" gives -12 and step 96, stored and sent as 97. Text that fails to
        /// parse counts as 0dB, step 120.
        /// </summary>
        private void Text_Preview_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            int ch_index = 0;
            SpinnerControl spc = (SpinnerControl)this.FindName(txt.Name + "dB");
            ch_index = spc.iTag;
            if (e.Key.Equals(Key.Return))
            {
                double strNum;
                double.TryParse(txt.Text.Trim(), out strNum);
                txt.IsReadOnly = true;
                spc.Value = ((int)strNum + 60) * 2;
                spc.valueTxt = string.Format("{0}dB", spc.Value * 0.5 - 60);
                CVASData.mCVASData.miO40DCover.AVS40D_Gain[ch_index] = ((byte)spc.Value + 1);
                CVASData.mCVASData.sendCMD_40DGain(ch_index,appID, devID, spc.Value + 1);
                updateDspPage(0);
            }
        }
    
    }
}
