/*
 * Edits the DSP settings of one device, chosen by appID and devID, one channel at a time:
 * gate/expander, compressor with its gain slider, and EQ with its FFT curve. User edits write into
 * CVASData.mCVASData.m_ChanelEdit[activeChindex] and then send a command. The EQ band, EQ bypass,
 * FFT drag and noise control edits send only while CVASData.mCVASData.isReady is true, and clear
 * it after sending. Refreshes copy channel data back into the controls through switchPage,
 * updateDspPage and messages registered in the constructor. Channels 0 to 3, channel 4 and
 * channels 5 and 6 each get a different set of enabled controls.
 */
using Lib.Controls;
using DanteLib.UiUtils.Dante.Controls;
using MahApps.Metro.Controls;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VAS3000.Adapter;
using VAS3000.Language;

namespace VAS3000.MyPages.FactoryPages
{
    /// <summary>
    /// Interaction logic for DSPWinPage.xaml
    /// </summary>
    public partial class DSPWinPage : MetroWindow
    {
        /// <summary>
        /// Draws the EQ curve of a channel onto userfft. drawEQ and drawEQ_witheqindex are called
        /// after the control data has been copied from the model.
        /// </summary>
        private CDrawerFFT myfft = null;
        /// <summary>
        /// Shown in InFrame, with _parentWin pointing back to this window. updateDspPage tells it
        /// which channel is selected.
        /// </summary>
        private FootDspPage footDspPage = null;

        /// <summary>
        /// Same object as leftNoiseControl, looked up by FindName in the constructor.
        /// </summary>
        public Lib.Controls.CNoiseGateAjustControl L_noiseGateAjustControl;
        /// <summary>
        /// Same object as rightNoiseControl. Its Disable_All and Able_bypass are switched by
        /// channel in several refresh methods.
        /// </summary>
        public Lib.Controls.CNoiseGateAjustControl R_noiseGateAjustControl;

        /// <summary>
        /// Same object as eqControl, used for Disable_All, able_bypass and SetflatBtn.
        /// </summary>
        public Lib.Controls.CEQControlII CEQ;

        public MainWindow _parentWin { get; set; }
        /// <summary>
        /// Milliseconds onNoiseControlChanged sleeps before it checks isReady.
        /// </summary>
        public const int TIME_Sleep = 80;

        /// <summary>
        /// appID and devID are passed to every sendCMD call. devID is also shown in the title.
        /// </summary>
        public int appID;
        public int devID;

        /// <summary>
        /// Counts the flat resends made by EQflatTimer_Tick. It goes back to 0 when the timer
        /// stops.
        /// </summary>
        private int EQflat = 0;
        // The channel the flat was pressed on; the resends go to it.
        private int EQflatCh = 0;
        /// <summary>
        /// Ticks every 3 seconds once a flat press starts it.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer EQflatTimer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// InitializeComponent must run first, because the named controls used below only exist
        /// after it.
        /// </summary>
        public DSPWinPage()
        {
            InitializeComponent();
            footDspPage = new FootDspPage();
            footDspPage._parentWin = this;

            // The 10 is passed as given. The mouse events of userfft drive EQ edits on the active
            // channel.
            myfft = new CDrawerFFT(10, userfft);
            userfft.onFFTMouseMoveEvent += onfftDrawMouseMove;
            userfft.onFFTMouseDownEvent += userfft_onFFTMouseDownEvent;
            userfft.onFFTMouseUpEvent += userfft_onFFTMouseUpEvent;
            dynGSlider.OnKaCs_SliderValueChanged += dynGainValueChanged;
            dynGSlider.OnKaCs_SliderKeyValueChanged += dynGainKeyValueChanged;
            // Registered with handledEventsToo set to true, so the release is seen even when the
            // slider marks the event handled.
            dynGSlider.AddHandler(Cs_Slider.MouseLeftButtonUpEvent, new MouseButtonEventHandler(dyn_MouseLeftButtonUp), true);

            leftNoiseControl.onNoiseGateControlChangedEvent += onNoiseControlChanged;
            rightNoiseControl.onNoiseGateControlChangedEvent += onNoiseControlChanged;
            eqControl.onEQControlChangedEvent += onEqValueChanged;

            // footDspPage is created before this, so it can be shown in the frame here.
            InFrame.Content = footDspPage;

            L_noiseGateAjustControl = (CNoiseGateAjustControl)this.FindName("leftNoiseControl");
            R_noiseGateAjustControl = (CNoiseGateAjustControl)this.FindName("rightNoiseControl");
            CEQ = (CEQControlII)this.FindName("eqControl");

           // Messages 69 and 70 (0x45 and 0x46) refresh one EQ band. refreshEQPartGUI_viaMsg tells
           // the two apart by the id inside the data.
           ConnectionModel.Instance.Messager.Register((int)IPAddrHead.AA_CONTROL, (int)EnumDevice.DEV_MAIN, 69, refreshEQPartGUI_viaMsg);
           ConnectionModel.Instance.Messager.Register((int)IPAddrHead.AA_CONTROL, (int)EnumDevice.DEV_MAIN, 70, refreshEQPartGUI_viaMsg);
           // These three named messages only set the gain slider's value or enabled state. They
           // neither change the model nor send anything.
           ConnectionModel.Instance.Messager.Register("DYNF", set_dynGSlider_0);
           ConnectionModel.Instance.Messager.Register("DYNE", set_dynGSlider_Enable);
           ConnectionModel.Instance.Messager.Register("DYND", set_dynGSlider_Disable);

            if (EQflatTimer == null) EQflatTimer = new System.Windows.Threading.DispatcherTimer();
            EQflatTimer.Interval = new TimeSpan(0, 0, 3);
            EQflatTimer.Tick += EQflatTimer_Tick;
        }

        /// <summary>
        /// Resends flat to the channel it was pressed on while EQflat is at most 3 and isFlat is
        /// false. Trace from 0: ticks 1 to 4 send and raise EQflat to 4, and tick 5 stops the timer
        /// and resets the count. That is four resends after the first send.
        /// </summary>
        private void EQflatTimer_Tick(object sender, EventArgs e)
        {
            if (EQflat <= 3 && !isFlat)
            {
                CVASData.mCVASData.sendCMD_EQFlat(EQflatCh,appID,devID);
                EQflat++;
            }
            else
            {
                EQflatTimer.Stop();
                EQflat = 0;
            }
        }

        /// <summary>
        /// Commits the slider on release: stores its value as the active channel's limit_gain and
        /// sends the compressor command. tmpG is not updated here.
        /// </summary>
        private void dyn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            int tmpindex = activeChindex;
            CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_gain = (byte)dynGSlider.ValueNum;
            CVASData.mCVASData.sendCMD_Compressor(tmpindex,appID,devID);
        }
        #region ConnectionModel.Instance.Messager.Register 0x45 0x46
        /// <summary>
        /// Reads a big-endian id from bytes 9 and 10, the channel from byte 11 and the band from
        /// byte 12. For id 0x46 the channel is shifted by 5, so byte 11 = 1 means channel 6. The
        /// work is queued on the dispatcher so the controls are touched on the UI thread.
        /// </summary>
        public void refreshEQPartGUI_viaMsg(byte[] data)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                int msgid = data[9] * 0x100 + data[10];
                int chindex = data[11];
                int eqindex = data[12];
                if (msgid == 0x46) chindex += 5;
                updateSingleEQFFTControl_fromData(chindex, eqindex, true);
                System.Diagnostics.Debug.WriteLine("refrelseh eq...from message..............................");
            }
            ));
        }
        #endregion
        /// <summary>
        /// Dragging only updates the model and tmpG. The command is sent on mouse release or on a
        /// key change.
        /// </summary>
        private void dynGainValueChanged(object sender, int value)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                int tmpindex = activeChindex;
                CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_gain = (byte)value;
                // tmpG keeps the gain per channel so onNoiseControlChanged can put limit_gain back
                // after copyLimitData overwrites it.
                tmpG[tmpindex] = value;
                updateDynGainSlider_fromData(tmpindex);
            }));
        }

        private void dynGainKeyValueChanged(object sender, int value)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                int tmpindex = activeChindex;
                CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_gain = (byte)value;
                tmpG[tmpindex] = value;
                CVASData.mCVASData.sendCMD_Compressor(tmpindex, appID, devID);
                updateDynGainSlider_fromData(tmpindex);
            }));
        }


        public void refreshEQControl()
        {
            if (eqControl != null) eqControl.updateWholeBypassStatus();
        }

        /// <summary>
        /// Handles three cases: whole-EQ bypass, flat, or a single band index. In every case it
        /// then redraws the whole page from the model for the active channel.
        /// </summary>
        private void onEqValueChanged(object sender, int eqindex)
        {
            int tmpindex = activeChindex;
            bool isReportBypass = false;
            System.Diagnostics.Debug.WriteLine("eqchontrol   with eqindex  =  " + eqindex);

            if (eqindex == CEQControl.ENTIRE_BYPASS)      //whole eq bypass
            {
                CVASData.mCVASData.m_ChanelEdit[tmpindex].eqAll_bypas = eqControl.mEntireByPass;
                // When isReady is false the model keeps the new bypass but no command goes out.
                if (CVASData.mCVASData.isReady)
                {
                    CVASData.mCVASData.sendCMD_ChannelEQ(tmpindex, 0, appID, devID);
                    CVASData.mCVASData.isReady = false;
                }
            }      
            else if (eqindex == CEQControl.FLAT) //flat
            {
                // Flat resets the model first, then copies its 10 bands into the control. The send
                // happens whatever isReady is, and the timer repeats it.
                CVASData.mCVASData.setUser_EQFlat(tmpindex);
                for (int i = 0; i < 10; i++)
                {
                    eqControl.m_eqEdit[i].copyEQ(CVASData.mCVASData.m_ChanelEdit[tmpindex].m_eqEdit[i]);
                }
                isFlat = false;
                CVASData.mCVASData.sendCMD_EQFlat(tmpindex, appID, devID);
                EQflatCh = tmpindex;
                EQflatTimer.Start();
            }
            else
            {
                // The edited band is copied from the control into the model even when the send
                // below is skipped.
                CVASData.mCVASData.m_ChanelEdit[tmpindex].m_eqEdit[eqindex].copyEQ(eqControl.m_eqEdit[eqindex]);

                if (CVASData.mCVASData.isReady)
                {
                    CVASData.mCVASData.sendCMD_ChannelEQ(tmpindex, eqindex, appID, devID);
                    CVASData.mCVASData.isReady = false;
                }
            }

            updateDspPage(tmpindex);
        }

        /// <summary>
        /// Copies one band and the whole-EQ bypass from the model into the control. When isRefresh
        /// is true it also redraws that band and its parameter controls.
        /// </summary>
        public void updateSingleEQFFTControl_fromData(int chindex, int eqindex, bool isRefresh = true)
        {
            // Only band indexes 0 to 9 of the channel shown are applied. Anything else leaves the
            // control untouched.
            if (eqindex >= 0 && eqindex < 10 && chindex == activeChindex)
            {
                eqControl.m_eqEdit[eqindex].copyEQ(CVASData.mCVASData.m_ChanelEdit[chindex].m_eqEdit[eqindex]);
                eqControl.mEntireByPass = CVASData.mCVASData.m_ChanelEdit[chindex].eqAll_bypas;

                if (isRefresh)
                {
                    System.Diagnostics.Debug.WriteLine("update single eq with eqindex is------------------------------------------------ {0}", eqindex);
                    myfft.drawEQ_witheqindex(chindex, eqindex);
                    eqControl.refreshEQParameterControls(eqindex);

                    // Channel 5 has every EQ control disabled. Channels 0 to 3 and 6 get bypass
                    // enabled again.
                    if (chindex == 5)
                    {
                        this.CEQ.Disable_All();
                    }
                    if (chindex <= 3 || chindex == 6)
                    {
                        this.CEQ.able_bypass();
                    }
                }
            }
        }

        /// <summary>
        /// Runs switchPage again for the current channel. For channels 5 and 6 this resets the
        /// compressor gain to 0 and sends it again.
        /// </summary>
        public void refreshDSPPage()
        {
            switchPage(activeChindex);
        }

        /// <summary>
        /// Channel currently shown, 0 to 6 as checked in switchPage. Handlers read it at the time
        /// of each event.
        /// </summary>
        public int activeChindex = 0;

        public void switchPage(int chindex)
        {
            // Set before the range check, so an out-of-range index still enables the slider and
            // leaves everything else as it was.
            dynGSlider.IsEnabled = true;
            if (chindex < 0 || chindex > 6) return;

            activeChindex = chindex;
            // Channel 4 shows the FFT only, with its mouse editing turned off and both expander
            // grids hidden.
            if (chindex == 4)
                eqControl.setOnlyFFT(true);
            else
                eqControl.setOnlyFFT(false);
            if (chindex < 4)
            {
                userfft.IsEnabled = true;
                rightExpGrid.Visibility = Visibility.Visible;
                leftExpGrid.Visibility = Visibility.Visible;
            }
            else if (chindex == 4)
            {
                rightExpGrid.Visibility = Visibility.Hidden;
                leftExpGrid.Visibility = Visibility.Hidden;
                userfft.IsEnabled = false;

            }
            else if (chindex == 5 || chindex == 6)
            {
                userfft.IsEnabled = false;
                leftExpGrid.Visibility = Visibility.Hidden;
                rightExpGrid.Visibility = Visibility.Visible;

                this.R_noiseGateAjustControl.SetFlatBtn();
                // Channels 5 and 6 always get gain 0, sent without checking isReady, and the
                // slider is locked.
                CVASData.mCVASData.m_ChanelEdit[chindex].dynLimitData.limit_gain = 0;
                tmpG[chindex] = 0;
                CVASData.mCVASData.sendCMD_Compressor(chindex, appID, devID);
                updateDynGainSlider_fromData(chindex);
                dynGSlider.IsEnabled = false;
           }
            // Only channels 4 and 5 get SetflatBtn on the EQ control.
            if (chindex>=4 && chindex<6) CEQ.SetflatBtn();
            updateDspPage(chindex);
        }

        /// <summary>
        /// Sleeps TIME_Sleep on the thread that raised the event, then applies the edit only if
        /// isReady is true. iTag 0 is the gate. Any other iTag stores compressor data and sends the
        /// compressor command.
        /// </summary>
        private void onNoiseControlChanged(object sender)
        {
            System.Threading.Thread.Sleep(TIME_Sleep);
            if (CVASData.mCVASData.isReady)
            {
                CNoiseGateAjustControl ctrl = sender as CNoiseGateAjustControl;
                int index = ctrl.iTag;
                int tmpindex = activeChindex;

                System.Diagnostics.Debug.WriteLine("NoiseControl Change CH " + tmpindex);

                if (index == 0)     //gate  
                {
                    CVASData.mCVASData.m_ChanelEdit[tmpindex].gateExpData.copyLimitData(ctrl.glimtData);
                    // copyLimitData does not keep the compressor gain, so it is restored from tmpG
                    // here and at the next step.
                    CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_gain = (byte)tmpG[tmpindex];
                    
                }
                else if (index == 1)//dyn
                {
                    CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.copyLimitData(ctrl.glimtData);
                    CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_gain = (byte)tmpG[tmpindex];

                    // DYNBypassClick and DYNDefaultClick are one-shot flags, cleared here once
                    // handled. Bypass sets the slider to enabled exactly when limit_bypas is 0.
                    if (ctrl.DYNBypassClick)
                    {
                        ctrl.DYNBypassClick = false;
                        set_dynGSlider_ISEnable(CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_bypas);
                    }
                    if (ctrl.DYNDefaultClick)
                    {
                        ctrl.DYNDefaultClick = false;
                        CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_gain = 0;
                        tmpG[tmpindex] = 0;
                        CVASData.mCVASData.sendCMD_Compressor(tmpindex, appID, devID);
                        updateDynGainSlider_fromData(tmpindex);
                    }


                    // Only channels 5 and 6 pass this check. On them, bypass clicks force
                    // limit_bypas back to 0, and default clicks set fixed threshold and ratio
                    // values.
                    if (tmpindex > 4)
                    {
                        if (ctrl.isBypassClick)
                        {
                            ctrl.isBypassClick = false;
                            CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_bypas = 0x00;
                                                                                                                                    
                        }
                        if (ctrl.isDefaultClick)
                        {
                            ctrl.isDefaultClick = false;
                            CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_threshold = 0X12;
                            CVASData.mCVASData.m_ChanelEdit[tmpindex].dynLimitData.limit_ratio = 24;
                        }
                    }
                }
                if (index == 0)
                {
                    CVASData.mCVASData.sendCMD_InputGateExp(tmpindex, appID, devID);
                    updateNoiseJustControl_fromData(tmpindex, 0);
                }
                else
                {
                    CVASData.mCVASData.sendCMD_Compressor(tmpindex, appID, devID);
                    updateNoiseJustControl_fromData(tmpindex, 1);
                }

                CVASData.mCVASData.isReady = false;
            }
        }


        /// <summary>
        /// isEQRunning is true only while the mouse button is held on the FFT curve.
        /// </summary>
        private void userfft_onFFTMouseUpEvent(Point px, MouseButtonEventArgs e)
        {
            VasCMD.isEQRunning = false;
        }

        private void userfft_onFFTMouseDownEvent(Point px, MouseButtonEventArgs e)
        {
           VasCMD.isEQRunning = true;
        }

        /// <summary>
        /// pkindex 8 and 9 map to bands 0 and 1, and 0 to 4 map to bands 2 to 6; for example,
        /// pkindex 3 edits band 5. Nothing changes while whole-EQ bypass is ON or isReady is false.
        /// </summary>
        private void onfftDrawMouseMove(int freqindex, int gaindex, int qindex, int pkindex, MouseEventArgs e)
        {
            if (pkindex >= 0 && CVASData.mCVASData != null)
            {
                if (CVASData.mCVASData.isReady)
                {
                    int tmpindex = activeChindex;
                    int eqctrlindex = 0;

                    if (pkindex >= 8 && pkindex <= 9)
                    {
                        eqctrlindex = pkindex - 8;
                    }
                    else if (pkindex >= 0 && pkindex < 5)
                    {
                        eqctrlindex = pkindex + 2;
                    }
                    // For 12 dB high-pass and low-pass bands, Q is dropped, so a drag can only
                    // change frequency and gain.
                    if ((CVASData.mCVASData.m_ChanelEdit[tmpindex].m_eqEdit[eqctrlindex].eq_Filterindex == EQFilterType.HPF_12 ||
                        CVASData.mCVASData.m_ChanelEdit[tmpindex].m_eqEdit[eqctrlindex].eq_Filterindex == EQFilterType.LPF_12))
                        qindex = FFTDrawer.NO_Q;
                    Debug.WriteLine(CVASData.mCVASData.m_ChanelEdit[tmpindex].eqAll_bypas);
                    if (CVASData.mCVASData.m_ChanelEdit[tmpindex].eqAll_bypas == (byte)Constants.EQ_BYPASS.ON) return;

                    // If both a frequency and a Q arrive, or neither does, the band is left as is,
                    // but the command below is still sent.
                    if (freqindex == FFTDrawer.NO_FREQ && qindex != FFTDrawer.NO_Q)
                    {
                        CVASData.mCVASData.m_ChanelEdit[tmpindex].m_eqEdit[eqctrlindex].eq_qfactorindex = (byte)qindex;
                    }
                    else if (freqindex != FFTDrawer.NO_FREQ && qindex == FFTDrawer.NO_Q)
                    {
                        CVASData.mCVASData.m_ChanelEdit[tmpindex].m_eqEdit[eqctrlindex].eq_freqindex = freqindex;
                        CVASData.mCVASData.m_ChanelEdit[tmpindex].m_eqEdit[eqctrlindex].eq_gainindex = (byte)gaindex;
                    }

                    CVASData.mCVASData.sendCMD_ChannelEQ(tmpindex, eqctrlindex, appID, devID);
                    CVASData.mCVASData.isReady = false;
                }
            }

        }

        /// <summary>
        /// Refreshes the gate, EQ, compressor and gain slider from the model and marks the channel
        /// in footDspPage. The noise and slider refreshes are queued, and the queued noise refresh
        /// applies the same enable rules again. Channel 4 gets neither enable branch.
        /// </summary>
        public void updateDspPage(int chindex)
        {
            Debug.WriteLine("updateDspPage {0} channel",chindex);
            updateNoiseJustControl_fromData(chindex, 0);
            updateWholeEQControl_fromData(chindex);
            updateNoiseJustControl_fromData(chindex, 1);
            updateDynGainSlider_fromData(chindex);
            if (footDspPage != null) footDspPage.setChSelected(chindex);
            if (chindex==5 || chindex==6)
            {
                this.CEQ.Disable_All();
                this.R_noiseGateAjustControl.Disable_All();
            }

            if (chindex <4)
            {
                this.CEQ.able_bypass();
                this.R_noiseGateAjustControl.Able_bypass();
            }
        }


        /// <summary>
        /// Queued on the dispatcher. limit_gain is also the index into CFinal.strCompGainTable, so
        /// it must lie within that table. The slider is enabled only when bypass is 0, and never
        /// for channels 5 and 6.
        /// </summary>
        public void updateDynGainSlider_fromData(int chindex)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                int value = CVASData.mCVASData.m_ChanelEdit[chindex].dynLimitData.limit_gain;
                dynGSlider.ValueNum = value;
                dynEdGain.Text = CFinal.strCompGainTable[value];

                dynGSlider.IsEnabled = CVASData.mCVASData.m_ChanelEdit[chindex].dynLimitData.limit_bypas == 0;
                if (chindex == 5 || chindex ==6)  dynGSlider.IsEnabled = false;
            }));
        }

        /// <summary>
        /// Runs at once on the calling thread, so it must be called on the UI thread;
        /// updateEQPart_fromData queues it for other callers. It copies bands 0 to 6 only.
        /// </summary>
        public void updateWholeEQControl_fromData(int chindex)
        {
            // A flat reply for a channel other than the one shown leaves the control as it is.
            if (chindex != activeChindex) return;
            for (int i = 0; i < 7; i++)
            {
                eqControl.m_eqEdit[i].copyEQ(CVASData.mCVASData.m_ChanelEdit[chindex].m_eqEdit[i]);
            }
            eqControl.mEntireByPass = CVASData.mCVASData.m_ChanelEdit[chindex].eqAll_bypas;
            eqControl.refreshControl();
            myfft.drawEQ(chindex);
            if (chindex==5 || chindex== 6)
            {
                this.CEQ.Disable_All();
            }

            if (chindex <= 3)
            {
                this.CEQ.able_bypass();
            }
        }

        /// <summary>
        /// Only logs the slider's iTag.
        /// </summary>
        private void chanelSliderMouseDown(Object sender, EventArgs e)
        {
            Lib.Controls.CSlider volSlider = sender as CSlider;
            int chindex = volSlider.iTag;

            System.Diagnostics.Debug.WriteLine(string.Format("chanel mouse down chindex is :  {0}", chindex));
        }

        /// <summary>
        /// Static, so it is shared by every instance. A flat press sets it false, and
        /// EQflatTimer_Tick stops once it is true.
        /// </summary>
        public static bool isFlat = false;
        /// <summary>
        /// Last compressor gain per channel, indexed 0 to 6 and shared by every instance.
        /// </summary>
        public static int[] tmpG = new int[7];

        public void updateAllNoiseControl(int chindex)
        {
            updateNoiseJustControl_fromData(chindex, 0);
            updateNoiseJustControl_fromData(chindex, 1);
        }


        /// <summary>
        /// Queued on the window's dispatcher, so it can be requested from any thread and runs
        /// later. The right control is then disabled for channels 5 and 6 and gets bypass enabled
        /// for channels 0 to 3.
        /// </summary>
        public void updateNoiseJustControl_fromData(int chindex, int stage)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                CNoiseGateAjustControl ctrl = null;
                // Stage 0 loads the gate data into the left controls. Any other stage loads the
                // compressor data into the right controls and also refreshes the gain slider.
                if (stage == 0)
                {
                    ctrl = leftNoiseControl;
                    ctrl.glimtData.copyLimitData(CVASData.mCVASData.m_ChanelEdit[chindex].gateExpData);
                    leftExpGateControl.setLimitData_fresh(CVASData.mCVASData.m_ChanelEdit[chindex].gateExpData);
                }
                else
                {
                    ctrl = rightNoiseControl;
                    ctrl.glimtData.copyLimitData(CVASData.mCVASData.m_ChanelEdit[chindex].dynLimitData);
                    rightExpGateControl.setLimitData_fresh(CVASData.mCVASData.m_ChanelEdit[chindex].dynLimitData);
                    updateDynGainSlider_fromData(chindex);
                }
                ctrl.refreshControl();
                if (chindex == 5 || chindex ==6) R_noiseGateAjustControl.Disable_All();
                if (chindex <= 3) R_noiseGateAjustControl.Able_bypass();
            }));
        }

        /// <summary>
        /// Fills the controls from the current model, then asks the device to recall its current
        /// scene.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            refreshTitleInfo();
            updateDspPage(activeChindex);
            CVASData.mCVASData.sendCMD_recallDSPCurrentSence(appID,devID);
        }

        /// <summary>
        /// devID is shown as two hex digits; for example, 10 becomes 0A.
        /// </summary>
        public void refreshTitleInfo()
        {
            string name = CVASData.mCVASData.m_Vas3606Cover.nameofDevice();
            devNameTB.Text = name;

            string devidstr = devID.ToString("X2");
            devidTB.Text = devidstr;
        }

        /// <summary>
        /// Empties the box and makes it editable with a white background and focus.
        /// </summary>
        private void edChanelDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TextBox ed = sender as TextBox;
            ed.Clear();
            ed.IsReadOnly = false;
            ed.Background = Brushes.White;
            ed.Focus();
        }

        private void imute_0_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Changes only the slider's display value, not the model.
        /// </summary>
        public void set_dynGSlider_0()
        {
            this.dynGSlider.ValueNum = 0;
        }
        /// <summary>
        /// Bypass 0 enables the slider; any other value disables it.
        /// </summary>
        public void set_dynGSlider_ISEnable(int bypass)
        {
            if (bypass == 0)
            {
                this.dynGSlider.IsEnabled = true;
                
            }
            else
            {
                this.dynGSlider.IsEnabled = false;
               
            }
        }
        public void set_dynGSlider_Enable()
        {
            this.dynGSlider.IsEnabled = true;
            
        }
        public void set_dynGSlider_Disable()
        {
            this.dynGSlider.IsEnabled = false;
           
        }

        /// <summary>
        /// Queues updateWholeEQControl_fromData so the controls are only touched on the UI thread.
        /// </summary>
        public void updateEQPart_fromData(int chindex)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                updateWholeEQControl_fromData(chindex);
            }));
        }

        private void setDefault_click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_C"), LocalizationXamlManager.GetString("MSGBOX_PAGE_RESET_T"), MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }
        }

        /// <summary>
        /// A selected switch sends 0, shows "ON" and becomes unselected. An unselected one sends 1,
        /// shows "OFF" and becomes selected.
        /// </summary>
        private void hfreqPowerBtn_Click(object sender, RoutedEventArgs e)
        {
            CSwitcher ctrl = sender as CSwitcher;
            byte enable = 0;
            if (ctrl.IsSelected)
            {
                enable = 0;
                ctrl.Content = "ON";
            }
            else
            {
                enable = 1;
                ctrl.Content = "OFF";
            }

            ctrl.IsSelected = enable > 0;
            CVASData.mCVASData.sendCMD_FreqKHz20Enable(enable,appID, devID);
        }

        /// <summary>
        /// Clears the drag flag in case the window closes while the mouse is held on the FFT.
        /// </summary>
        private void MetroWindow_Closed(object sender, EventArgs e)
        {
            VasCMD.isEQRunning = false;
        }

        /// <summary>
        /// Only sends the default command. The controls change only when later data refreshes them.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CVASData.mCVASData.sendCMD_SetDSPdefault(appID, devID);
        }
    }
}
