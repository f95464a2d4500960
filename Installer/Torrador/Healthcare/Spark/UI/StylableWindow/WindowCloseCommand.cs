/*
 * Command for a window's close control that shows a CustomMessageBox modally, owned by the window
 * passed as the parameter, and logs any exception instead of letting it escape.
 */
using CleanTraceInstallerUI.Views;
using Torrador.Healthcare.Spark.Business;
using System;
using System.Windows;
using System.Windows.Input;

namespace Torrador.Healthcare.Spark.UI.StylableWindow
{
    public class WindowCloseCommand : ICommand
    {
        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            try
            {
                var eventSourceWindow = parameter as Window;
                var closeWindow = new CustomMessageBox();
                // A parameter that is not a Window still shows the dialog, only without an owner.
                if (eventSourceWindow!=null)
                { closeWindow.Owner = eventSourceWindow; }
                closeWindow.ShowDialog();
               
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }

            #endregion
        }
    }
}
