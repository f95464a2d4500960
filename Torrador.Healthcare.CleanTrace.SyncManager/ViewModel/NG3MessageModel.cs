/*
 * Toggles an NG3 information message each time DisplayNG3Message runs. The toggle state lives in
 * the static isClickOnIIcon, so it is shared by every instance, while ShowNg3Message belongs to
 * each instance.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using System.Windows.Input;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    public class NG3MessageModel : ViewModelBase
    
    {
        private RelayCommand _displayNG3Message;
        /// <summary>
        /// Because this is static, a new instance starts from whatever state an earlier one left.
        /// If it is still true, the first click sets ShowNg3Message to false, so the message stays
        /// hidden.
        /// </summary>
        public static bool isClickOnIIcon;
        public ICommand DisplayNG3Message
       {
          get
         {
                // Built on first read and reused after that; CanExecute always returns true.
                if (_displayNG3Message == null)
               {
                    _displayNG3Message = new RelayCommand(() => { DisplayNG3MessageCommand(); }, () => { return AlwaysValid(); });
             }
                
                 return _displayNG3Message;
             }
         }
        public NG3MessageModel(IDeviceCommunicationService DeviceCommunicationService)
        {
            ShowNg3Message = false;
        }
        private bool _showNg3Message;
        public bool ShowNg3Message
        {
            get { return _showNg3Message; }
            set { _showNg3Message = value; RaisePropertyChanged(() => ShowNg3Message); }
        }
        public bool AlwaysValid()
        {
            return true;
        }
        public void DisplayNG3MessageCommand()
        {
            
            if (!isClickOnIIcon)
            {
                ShowNg3Message = true;
                isClickOnIIcon = true;
            }
            else
            {
                ShowNg3Message = false;
                isClickOnIIcon = false;
            }
        }
    }    
}
