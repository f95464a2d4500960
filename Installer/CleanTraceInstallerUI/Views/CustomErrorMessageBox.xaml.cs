/*
 * Error dialog that CommonHelper.ErrorMessageBox opens with ShowDialog. The message constructor
 * puts the text in errormsglbl, the OK button only closes the window, and a left mouse press on
 * the window starts a drag.
 */
using CleanTraceInstallerUI.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for CustomErrorMessageBox.xaml
    /// </summary>
    public partial class CustomErrorMessageBox : Window
    {
        public CustomErrorMessageBox()
        {
            InitializeComponent();
            // The button text comes from the resource strings in both constructors; only the
            // second also fills the message.
            btnOKAY.Content = Resource.Ok_Button;
        }

        public CustomErrorMessageBox(String message)
        {
            InitializeComponent();
            btnOKAY.Content = Resource.Ok_Button;
            errormsglbl.Text = message;
        }

        #region Events

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove needs the left button held down, which holds whenever this handler runs.
            this.DragMove();
        }

        private void btnOKAY_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion Events
    }
}
