using Torrador.Healthcare.Spark.Entities;
using System;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// This class performs read operations for Luminometer operations
    /// </summary>
    public class LuminometerManager
    {
        /// <summary>
        /// Gets the detail of the device on the basis of serial number.
        /// </summary>
        /// <param name="deviceSerialNumber">serial number of the device</param>
        /// <returns>Type :true/false</returns>
        public bool CheckLuminometerExist(string deviceSerialNumber)
        {
            using (DataModelContainer container = new DataModelContainer())
            {
                // FirstOrDefault yields null when no row matches, so an unknown serial number
                // gives false rather than an exception.
                LuminometerMaster luminometerMaster = container.LuminometerMaster.FirstOrDefault(expression => expression.DeviceSerialNumber == deviceSerialNumber);

                return luminometerMaster != null;
            }
        }

        /// <summary>
        /// Method to get Device Name/Assigned Name based on the device Serial Number.
        /// </summary>
        /// <param name="deviceSerialNumber">Serial Number</param>
        /// <returns>Sends the Device Name/AssignedLabId</returns>
        public LuminometerMaster GetLuminometerDetail(string deviceSerialNumber)
        {
            // The context is disposed on return, so callers get the record after its context is
            // gone.
            using (DataModelContainer container = new DataModelContainer())
            {
                // Returns null when no record has this serial number; if several share it, any one
                // may come back, since no order is given.
                LuminometerMaster luminometerMaster = container.LuminometerMaster.FirstOrDefault(expression => expression.DeviceSerialNumber == deviceSerialNumber);

                return luminometerMaster;
            }
        }
    }
}
