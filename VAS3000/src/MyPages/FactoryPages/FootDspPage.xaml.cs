/*
 * Code-behind for a WPF page with seven channel buttons, faders and gain boxes, which finds its
 * controls by name with an index suffix (ichbtn_N, islider_N). Clicking a channel button
 * highlights only that button and then asks the owning DSPWinPage to show the matching page. The
 * name and gain text boxes switch between a locked display state and an edit state: a double-click
 * opens editing, and Enter or losing focus locks the box again. Typed gain is limited to
 * MinInput..MaxInput and rounded to a whole or half dB before it is written back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Lib.Controls;
using DanteLib.UiUtils.Dante.Controls;
using CommLibrary;
using System.Threading;
using System.Diagnostics;

namespace VAS3000.MyPages.FactoryPages
{
    /// <summary>
    /// FootDspPage.xaml 的交互逻辑
    /// </summary>
    public partial class FootDspPage : Page
    {
        /// <summary>
        /// Must be assigned by the owner before any channel button is clicked, because
        /// ichbtn_0_Click calls switchPage on it.
        /// </summary>
        public DSPWinPage _parentWin;
        /// <summary>
        /// Number of channel buttons swept when selection is cleared, so ichbtn_0 to ichbtn_6 must
        /// all exist.
        /// </summary>
        public const int max_chanl = 7;
        public int currentChIndex = 0;
        /// <summary>
        /// MinInput and MaxInput are the dB limits that checkAvalibleInput applies to typed gain.
        /// </summary>
        public const double MinInput = -80;
        public const double MaxInput = 15;

        public FootDspPage()
        {
            InitializeComponent();
            // Sliders are wired here and buttons below; both need InitializeComponent to have
            // created the named controls first.
            initialFaderSlider();
            initialButtonRightClick();
        }


        #region 初始化

        /// <summary>
        /// 初始化滑动块的事件绑定
        /// </summary>
        private void initialFaderSlider()
        {
            string wname = null;
            Cs_Slider tmpSlider = null;
            for (int i = 0; i < 7; i++)
            {
                wname = string.Format("islider_{0}", i);
                tmpSlider = (Cs_Slider)this.FindName(wname);

                if (tmpSlider != null)
                {
                    // Scale labels for the fader, matching the MinInput..MaxInput range.
                    tmpSlider.MarkStr = " dB, 15,   0,-10,-20,-30,-40,-50,-60,-70,-80";
                    tmpSlider.OnKaCs_SliderValueChanged += chanelSliderValueChanged;
                }
            }
        }

        /* 为前4个通道选择按键绑定双击事件 */
        private void initialButtonRightClick()
        {
            string wname = "";
            CSwitcher tmpCSwitcher = null;
            System.Windows.Controls.TextBox tmpTextBox = null;
            for (int i = 0; i < 4; i++)
            {
                wname = string.Format("ichbtn_{0}", i);
                tmpCSwitcher = (CSwitcher)this.FindName(wname);
                // The result of FindName is used without a null check, so ichbtn_0 to ichbtn_3
                // must exist in the XAML.
                tmpCSwitcher.MouseDoubleClick += ichbtn_0_MouseDoubleClick;
                if (tmpTextBox != null)
                {
                }
            }
        }
        #endregion
        /* 左右输入页面的 CSwitcher 和 Slider */
        private void chanelSliderValueChanged(object sender, int value)
        {
        }
        /* 每个CSwitcher 控件绑定 */
        /* 依据 CSwitcher 的 tag 来切换选择信道 */
        private void ichbtn_0_Click(object sender, RoutedEventArgs e)
        {
            CSwitcher swich = sender as CSwitcher;
            // The button's iTag is taken as the channel index and must match its ichbtn_N suffix.
            int chIndex = swich.iTag;
            Debug.WriteLine("Tag = " + swich.iTag);

            /* 1 .切换至此信道 */
            setChSelected(chIndex);

            /* 2. 控制整个响度表窗口的切换 */
            _parentWin. switchPage(chIndex);
        }
        private void gotoInputPage()
        {
        }
        private void gotoOutputPage()
        {
        }



        #region 切换信道/慎用/效率低下/当12信道时就不行

        /// <summary>
        /// 切换至另一信道
        /// </summary>
        /// <param name="chindex">目标信道index</param>
        /// <param name="updateDsp">要求界面更新另一通信吗?</param>
        public void turnChanel(int chindex, bool updateDsp)
        {
            System.Diagnostics.Debug.WriteLine("切换至 {0} 信道", chindex);

            currentChIndex = chindex;   //切换至 chindex 通道
        }

        /// <summary>
        /// 更新所有通道窗口的通道名称
        /// </summary>
        public void updateChName()
        {
            for (int i = 0; i < max_chanl; i++)
            {
                updateSingleChName(i);
            }
        }

        /// <summary>
        /// 设置此通道按钮选择状态
        /// </summary>
        /// <param name="chindex">通道号</param>
        public void setChSelected(int chindex)
        {
            // The highlight is queued on the dispatcher, so it happens after this call returns,
            // not before switchPage runs.
            lightChanelBtnWithChindex(chindex);
        }
        /// <summary>
        /// 更新通道名称
        /// </summary>
        /// <param name="chindex"></param>
        public void updateSingleChName(int chindex)
        {
        }

        private void lightChanelBtnWithChindex(int chindex)
        {

            // BeginInvoke runs the block on the UI thread, so this method may be called from
            // another thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
            {
                string wname = "";
                CSwitcher tmpCS = null;
                // Every button is cleared first so that exactly one stays selected after the
                // target is set.
                for (int i = 0; i < max_chanl; i++)
                {
                    wname = string.Format("ichbtn_{0}", i);
                    tmpCS = (CSwitcher)this.FindName(wname);
                    tmpCS.IsSelected = false;
                }
                wname = string.Format("ichbtn_{0}", chindex);
                tmpCS = (CSwitcher)this.FindName(wname);
                if (!tmpCS.IsSelected) tmpCS.IsSelected = true;
            }));
        }
        #endregion

        #region 声音文本框

        /* 通道按键双击 */
        private void ichbtn_0_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CSwitcher swich = sender as CSwitcher;
            int chIndex = swich.iTag;
            System.Windows.Controls.TextBox ed = null;
        }

        /*则输入咪没有mute功能，故没有muteAll的功能*/
        private void imute_0_Click(object sender, RoutedEventArgs e)
        {
        }
        /* 输入声源名称框s失去焦点 */
        private void tb_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            tb.Visibility = System.Windows.Visibility.Hidden;
            // The Tag holds the channel number; Int16.Parse throws if it is missing or not
            // numeric.
            int iChIndex = Int16.Parse(tb.Tag.ToString());
            string sbtnname = "";
            CSwitcher swich = null;
            sbtnname = string.Format("ichbtn_{0}", iChIndex);
            swich = (CSwitcher)this.FindName(sbtnname);
            if (swich != null)
            {
               
                // Losing focus only swaps the box back to its button; the typed name is applied
                // only on Enter.
                swich.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /* 输入文本框 声源名称,回车后跳回button */
        private void tb_KeyDown(object sender, KeyEventArgs e)
        {
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            // The Tag is parsed and the button looked up on every key, not only on Return.
            int iChIndex = Int16.Parse((sender as System.Windows.Controls.TextBox).Tag.ToString());
            string sbtnname = "";
            CSwitcher swich = null;
            sbtnname = string.Format("ichbtn_{0}", iChIndex);
            swich = (CSwitcher)this.FindName(sbtnname);
            if (e.Key == Key.Return)
            {
                string iname = tb.Text.Trim();
                Debug.WriteLine(iname);
                tb.Visibility = System.Windows.Visibility.Hidden;
                if (swich != null)
                {
                    swich.Visibility = System.Windows.Visibility.Visible;
                    // The trimmed text becomes the button's displayed name, and the button takes
                    // the box's place again.
                    LimitedStrProperty.SetStringContent(swich, iname);
                }
            }
        }

        private void tb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            // Double-clicking empties the box so a new name is typed from scratch.
            tb.Clear();
            tb.Focus();
        }

        /* 增益输入框失去焦点 */
        private void ichEd_0_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox ed = sender as System.Windows.Controls.TextBox;
            string name = ed.Name.Trim();
            // The part of the name after its first six characters must be an integer, or int.Parse
            // throws.
            int iChIndex = int.Parse(name.Substring(6));
            // Gray and read-only restore the locked look that edChanelDoubleClick removed.
            ed.Background = System.Windows.Media.Brushes.Gray;
            ed.IsReadOnly = true;
        }
        /*单击输入滑动事件*/
        private void chanelSliderMouseDown(object sender, EventArgs e)
        {
            Cs_Slider slider = sender as Cs_Slider;
            int iChIndex = slider.ITag;
            System.Diagnostics.Debug.WriteLine(string.Format("chanel mouse down chindex is :  {0}", iChIndex));
            // Only currentChIndex changes here; the button highlight is not updated.
            turnChanel(iChIndex, true);
        }
        /*增益输入框回车确认*/
        private void ichEd_0_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                System.Windows.Controls.TextBox ed = sender as System.Windows.Controls.TextBox;

                ed.Background = System.Windows.Media.Brushes.Gray;
                string name = ed.Name.Trim();
                int iChIndex = int.Parse(name.Substring(6));
                double typed = 0;
                string sValue = ed.Text.Trim();

                // If the text is not a number it stays as typed, but the box is still locked
                // below.
                if (double.TryParse(sValue, out typed))
                {
                    double checkvalue = checkAvalibleInput(typed, MinInput, MaxInput);
                    double imsg = (int)((checkvalue + 80) / (0.5));

                    // The clamped and rounded value replaces the typed text, for example 20
                    // becomes 15 and 3.7 becomes 4.
                    ed.Text = checkvalue.ToString();
                }
                ed.IsReadOnly = true;
            }
        }
        /*检测输入是否再可用范围*/
        public static double checkAvalibleInput(double tmp, double MinInput, double MaxInput)
        {
            double retValue = 0;
            if (tmp < MinInput)
                retValue = MinInput;
            else if (tmp > MaxInput)
                retValue = MaxInput;
            else retValue = tmp;
            // After clamping, the value is snapped to a whole or half dB, so -100 gives -80 and
            // 12.7 gives 13.
            return input2Value(retValue);
        }
        /*音频信号计算 输入与输出转换*/
        public static double input2Value(double mv)
        {
            int carry = 0;   //进位判断
            bool isNegative = mv < 0;
            // Rounding to one decimal happens before the tenths are taken, so 12.46 first becomes
            // 12.5 and is kept as 12.5 rather than dropping to 12.0.
            double magnitude = Math.Abs(Math.Round(mv, 1));
            int tenths = 0;
            double result = 0;

            // tenths is the first decimal digit of the magnitude. Tenths 0-4 round down to .0, 6-9
            // carry up to the next whole dB, and exactly 5 keeps .5. For example, 12.3 gives 12.0,
            // 12.5 gives 12.5, and 12.7 gives 13.0.
            tenths = (int)(magnitude * 10 - (int)magnitude * 10);
            if (tenths >= 0 && tenths < 5)
            {
                carry = 0;
                tenths = 0;
            }
            else if (tenths > 5 && tenths <= 9)
            {
                carry = 1;
                tenths = 0;
            }
            else
            {
                carry = 0;
                tenths = 5;
            }
            // For 12.7: 12 * 10 + 1 * 10 + 0 = 130, divided by 10 gives 13.0.
            result = ((int)magnitude * 10 + (carry) * 10 + tenths) / 10.0;
            // The magnitude is rounded and then the sign is restored, so rounding is symmetric
            // about zero: -0.6 gives 1.0, then -1.0.
            if (isNegative) result *= -1;

            return result;
        }

        /* 增益输入框双击响应 */
        public void edChanelDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.TextBox ed = sender as System.Windows.Controls.TextBox;
            // The value is selected, not cleared, so typing replaces it and leaving keeps it.
            ed.SelectAll();
            // Unlocking here pairs with ichEd_0_KeyDown and ichEd_0_LostFocus, which lock the box
            // again.
            ed.IsReadOnly = false;
            ed.Background = System.Windows.Media.Brushes.White;
            ed.Focus();
        }

        /*输入通道滑动块数值变化事件*/
        private void Cs_Slider_OnKaCs_SliderValueChanged(object sender, int value)
        {
            Cs_Slider slider = sender as Cs_Slider;
            // The slider's own ValueNum is set from the value it reports, keeping its displayed
            // number in step.
            slider.ValueNum = value;
        }
        #endregion
    }
}
