/*
 * Asynchronously lists Bluetooth devices, pairs one using a passcode and removes one. The pair and
 * remove tasks report success as a bool.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    using Torrador.Healthcare.CleanTrace.SyncManager.Model;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IBluetoothService
    {
        Task<IList<Device>> GetDevices();
        Task<bool> PairRequest(Device device, string passcode);
        Task<bool> RemoveDevice(Device device);
    }
}
