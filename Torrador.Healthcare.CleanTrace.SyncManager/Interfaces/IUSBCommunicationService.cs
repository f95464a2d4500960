/*
 * Defines a USB communication service that can be started and stopped, raises property-change
 * notifications, and exposes a settable command for cancelling the state machine.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    using System.ComponentModel;
    using System.Windows.Input;
    public interface IUSBCommunicationService : INotifyPropertyChanged
    {
        bool WasStarted { get; }

        ICommand CancelStateMachine { get; set; }

        void Start();

        void Stop();
    }
}
