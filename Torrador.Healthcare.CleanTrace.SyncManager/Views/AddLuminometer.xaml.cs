/*
 * Code-behind for the luminometer form; it validates the typed name on every key release and turns
 * the view model's save button on or off. Saving is enabled only when the trimmed name is
 * non-empty, at most 50 characters long and free of <, >, % and ~, and the device session has at
 * least one mapped location.
 */
using GalaSoft.MvvmLight.Messaging;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Views
{
    /// <summary>
    /// Interaction logic for AddLuminometer.xaml
    /// </summary>
    public partial class AddLuminometer : UserControl
    {
        /// <summary>
        /// Represent the collection to bind opertaion sites
        /// </summary>
        private ObservableCollection<Node> _nodeList;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddLuminometer"/> class.
        /// </summary>
        public AddLuminometer()
        {
            this.InitializeComponent();
            _nodeList = new ObservableCollection<Node>();
        }

        /// <summary>
        /// Text box keyup event for Luminometer name
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The keyup item</param>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // The text is trimmed before every check, so "  Lab 1  " is validated as the
            // 5-character "Lab 1", and the length limit ignores outer spaces.
            var trimmedData = !string.IsNullOrEmpty(txtLuminometerName.Text) ? this.txtLuminometerName.Text.Trim() : this.txtLuminometerName.Text;

            // With no text or no mapped locations, the save button is always disabled. A non-empty
            // name still gets its error label set, so character or length problems show even then.
            if (string.IsNullOrEmpty(trimmedData) || DeviceSession.GetInstance().MappedLocations == null
                || DeviceSession.GetInstance().MappedLocations.Count == 0)
            {
                if (!string.IsNullOrEmpty(trimmedData))
                {
                    if (trimmedData.Contains("<") || trimmedData.Contains(">") || trimmedData.Contains("%") || trimmedData.Contains("~"))
                    {
                        this.errorLuminometerName.Content = "Invalid characters";
                        ViewModelLocator vmInvalid = new ViewModelLocator();
                        vmInvalid.AddLuminometerViewModel.ShowSaveButton = false;
                    }
                    else
                    {
                        if (trimmedData.Length > 50)
                        {
                            this.errorLuminometerName.Content = "Maximum limit 50!";
                            ViewModelLocator vmLimit = new ViewModelLocator();
                            vmLimit.AddLuminometerViewModel.ShowSaveButton = false;
                        }
                        else
                        {
                            this.errorLuminometerName.Content = string.Empty;
                        }
                    }
                }

                ViewModelLocator vml = new ViewModelLocator();
                vml.AddLuminometerViewModel.ShowSaveButton = false;
                return;
            }

            // From here on, mapped locations exist and the name is non-empty; each failed check
            // sets the error text and disables saving.
            if (trimmedData.Contains("<") || trimmedData.Contains(">") || trimmedData.Contains("%") || trimmedData.Contains("~"))
            {
                this.errorLuminometerName.Content = "Invalid characters";
                ViewModelLocator vm = new ViewModelLocator();
                vm.AddLuminometerViewModel.ShowSaveButton = false;
                return;
            }

            // The limit is inclusive: a 50-character trimmed name passes and enables save, while
            // 51 characters shows "Maximum limit 50!".
            if (trimmedData.Length > 50)
            {
                errorLuminometerName.Content = "Maximum limit 50!";
                ViewModelLocator vm = new ViewModelLocator();
                vm.AddLuminometerViewModel.ShowSaveButton = false;
                return;
            }
            else
            {
                errorLuminometerName.Content = string.Empty;
                ViewModelLocator vm = new ViewModelLocator();
                vm.AddLuminometerViewModel.ShowSaveButton = true;
            }
        }
    }
}
