// Stand-in for Xceed's WatermarkPasswordBox (the toolkit is not served by any registry): a
// PasswordBox (sealed in WPF, so held inside) with a Watermark shown while it is empty and
// unfocused. Only what the setup wizard (010) uses: Watermark, Password, Clear and PasswordChanged.
namespace Xceed.Wpf.Toolkit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// A password box with a Watermark shown while it is empty and unfocused.
    /// </summary>
    public class WatermarkPasswordBox : ContentControl
    {
        /// <summary>
        /// The text (or any content) shown while the box is empty.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(WatermarkPasswordBox),
            new PropertyMetadata(null, (d, e) => ((WatermarkPasswordBox)d).UpdateWatermark()));

        /// <summary>
        /// Raised (bubbling from the inner PasswordBox) each time the password changes.
        /// </summary>
        public static readonly RoutedEvent PasswordChangedEvent =
            PasswordBox.PasswordChangedEvent.AddOwner(typeof(WatermarkPasswordBox));

        private readonly PasswordBox passwordBox = new PasswordBox();

        private Brush originalBackground;

        /// <summary>
        /// Creates the box around its PasswordBox, which takes this control's border and colours.
        /// </summary>
        public WatermarkPasswordBox()
        {
            foreach (var property in new[] { BorderBrushProperty, ForegroundProperty, BorderThicknessProperty })
            {
                passwordBox.SetBinding(property, new Binding(property.Name) { Source = this });
            }
            passwordBox.PasswordChanged += (s, e) => UpdateWatermark();
            passwordBox.GotKeyboardFocus += (s, e) => UpdateWatermark();
            passwordBox.LostKeyboardFocus += (s, e) => UpdateWatermark();
            Content = passwordBox;
            Focusable = false;
        }

        /// <summary>
        /// Raised each time the password changes.
        /// </summary>
        public event RoutedEventHandler PasswordChanged
        {
            add { AddHandler(PasswordChangedEvent, value); }
            remove { RemoveHandler(PasswordChangedEvent, value); }
        }

        /// <summary>
        /// Gets or sets the watermark.
        /// </summary>
        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get { return passwordBox.Password; }
            set { passwordBox.Password = value; }
        }

        /// <summary>
        /// Clears the password.
        /// </summary>
        public void Clear()
        {
            passwordBox.Clear();
        }

        private void UpdateWatermark()
        {
            passwordBox.Background = WatermarkBrush.Apply(passwordBox, passwordBox.Background, ref originalBackground,
                passwordBox.Password.Length == 0 && !passwordBox.IsKeyboardFocusWithin, Watermark);
        }
    }
}
