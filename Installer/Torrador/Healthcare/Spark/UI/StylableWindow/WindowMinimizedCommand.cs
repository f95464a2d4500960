/*
 * Command that minimizes the window passed as its parameter and ignores any parameter that is not
 * a Window; CanExecute always returns true and CanExecuteChanged is never raised.
 */
using System.Windows;
using System.Windows.Input;

namespace Torrador.Healthcare.Spark.UI.StylableWindow
{
    public class WindowMinimizedCommand : ICommand
    {
        #region ICommand Members

        public bool CanExecute(object parameter) { return true; }
        public event System.EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var eventSourceWindow = parameter as Window;
            if(eventSourceWindow != null)
            {
                eventSourceWindow.WindowState = WindowState.Minimized;
            }
        }

        #endregion
    }
}
