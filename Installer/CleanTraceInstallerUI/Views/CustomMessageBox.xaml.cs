/*
 * Abort-confirmation dialog with two outcomes. btnYesCancel shuts the whole application down
 * through CommonHelper.CloseApplication, while btnNoContinue closes only this dialog so the
 * installer carries on. The labels come from the resource strings, and a left mouse press drags
 * the window.
 */
using CleanTraceInstallerUI.Resources;
using System.Windows;
using System.Windows.Input;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        bool hover;
        public CustomMessageBox()
        {
            InitializeComponent();
            this.LoadResources();
        }

        private void LoadResources()
        {
            this.lblAbort.Content = Resource.CustomMessageBox_lblAbort;
            this.btnNoContinue.Content = Resource.CustomMessageBox_btnNoContinue;
            this.btnYesCancel.Content = Resource.CustomMessageBox_btnYesCancel;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void btnYesCancel_Click(object sender, RoutedEventArgs e)
        {
            // Ends the application rather than setting a result, so the code that opened the
            // dialog never sees a return value for this choice.
            CommonHelper.CloseApplication();
        }

        private void btnNoContinue_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
