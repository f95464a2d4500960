/*
 * Information dialog with two modes, whose choice is read from the public result field after
 * ShowDialog returns. With isSyncManager true it shows the standard message with Close and Open
 * Sync buttons, which set result to Cancel and OK. With false it swaps in the contact-IT message,
 * hides both of those buttons and shows btnCloseContactIT.
 */
using CleanTraceInstallerUI.Resources;
using System.Windows;
using System.Windows.Controls;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for CustomInformationBox.xaml
    /// </summary>
    public partial class CustomInformationBox : Window
    {
        /// <summary>
        /// Stays MessageBoxResult.None unless one of the two click handlers below runs before the
        /// window closes.
        /// </summary>
        public MessageBoxResult result;
        private bool isSyncManagerFlag;

        /// <summary>
        /// Leaves the flag false, so the contact-IT text is loaded while all three buttons keep the
        /// visibility set in the XAML.
        /// </summary>
        public CustomInformationBox()
        {
            InitializeComponent();
            LoadResource();
        }

        public CustomInformationBox(bool isSyncManager)
        {
            InitializeComponent();
            // Must be set before LoadResource, which chooses the message text from this flag.
            isSyncManagerFlag = isSyncManager;
            LoadResource();
            if (!isSyncManagerFlag)
            {
                // Hidden rather than Collapsed, so the hidden buttons keep their layout space.
                btnOpenSync.Visibility = System.Windows.Visibility.Hidden;
                btnClose.Visibility = System.Windows.Visibility.Hidden;
                btnCloseContactIT.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void LoadResource()
        {
            lblInfoTitle.Text = Resource.CustomInfoMsgBox_lblInfoTitle;
            lblInfomsg.Text = Resource.CustomInfoMsgBox_lblInfomsg;
            if (!isSyncManagerFlag)
            {
                lblInfomsg.Text = Resource.CustomInfoMsgBox_lblInfomsgContactIT;
            }
            btnClose.Content = Resource.CustomInfoMsgBox_btnClose;
            btnCloseContactIT.Content = Resource.CustomInfoMsgBox_btnClose;
            btnOpenSync.Content = Resource.CustomInfoMsgBox_btnOpenSync;
        }

        #region Events

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            result = MessageBoxResult.Cancel;
            this.Close();
        }

        private void btnOpenSync_Click(object sender, RoutedEventArgs e)
        {
            result = MessageBoxResult.OK;
            this.Close();
        }

        #endregion
    }
}
