// Stand-in for the HandyControl WPF library, written from its callers (ChatUI.xaml and
// ChatUI.xaml.cs in 001_AlreFenUI): only what they use, so the chat panel compiles.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]
[assembly: XmlnsPrefix("https://handyorg.github.io/handycontrol", "hc")]

namespace HandyControl.Controls
{
    /// <summary>
    /// The text box of the chat input (hc:TextBox); the plain WPF text box.
    /// </summary>
    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    /// <summary>
    /// The line shown while an answer is loading (hc:LoadingLine); a plain control.
    /// </summary>
    public class LoadingLine : Control
    {
    }

    /// <summary>
    /// The attached property hc:IconElement.Geometry: the icon geometry of a button.
    /// </summary>
    public static class IconElement
    {
        public static readonly DependencyProperty GeometryProperty = DependencyProperty.RegisterAttached(
            "Geometry", typeof(Geometry), typeof(IconElement), new PropertyMetadata(null));

        public static void SetGeometry(DependencyObject element, Geometry value)
        {
            element.SetValue(GeometryProperty, value);
        }

        public static Geometry GetGeometry(DependencyObject element)
        {
            return (Geometry)element.GetValue(GeometryProperty);
        }
    }
}
