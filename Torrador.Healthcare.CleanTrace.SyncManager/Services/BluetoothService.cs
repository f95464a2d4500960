/*
 * Wraps Bluetooth discovery, pairing and unpairing in Task.Run so callers can await these blocking
 * radio calls without holding their own thread. Devices go in and out as Device objects that wrap
 * the library's BluetoothDeviceInfo.
 */
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Services
{
    // Provides Bluetooth services<see cref="BluetoothService"/>    
    public sealed class BluetoothService :  IBluetoothService
    {
        public BluetoothService()
        {
        }
        #region Methods

        /// <summary>
        /// Filter to get list of already paired devices or devices in the area
        /// </summary>
        /// <returns>list of devices</returns>
        public async Task<IList<Device>> GetDevices()
        {
            // Discovery exceptions are swallowed, so the caller receives the devices collected
            // before the failure, which is an empty list if DiscoverDevices itself throws.
            return await Task.Run(() =>
            {
                List<Device> nearbyDevices = new List<Device>();
                try
                {
                    using (BluetoothClient hostRadio = new BluetoothClient())
                    {
                        BluetoothDeviceInfo[] devices = hostRadio.DiscoverDevices();
                        // Each discovered entry is wrapped in a Device, in discovery order.
                        for (int deviceCount = devices.Length, i = 0; i < deviceCount; i++)
                        {
                            nearbyDevices.Add(new Device(devices[i]));
                        }
                    }
                }
                catch (Exception ex)
                {
                 string errorMessage = ex.Message;
                }
                return nearbyDevices;
            });
        }

        /// <summary>
        /// Perform Pair request
        /// </summary>
        /// <param name="_selectedDevice">Device to be paired</param>
        /// <param name="_passcode">Passcode for pairing</param>
        /// <returns>Paired or not</returns>
        public async Task<bool> PairRequest(Device _selectedDevice, string _passcode)
        {
            // Because the method is async, these argument exceptions reach the caller through the
            // returned task when it is awaited.
            if (_selectedDevice == null)
            {
                throw new ArgumentNullException("device");
            }
            if (_passcode == null)
            {
                throw new ArgumentNullException("passcode");
            }

            return await Task.Run(() =>
            {
                bool request = false;
                // Pairs by the device's address using the given passcode; the library's boolean
                // result is returned as is, and exceptions from it are not caught.
                request = BluetoothSecurity.PairRequest(_selectedDevice.DeviceInfo.DeviceAddress, _passcode);
                return request;
            });

        }

        /// <summary>
        /// removing Device
        /// </summary>
        /// <param name="_selectedDevice">device to be removed</param>
        /// <returns>removed or not</returns>
        public async Task<bool> RemoveDevice(Device _selectedDevice)
        {
            if (_selectedDevice == null)
            {
                throw new ArgumentNullException("device");
            }
            return await Task.Run(() =>
            {
                bool request = false;
                // Unlike pairing, no passcode is needed; the result tells whether the library
                // removed the device by its address.
                request = BluetoothSecurity.RemoveDevice(_selectedDevice.DeviceInfo.DeviceAddress);
                return request;
            });
        }

        #endregion

    }
}
