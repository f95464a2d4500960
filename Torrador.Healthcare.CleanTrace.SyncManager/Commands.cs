/*
 * Shared routed command; it acts only through the command bindings that handle it.
 */
using System.Windows.Input;

namespace Torrador.Healthcare.CleanTrace.SyncManager
{
    public static class Commands
    {
        public static readonly RoutedCommand ChangeLanguage = new RoutedCommand();
    }
}
