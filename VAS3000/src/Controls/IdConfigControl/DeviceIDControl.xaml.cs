/*
 * A WPF user control that shows a device ID and an IP string in two named text elements, devId and
 * devIp, declared in its markup. Each value is a registered dependency property, and setting it
 * through the wrapper or a binding fires a static change callback that copies the new string into
 * its text element and asks for a redraw.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VAS3000.Controls.IdConfigControl
{
    /// <summary>
    /// DeviceIDControl.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceIDControl : UserControl
    {
        /// <summary>
        /// These are metadata defaults; change callbacks do not run for defaults, so the text
        /// elements show them only if the markup does.
        /// </summary>
        private static String DefaultID = "00";
        private static String DefaultIP = "0.0.0.0";
        public String deviceId { get { return (string)GetValue(DevID); } set { SetValue(DevID, value); } }
        public String deviceIp { get { return (string)GetValue(IpAndMac); } set { SetValue(IpAndMac, value); } }

        /// <summary>
        /// Bindings use the registered name DevID, not deviceId, and WPF may skip the wrapper, so
        /// any logic belongs in the callback.
        /// </summary>
        public static readonly DependencyProperty DevID = DependencyProperty.Register("DevID", typeof(string), typeof(DeviceIDControl), new FrameworkPropertyMetadata(DefaultID, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnChangedIDChanged), null));
        public DeviceIDControl()
        {
            InitializeComponent();
        }

        private static void OnChangedIDChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DeviceIDControl deviceIdControl = obj as DeviceIDControl;
            if (deviceIdControl != null)
            {

                string newBind = (string)args.NewValue;

                string oldBind = (string)args.OldValue;
                deviceIdControl.devId.Text = newBind;
                deviceIdControl.InvalidateVisual();
            }
        }
        public static readonly DependencyProperty IpAndMac = DependencyProperty.Register("IpAndMac", typeof(string), typeof(DeviceIDControl), new FrameworkPropertyMetadata(DefaultIP, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnChangedIPChanged), null));

        /// <summary>
        /// This follows the same steps as the ID callback but writes the IpAndMac value to devIp.
        /// </summary>
        private static void OnChangedIPChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DeviceIDControl deviceIdControl = obj as DeviceIDControl;
            if (deviceIdControl != null)
            {

                string newBind = (string)args.NewValue;

                string oldBind = (string)args.OldValue;
                deviceIdControl.devIp.Text = newBind;
                deviceIdControl.InvalidateVisual();
            }
        }
    }
}
