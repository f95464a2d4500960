/*
 * Defines an attached string property that gives any element an image path, which defaults to
 * Images\icon-usb.png when unset; the static get and set methods let XAML read and write it.
 */
using System.Windows;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    public class TextBoxImage
    {
        public static readonly DependencyProperty TextBoxImageProperty = DependencyProperty.RegisterAttached("TextBoxImage", typeof(string), typeof(TextBoxImage), new PropertyMetadata("Images\\icon-usb.png"));

        public static void SetTextBoxImage(DependencyObject e, string value)
        {
            e.SetValue(TextBoxImageProperty, value);
        }
        public static string GetTextBoxImage(DependencyObject e)
        {
            return e.GetValue(TextBoxImageProperty).ToString();
        }
    }

}
