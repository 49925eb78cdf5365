using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UIControlLib
{
    /// <summary>
    /// A button drawn as a picture (the device image in the device list).
    /// </summary>
    public class NavigationButton : Button
    {
        public static readonly DependencyProperty ImgBrushProperty = DependencyProperty.Register("ImgBrush", typeof(ImageBrush), typeof(NavigationButton), new PropertyMetadata(null));

        static NavigationButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationButton), new FrameworkPropertyMetadata(typeof(NavigationButton)));
        }

        public ImageBrush ImgBrush
        {
            get { return (ImageBrush)GetValue(ImgBrushProperty); }
            set { SetValue(ImgBrushProperty, value); }
        }
    }
}
