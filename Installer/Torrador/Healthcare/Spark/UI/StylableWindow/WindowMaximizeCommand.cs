/*
 * Command that toggles the window given as its parameter between maximized and normal state; any
 * other parameter does nothing, and CanExecute always returns true.
 */
using System.Windows;
using System.Windows.Input;

namespace Torrador.Healthcare.Spark.UI.StylableWindow
{
    public class WindowMaximizeCommand : ICommand
    {
        #region ICommand Members

        public bool CanExecute(object parameter) { return true; }
        public event System.EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var eventSourceWindow = parameter as Window;
            if(eventSourceWindow != null)
            {
                // A minimized window is not Maximized, so this command maximizes it rather than
                // restoring its previous size.
                if (eventSourceWindow.WindowState == WindowState.Maximized)
                {
                    eventSourceWindow.WindowState = WindowState.Normal;
                }
                else
                {
                    eventSourceWindow.WindowState = WindowState.Maximized;
                }
            }
        }

        #endregion
    }
}
