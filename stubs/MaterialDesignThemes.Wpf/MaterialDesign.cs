// Stand-in for MaterialDesignThemes.Wpf (not served here): PackIcon with the two icons
// VAS3000 uses, Card, and (Themes/MaterialDesign.xaml) the circular progress bar style.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Only Check and CheckCircle exist in this stub, while the library's PackIconKind lists
    /// thousands of icons, so any other kind named in XAML fails here.
    /// </summary>
    public enum PackIconKind
    {
        Check,
        CheckCircle
    }

    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(PackIconKind), typeof(PackIcon),
                new PropertyMetadata(PackIconKind.Check, (d, e) => ((PackIcon)d).draw()));

        private readonly Path path = new Path { Stretch = Stretch.Uniform };

        public PackIcon()
        {
            Width = 16;
            Height = 16;
            path.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding("Foreground") { Source = this });
            AddVisualChild(path);
            draw();
        }

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        private void draw()
        {
            // A tick; the circle version puts it in a disc.
            string tick = "M9,16.2L4.8,12L3.4,13.4L9,19L21,7L19.6,5.6Z";
            string circle = "M12,2A10,10 0 0,1 22,12A10,10 0 0,1 12,22A10,10 0 0,1 2,12A10,10 0 0,1 12,2M10,17L18,9L16.6,7.6L10,14.2L7.4,11.6L6,13Z";
            path.Data = Geometry.Parse(Kind == PackIconKind.CheckCircle ? circle : tick);
        }

        protected override int VisualChildrenCount { get { return 1; } }

        protected override Visual GetVisualChild(int index) { return path; }

        protected override Size MeasureOverride(Size constraint)
        {
            path.Measure(constraint);
            return new Size(double.IsNaN(Width) ? 16 : Width, double.IsNaN(Height) ? 16 : Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            path.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }

    public class Card : ContentControl
    {
        static Card()
        {
            BackgroundProperty.OverrideMetadata(typeof(Card), new FrameworkPropertyMetadata(Brushes.White));
        }

        public Card()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            border.SetValue(Border.BorderBrushProperty, Brushes.LightGray);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            border.SetValue(Border.CornerRadiusProperty, new CornerRadius(2));
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            Template = new ControlTemplate(typeof(Card)) { VisualTree = border };
        }
    }
}
