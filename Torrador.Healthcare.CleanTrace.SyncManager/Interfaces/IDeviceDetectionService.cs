/*
 * Starts device detection and reports changes through property-change notifications.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    public interface IDeviceDetectionService : INotifyPropertyChanged
    {
         void Start();
    }
}
