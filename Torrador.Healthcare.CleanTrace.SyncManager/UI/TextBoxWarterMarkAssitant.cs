/*
 * Attached properties let a TextBox carry a Watermark string and a ShowWatermark flag for bindings
 * to read. Setting Watermark hooks the box's TextChanged, Loaded and Unloaded events, and each
 * text change recomputes ShowWatermark as whether Text is empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torrador.Healthcare.CleanTrace.SyncManager.UI
{
    public static class TextBoxWarterMarkAssitant
    {
        #region Watermark Dependency Property
        /// <summary>
        /// The default is null, and WatermarkChanged runs each time the value changes on an
        /// element, including the first time it is set.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.RegisterAttached("Watermark", typeof(string), typeof(TextBoxWarterMarkAssitant),
            new UIPropertyMetadata((string)null, WatermarkChanged));

        public static string GetWatermark(DependencyObject obj)
        {
            return (string)obj.GetValue(WatermarkProperty);
        }
        public static void SetWatermark(DependencyObject obj, string value)
        {
            obj.SetValue(WatermarkProperty, value);
        }
        private static void WatermarkChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Attach Watermark only to a TextBox; on any other element textBox is null.
            TextBox textBox = obj as TextBox;
            CheckShowWatermark(textBox);
            // Removing before adding keeps one handler per event even when Watermark changes
            // several times on the same box; removing a handler that was never added does nothing.
            textBox.TextChanged -= new TextChangedEventHandler(TextBox_TextChanged);
            textBox.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
            textBox.Unloaded -= new RoutedEventHandler(TextBox_Unloaded);
            textBox.Unloaded += new RoutedEventHandler(TextBox_Unloaded);
            textBox.Loaded -= new RoutedEventHandler(TextBox_Loaded);
            textBox.Loaded += new RoutedEventHandler(TextBox_Loaded);
        }
        #endregion

        #region ShowWatermark Dependency Property
        /// <summary>
        /// It starts false and is recomputed by CheckShowWatermark at each check.
        /// </summary>
        public static readonly DependencyProperty ShowWatermarkProperty =
            DependencyProperty.RegisterAttached("ShowWatermark", typeof(bool),
            typeof(TextBoxWarterMarkAssitant), new UIPropertyMetadata(false));

        public static bool GetShowWatermark(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowWatermarkProperty);
        }
        public static void SetShowWatermark(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowWatermarkProperty, value);
        }
        #endregion
        private static void CheckShowWatermark(TextBox textBox)
        {
            // Text "" gives true and "a" gives false; the stored Text is compared as it is, so
            // whitespace counts as text.
            textBox.SetValue(ShowWatermarkProperty, textBox.Text==string.Empty);
        }
        private static void TextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            CheckShowWatermark(sender as TextBox);
        }

        /// <summary>
        /// Loaded stays hooked, so TextBox_Loaded can hook TextChanged again if the box is shown
        /// again.
        /// </summary>
        private static void TextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).TextChanged -= new TextChangedEventHandler(TextBox_TextChanged);
        }   

        /// <summary>
        /// This restores the TextChanged hook that unloading removed and refreshes the flag, since
        /// the text may have changed while the box was unloaded.
        /// </summary>
        private static void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            textBox.TextChanged -= new TextChangedEventHandler(TextBox_TextChanged);
            textBox.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
            CheckShowWatermark(textBox);
        }

    }
}
