using System.Diagnostics.CodeAnalysis;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// Device of Ng3 which is the info on Luminometer
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class DeviceNG3
    {
        /// <summary>
        /// Initializes DeviceNG3
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        public DeviceNG3(string info)
        {
        }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the device description.
        /// </summary>
        /// <value>
        /// The device desc.
        /// </value>
        public string DeviceDesc { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer.
        /// </summary>
        /// <value>
        /// The manufacturer.
        /// </value>
        public string Manufacturer { get; set; }
    }
}
