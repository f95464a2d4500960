// Part of the Xceed toolkit stand-in: paints a watermark as a control's background.
namespace Xceed.Wpf.Toolkit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Swaps a control's background for a greyed watermark and back.
    /// </summary>
    internal static class WatermarkBrush
    {
        /// <summary>
        /// Returns the background to use: the watermark while <paramref name="show"/> holds, else the
        /// control's own background (kept in <paramref name="original"/> while the watermark shows).
        /// </summary>
        internal static Brush Apply(Control control, Brush current, ref Brush original, bool show, object watermark)
        {
            bool showing = current is VisualBrush && original != null;
            if (show && watermark != null)
            {
                if (!showing)
                {
                    original = current ?? Brushes.White;
                }
                var text = new TextBlock
                {
                    Text = watermark.ToString(),
                    Foreground = Brushes.Gray,
                    Margin = new Thickness(3, 0, 0, 0)
                };
                return new VisualBrush(text) { AlignmentX = AlignmentX.Left, Stretch = Stretch.None };
            }
            if (showing)
            {
                Brush restored = original;
                original = null;
                return restored;
            }
            return current;
        }
    }
}
