/*
 * Yes/No dialog for CommonHelper.QuestionMessageBox. Each click handler stores Yes or No in the
 * public result field and closes the window, so the caller reads the answer once ShowDialog
 * returns.
 */
using CleanTraceInstallerUI.Resources;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for CustomQuestionBox.xaml
    /// </summary>
    public partial class CustomQuestionBox : Window
    {
        /// <summary>
        /// Stays MessageBoxResult.None if the window is closed without either button.
        /// </summary>
        public MessageBoxResult result;

        public CustomQuestionBox()
        {
            InitializeComponent();
            btnNo.Content = Resource.No_Button;
            btnYes.Content = Resource.Yes_Button;
        }

        public CustomQuestionBox(String message)
        {
            InitializeComponent();
            btnNo.Content = Resource.No_Button;
            btnYes.Content = Resource.Yes_Button;
            // Only this constructor sets the question text; the parameterless one shows just the
            // localised buttons.
            lblquestionmsg.Content = message;
        }

        #region Event Handlers

        private void btnYesCancel_Click(object sender, RoutedEventArgs e)
        {
            result = MessageBoxResult.Yes;
            this.Close();
        }

        private void btnNoContinue_Click(object sender, RoutedEventArgs e)
        {
            result = MessageBoxResult.No;
            this.Close();
        }
        #endregion
    }
}
