/*
 * Lets XAML bind an HTML string to a WebBrowser through the attached property Html. Each change of
 * the value runs OnHtmlChanged, which renders the string with NavigateToString; a null value shows
 * a single non-breaking space instead.
 */
using System.Windows;
using System.Windows.Controls;

namespace CleanTraceInstallerUI.StylableWindow
{
    public class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.RegisterAttached(
            "Html",
            typeof(string),
            typeof(BrowserBehavior),
            new FrameworkPropertyMetadata(OnHtmlChanged));

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(WebBrowser d)
        {
            return (string)d.GetValue(HtmlProperty);
        }

        public static void SetHtml(WebBrowser d, string value)
        {
            d.SetValue(HtmlProperty, value);
        }

        /// <summary>
        /// Targets other than a WebBrowser are ignored, and the callback runs only when the value
        /// changes, so setting the same string again does not reload the page.
        /// </summary>
        static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser browser = dependencyObject as WebBrowser;
            if (browser != null)
                browser.NavigateToString(e.NewValue as string ?? "&nbsp;");
        }
    }
}
