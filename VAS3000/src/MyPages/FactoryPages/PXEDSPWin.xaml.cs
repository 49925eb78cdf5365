/*
 * Hosts the factory DSP window for one device, addressed by appID and devID, showing a ten-band EQ
 * curve, a master gain slider, a mute switch and two input gain spinners. User edits are written
 * into the shared CVASData.mCVASData model, sent to the device as commands, and the controls are
 * then redrawn from that model, so the model is the single source the view reads back. Device
 * echoes registered in the constructor refresh one EQ band through the dispatcher. EQ commands are
 * only sent while the model's isReady flag is true, and each send clears it. appID and devID must
 * be set before the window loads, because Loaded immediately sends recall commands with them.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;

using System.Threading;
using System.Timers;
using System.Diagnostics;
using Control = System.Windows.Controls.Control;
using Color = System.Windows.Media.Color;
using System.Windows.Threading;
using CommLibrary;
using DanteLib;
using DanteLib.UiUtils.Dante.Controls;
using VAS3000.Adapter;
using System.Windows.Media.Animation;
using VAS3000.MyPages.FactoryPages;
using System.Xml.Linq;
using MahApps.Metro.Controls;
using CSFileIO;
using System.Xml.Serialization;
using Lib.Controls;
using System.Threading.Tasks;

namespace VAS3000.MyPages.FactoryPages
{
    /// <summary>
    /// PXEDSPWin.xaml 的交互逻辑
    /// </summary>
    public partial class PXEDSPWin : MetroWindow
    {
        /// <summary>
        /// Static flag shared across windows; this class only ever clears it, in the FLAT branch of
        /// onEqValueChanged.
        /// </summary>
        public static bool isFlat = false;
        public static int[] tmpG = new int[7];
        public MainWindow _parentWin { get; set; }

        private int EQflat = 0;



        /// <summary>
        /// Draws the EQ curves onto the userfft control; it is built in the constructor and used by
        /// the whole-curve and single-band redraws.
        /// </summary>
        private CDrawerFFT myfft;

        public CEQControl CEQ;

        public int appID;
        public int devID;
        /// <summary>
        /// Wires every control event and the device-message handler, so the window reacts to input
        /// and echoes as soon as it is constructed.
        /// </summary>
        public PXEDSPWin()
        {
            this.InitializeComponent();
            myfft = new CDrawerFFT(10, userfft);
            userfft.onFFTMouseMoveEvent += new Lib.Controls.FFTDrawer.fftDrawMouseMove(onfftDrawMouseMove);
            userfft.onFFTMouseDownEvent += new Lib.Controls.FFTDrawer.fftDrawMouseDown(userfft_onFFTMouseDownEvent);
            userfft.onFFTMouseUpEvent += new Lib.Controls.FFTDrawer.fftDrawMouseUp(userfft_onFFTMouseUpEvent);
            this.dynGSlider.OnKaCs_SliderValueChanged += new Cs_Slider.Cs_SliderValueChanged(dynGainValueChanged);
            this.dynGSlider.OnKaCs_SliderKeyValueChanged += new Cs_Slider.Cs_SliderKeyValueChanged(dynGainKeyValueChanged);
            // Registered with handledEventsToo set to true, so the release still arrives even when
            // the slider marks the mouse-up as handled.
            this.dynGSlider.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(dyn_MouseLeftButtonUp), true);
            this.eqControl.onEQControlChangedEvent += new CEQControl.eqControlChanged(onEqValueChanged);
            // Looks up the same named EQ control as eqControl; CEQ is the reference used to enable
            // or disable EQ editing in updateWholeEQControl_fromData.
            this.CEQ = (CEQControl)this.FindName("eqControl");
            this.NAudiodB.onSpinValueClickChangeEvent += new SpinnerControl.spinValueClickChange(onSpinChangeHandle);
            this.Input1dB.onSpinValueClickChangeEvent += new SpinnerControl.spinValueClickChange(onSpinChangeHandle);

            this.NAudio.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Text_TextChanged);
            this.NAudio.LostFocus += new System.Windows.RoutedEventHandler(this.TextBox_LostFocus);
            this.NAudio.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.Text_MouseDoubleClick);
            this.NAudio.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.Text_Preview_KeyDown);
            // Both text boxes start read-only; a double-click makes one editable and losing focus
            // locks it again.
            this.NAudio.IsReadOnly = true;

            this.Input1.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Text_TextChanged);
            this.Input1.LostFocus += new System.Windows.RoutedEventHandler(this.TextBox_LostFocus);
            this.Input1.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.Text_MouseDoubleClick);
            this.Input1.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.Text_Preview_KeyDown);
            this.Input1.IsReadOnly = true;


            // Calls refreshEQPartGUI_viaMsg with the raw message bytes for messages matching these
            // three keys; the handler moves onto the dispatcher itself.
            ConnectionModel.Instance.Messager.Register((int)IPAddrHead.AA_CONTROL, (int)EnumDevice.DEV_MAIN, 69, refreshEQPartGUI_viaMsg);
        }

        public void MeterChange()
        {
            // BeginInvoke lets this be called from any thread while the meter is still set on the
            // UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                this.meter.posvalue = CVASData.mCVASData.miOPXECover.MeterNum;
                System.Diagnostics.Debug.WriteLine("++++++++++++++++++++++++++++++++++++++++++++++++" + this.meter.posvalue);
            }));

        }

        /// <summary>
        /// Shared by both spinners. itg is the 1-based channel tag, so PXE_Gain[itg - 1] is its
        /// stored gain, and a tag of 0 would index out of range.
        /// </summary>
        private void onSpinChangeHandle(Object sender, Int32 fvalue, EQFragType etpe, Int32 itg, EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("current fvalue is :  {0}\t eqfratype :{1}\t iTag is {2}\t", fvalue, etpe, itg);
            int ch_index = itg;

            // Half-dB steps from -60 dB: spinner value 0 shows -60dB, 100 shows -10dB and 120
            // shows 0dB.
            double gain = ((fvalue) * 0.5 - 60);
            string Text = string.Format("{0}dB", gain);

            SpinnerControl objcSpinner = (SpinnerControl)sender;
            objcSpinner.valueTxt = Text;

            CVASData.mCVASData.miOPXECover.PXE_Gain[ch_index - 1] = (byte)fvalue;
            // The model keeps the spinner value, but the device is sent one above it.
            CVASData.mCVASData.sendCMD_40DGain(ch_index, appID, devID, (fvalue) + 1);
        }

        public void refreshEQPartGUI_viaMsg(byte[] data)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // The command type is big-endian in bytes 9-10, the channel is in byte 11 and the band
                // in byte 12, as iRead_AD40DSPEQ reads the same echo.
                int iCmdType = data[9] * 256 + data[10];
                int chindex = data[11];
                int eqindex = data[12];

                if (iCmdType == 70)
                {
                    // Command type 70 moves the channel up by five, so channel 1 becomes 6; the
                    // refresh below selects the band by eqindex.
                    chindex += 5;
                }

                updateSingleEQFFTControl_fromData(chindex, eqindex, true);
                System.Diagnostics.Debug.WriteLine("refrelseh eq...from message..............................");
            }));

        }

        /// <summary>
        /// Slider drags set the master gain (index 0). The model keeps the slider value and the
        /// device gets value + 1, after which the slider, its dB text and the curve's master gain
        /// are redrawn from the model.
        /// </summary>
        private void dynGainValueChanged(Object sender, Int32 value)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                int index = 0;
                CVASData.mCVASData.miOPXECover.chGain = (byte)value;
                CVASData.mCVASData.sendCMD_40DGain(index, appID, devID, (value) + 1);
                updateDynGainSlider_fromData(index);
            }));
        }

        /// <summary>
        /// Keyboard changes to the slider take the same path as drags.
        /// </summary>
        private void dynGainKeyValueChanged(Object sender, Int32 value)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                int index = 0;
                CVASData.mCVASData.miOPXECover.chGain = (byte)value;
                CVASData.mCVASData.sendCMD_40DGain(index, appID, devID, (value) + 1);
                updateDynGainSlider_fromData(index);
            }));
        }

        /// <summary>
        /// Sends the slider's current value again on release, using the same value + 1 rule as the
        /// change handlers.
        /// </summary>
        private void dyn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            int index = 0;
            CVASData.mCVASData.miOPXECover.chGain = (byte)this.dynGSlider.ValueNum;
            CVASData.mCVASData.sendCMD_40DGain(index, appID, devID, CVASData.mCVASData.miOPXECover.chGain + 1);
        }


        /// <summary>
        /// eqindex is a band number from 0 to 9 or one of the two special codes. Band and bypass
        /// edits are always stored in the model but only sent while isReady is true, and isReady
        /// stays false after a send until something else sets it again. FLAT is sent whatever the
        /// flag's state. Every path ends by redrawing the whole page from the model.
        /// </summary>
        private void onEqValueChanged(Object sender, Int32 eqindex)
        {
            int ich = 0;
            System.Diagnostics.Debug.WriteLine("eqchontrol   with eqindex  =  " + eqindex);
            if (eqindex == CEQControl.ENTIRE_BYPASS) //all bypass
            {
                CVASData.mCVASData.m_PXEChanelEdit.eqAll_bypas = eqControl.mEntireByPass; ;
                if (CVASData.mCVASData.isReady)
                {
                    //EntireBypass 下处理
                    CVASData.mCVASData.sendCMD_PXEChannelEQ(ich, 0, appID, devID);//ich == channel
                    CVASData.mCVASData.isReady = false;
                }
              
            }
            else if (eqindex == CEQControl.FLAT) //FLAT
            {
                // The model is reset first and then copied into the control, so the view shows
                // whatever flat values setUser_PXEEQFlat leaves.
                CVASData.mCVASData.setUser_PXEEQFlat(ich);
                for (int i = 0; i < 10; i++)
                {
                    eqControl.m_eqEdit[i].copyEQ(CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[i]);
                }
                PXEDSPWin.isFlat = false;
                CVASData.mCVASData.sendCMD_EQFlat(ich, this.appID, this.devID);
            }
            else //Single EQ
            {
                CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[eqindex].copyEQ(eqControl.m_eqEdit[eqindex]);
                if (CVASData.mCVASData.isReady)
                {
                    CVASData.mCVASData.sendCMD_PXEChannelEQ(ich, eqindex, this.appID, this.devID);
                    CVASData.mCVASData.isReady = false;
                }
            }
            updateDspPage(ich);
        }

        /// <summary>
        /// Handles a drag on the curve. It gives up if there is no peak, the model is missing or
        /// busy (isReady false), or the whole EQ is bypassed.
        /// </summary>
        private void onfftDrawMouseMove(int freqindex, int gaindex, int qindex, int pkindex, System.Windows.Input.MouseEventArgs e)
        {
            if (pkindex >= 0)
            {
                if (CVASData.mCVASData != null)
                {
                    if (CVASData.mCVASData.isReady)
                    {
                        int ichindex = 0;
                        int PXEeqindex = 0;
                        // Curve peaks and model bands are numbered differently: peaks 0-7 are
                        // bands 2-9 and peaks 8-9 are bands 0-1, so peak 3 edits band 5 and peak 9
                        // edits band 1. Any other peak falls back to band 0.
                        if (pkindex >= 0 && pkindex <= 7)
                        {
                            PXEeqindex = pkindex + 2;
                        }
                        else if (pkindex >= 8 && pkindex <= 9)
                        {
                            PXEeqindex = pkindex - 8;
                        }
                        if (CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[PXEeqindex].eq_Filterindex == EQFilterType.HPF_12 || CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[PXEeqindex].eq_Filterindex == EQFilterType.LPF_12)
                        {
                            // 12 dB high- and low-pass bands ignore Q, so a drag on them can only
                            // change frequency and gain.
                            qindex = FFTDrawer.NO_Q;
                        }
                        Debug.WriteLine(CVASData.mCVASData.m_PXEChanelEdit.eqAll_bypas);
                        if (CVASData.mCVASData.m_PXEChanelEdit.eqAll_bypas == (byte)VAS3000.Constants.EQ_BYPASS.ON) return;
                        // Only Q, or only frequency together with gain, is stored. When both or
                        // neither are given no field changes, but the command below is still sent.
                        if (freqindex == FFTDrawer.NO_FREQ && qindex != FFTDrawer.NO_Q) //只调q
                        {
                            CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[PXEeqindex].eq_qfactorindex = (byte)qindex;
                        }
                        else if (freqindex != FFTDrawer.NO_FREQ && qindex == FFTDrawer.NO_Q) //只调频率
                        {
                            CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[PXEeqindex].eq_freqindex = freqindex;
                            CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[PXEeqindex].eq_gainindex = (byte)gaindex;
                        }
                        CVASData.mCVASData.sendCMD_PXEChannelEQ(ichindex, PXEeqindex, this.appID, this.devID);
                        CVASData.mCVASData.isReady = false;
                        updateSingleEQFFTControl_fromData(ichindex, PXEeqindex);
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the EQ, master slider, mute switch and both input spinners from the model. Every
        /// caller in this window passes 0.
        /// </summary>
        public void updateDspPage(int chindex)
        {
            System.Diagnostics.Debug.WriteLine("updateDspPage {0} channel", chindex);
            updateWholeEQControl_fromData(chindex);
            updateDynGainSlider_fromData(chindex);
            this.muteBtn.IsSelected = (CVASData.mCVASData.miOPXECover.isMute_pxe == 1);

            // Stored PXE gains are the spinner value (the reply parser already takes off the 1).
            this.NAudiodB.Value = CVASData.mCVASData.miOPXECover.PXE_Gain[0];
            double nAudioGain = CVASData.mCVASData.miOPXECover.PXE_Gain[0] * 0.5 - 60;
            NAudiodB.valueTxt = string.Format("{0}dB", nAudioGain);

            this.Input1dB.Value = CVASData.mCVASData.miOPXECover.PXE_Gain[1];
            double input1Gain = CVASData.mCVASData.miOPXECover.PXE_Gain[1] * 0.5 - 60;
            Input1dB.valueTxt = string.Format("{0}dB", input1Gain);
        }

        /// <summary>
        /// Copies one band and the bypass flag from the model into the control; indices outside 0-9
        /// are ignored. With isRefresh false only the data is copied and nothing is redrawn.
        /// </summary>
        public void updateSingleEQFFTControl_fromData(int chindex, int eqindex, bool isRefresh = true)
        {
            if (eqindex < 10 && eqindex >= 0)
            {
                //刷单个EQ
                this.eqControl.m_eqEdit[eqindex].copyEQ(CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[eqindex]);
                this.eqControl.mEntireByPass = CVASData.mCVASData.m_PXEChanelEdit.eqAll_bypas;
                if (isRefresh)
                {
                    System.Diagnostics.Debug.WriteLine("update single eq with eqindex is------------------------------------------------ {0}", eqindex);
                    myfft.drawPXEEQ_witheqindex(eqindex);
                    this.eqControl.refreshEQParameterControls(eqindex);
                }
            }
        }

        /// <summary>
        /// Copies all ten bands and redraws the full curve. Channels 5 and up disable EQ editing,
        /// channels 0-3 enable bypass, and channel 4 leaves the controls as they are.
        /// </summary>
        public void updateWholeEQControl_fromData(int chindex)
        {
            //刷总的EQ曲线
            for (int i = 0; i < 10; i++)
            {
                this.eqControl.m_eqEdit[i].copyEQ(CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[i]);
            }
            this.eqControl.mEntireByPass = CVASData.mCVASData.m_PXEChanelEdit.eqAll_bypas;
            this.eqControl.refreshControl();
            myfft.drawPXEEQ();
            //根据通道数判断是否屏蔽EQ调节
            if (chindex >= 5)
            {
                this.CEQ.Disable_All();
            }
            if (chindex <= 3)
            {
                this.CEQ.able_bypass();
            }
        }

        /// <summary>
        /// Reads the master gain (chGain), not a per-channel value, so chindex does not change the
        /// result. The same dB value goes to the text and to the curve's master gain before the
        /// redraw.
        /// </summary>
        public void updateDynGainSlider_fromData(int chindex)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                int iGain = CVASData.mCVASData.miOPXECover.chGain;
                dynGSlider.ValueNum = iGain;
                double gain = iGain * 0.5 - 60;
                this.dynEdGain.Text = string.Format("{0}dB", gain);
                userfft.masterGainI = gain;
                userfft.Redraw();
            }));
        }
        /// <summary>
        /// isEQRunning is a static flag that stays true from mouse-down to mouse-up on the curve.
        /// </summary>
        private void userfft_onFFTMouseUpEvent(System.Windows.Point px, System.Windows.Input.MouseButtonEventArgs e)
        {
            VasCMD.isEQRunning = false;
        }
        private void userfft_onFFTMouseDownEvent(System.Windows.Point px, System.Windows.Input.MouseButtonEventArgs e)
        {
            VasCMD.isEQRunning = true;
        }
        private void MUTE_Click(object sender, RoutedEventArgs e)  //MUTEKEY
        {
            // The toggle follows the stored mute state, not the switch's own state, and stores
            // the state it sends. The switch is updated at once, before the device answers.
            if (CVASData.mCVASData.miOPXECover.isMute_pxe == 0)
            {
                var CButton = (CSwitcher)sender;
                CButton.IsSelected = true;
                CVASData.mCVASData.miOPXECover.isMute_pxe = 1;
                CVASData.mCVASData.sendCMD_40D_mute(appID, devID, 1);
            }
            else
            {
                var CButton = (CSwitcher)sender;
                CButton.IsSelected = false;
                CVASData.mCVASData.miOPXECover.isMute_pxe = 0;
                CVASData.mCVASData.sendCMD_40D_mute(appID, devID, 0);
            }

        }


        private void Input148V_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Input248V_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// On a background task, asks three times for the current scene and turns on meter
        /// reporting, waiting 100 ms after each recall.
        /// </summary>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Factory.StartNew(() =>
                {
                    for (int i = 0; i < 3; i++)
                    {
                        CVASData.mCVASData.sendCMD_recallDSPCurrentSence(appID, devID);
                        Thread.Sleep(100);
                        CVASData.mCVASData.sendCMD_recallMeter(appID, devID, 1);
                    }
                }
                );
        }

        private void MetroWindow_UnLoaded(object sender, RoutedEventArgs e)
        {
            // Sends meter reporting with 0, the opposite of the 1 sent on load.
            CVASData.mCVASData.sendCMD_recallMeter(this.appID, this.devID, 0);
        }

        /// <summary>
        /// 双击响应
        /// </summary>
        private void Text_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Unlocks the box and selects its whole text, so the next typing replaces the shown
            // value.
            TextBox theTextBox = (TextBox)sender;

            theTextBox.IsReadOnly = false;
            theTextBox.Focus();
            theTextBox.SelectAll();
        }

        /// <summary>
        /// 响应TextChanged事件
        /// </summary>
        private void Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the first change is checked, and only typed input is checked, because the boxes
            // are read-only when filled by code. A lone "-" is allowed so a negative value can be
            // started. Any other text that does not parse has the inserted part removed and the
            // caret put back, so "-1a" returns to "-1". The removal itself adds nothing, so it
            // does not trigger another check.
            TextBox tempTextBox = (TextBox)sender;
            TextChange[] textChange = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(textChange, 0);
            int offset = textChange[0].Offset;
            if ((textChange[0].AddedLength > 0) && !tempTextBox.IsReadOnly)
            {
                if (tempTextBox.Text.Equals("-"))
                {
                    return;
                }

                double result;
                if (!double.TryParse(tempTextBox.Text, out result))
                {
                    tempTextBox.Text = tempTextBox.Text.Remove(offset, textChange[0].AddedLength);
                    tempTextBox.Select(offset, 0);
                }
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            txt.IsReadOnly = true;
        }


        private void Text_Preview_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            int iTag = 0;

            // The spinner is found by naming convention: the NAudio box pairs with NAudiodB and
            // the Input1 box with Input1dB.
            SpinnerControl objcSpinner = (SpinnerControl)this.FindName(textBox.Name + "dB");
            iTag = objcSpinner.iTag;

            if (e.Key.Equals(Key.Return))
            {

                Double result;
                // Text that does not parse leaves result at 0, which gives spinner value 120 (0
                // dB).
                Double.TryParse(textBox.Text.Trim(), out result);
                textBox.IsReadOnly = true;


                // The dB value is turned back into a spinner step; the int cast cuts off the
                // fraction, so -10.7 becomes -10, giving (-10 + 60) * 2 = 100, shown as -10dB.
                objcSpinner.Value = ((int)result + 60) * 2;
                objcSpinner.valueTxt = string.Format("{0}dB", (objcSpinner.Value * 0.5 - 60));


                // As for a spinner click, iTag is the channel and PXE_Gain[iTag - 1] its gain. The
                // value sent is one above the spinner value.
                CVASData.mCVASData.miOPXECover.PXE_Gain[iTag - 1] = (byte)(objcSpinner.Value);
                CVASData.mCVASData.sendCMD_40DGain(iTag, appID, devID, objcSpinner.Value + 1);

                // Redraws the page from the model, so both spinners show the stored gains.
                updateDspPage(0);
            }
        }
    }
}
