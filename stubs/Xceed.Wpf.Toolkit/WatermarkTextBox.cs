// Stand-in for Xceed's WatermarkTextBox (the toolkit is not served by any registry): a TextBox that
// shows its Watermark text, greyed, while it is empty and has no keyboard focus. Only what the
// setup wizard (010) uses: the Watermark property and the TextBox it is.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// A TextBox with a Watermark shown while it is empty and unfocused.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        /// <summary>
        /// The text (or any content) shown while the box is empty.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(WatermarkTextBox),
            new PropertyMetadata(null, (d, e) => ((WatermarkTextBox)d).UpdateWatermark()));

        private Brush originalBackground;

        /// <summary>
        /// Gets or sets the watermark.
        /// </summary>
        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <inheritdoc />
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            UpdateWatermark();
        }

        /// <inheritdoc />
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            UpdateWatermark();
        }

        /// <inheritdoc />
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            UpdateWatermark();
        }

        private void UpdateWatermark()
        {
            Background = WatermarkBrush.Apply(this, Background, ref originalBackground,
                string.IsNullOrEmpty(Text) && !IsKeyboardFocusWithin, Watermark);
        }
    }
}
