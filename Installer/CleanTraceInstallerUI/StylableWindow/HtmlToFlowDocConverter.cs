/*
 * Declares an empty public class with no members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CleanTraceInstallerUI.StylableWindow
{
    public class HtmlToFlowDocConverter
    {
    }
}
