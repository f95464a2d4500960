using System;
using System.Threading.Tasks;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.Spark.Model;
using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;
using SyncType = Torrador.Healthcare.Spark.Common.SyncType;


namespace Torrador.Healthcare.CleanTrace.SyncManager.Services
{
    // Service to communicates to the SyncService Rest Api
    public class WebServiceConnection : IWebConnectionService
    {
        /// <summary>
        /// SessionType (to peform device/Kiosk specific operations)
        /// </summary>
        private ISessionType _sessiontype;
        /// <summary>
        /// Must be set before any call here, because every call builds a WebServiceClass from it.
        /// </summary>
        public ISessionType sessionType
        {
            get { return _sessiontype; }
            set { _sessiontype = value; }
        }
        /// <summary>
        /// Call SyncService API to Establish web connection
        /// </summary>
        /// <returns>Operation status</returns>
        public async Task<MessageDetail> EstablishWebConnection()
        {
            return await Task.Run(() =>
            {
                // A new WebServiceClass is built on each call, so a change to sessionType takes
                // effect on the next call.
                WebServiceClass service = new WebServiceClass(sessionType);
                return service.EstablishConnection();
            });
        }

        /// <summary>
        /// Call SyncService API to authenticate 
        /// </summary>
        /// <returns>Authenticated or not</returns>
        public async Task<MessageDetail> AuthenticationService()
        {
            return await Task.Run(() =>
            {
                MessageDetail returnVal = null;
                WebServiceClass service = new WebServiceClass(sessionType);
                // SessionType 1 passes false and any other value passes true.
                if (sessionType.SessionType == 1)
                {
                    returnVal = service.Authentication(false);
                }
                else
                {
                    returnVal = service.Authentication(true);
                }
                return returnVal;
            });
        }

        /// <summary>
        /// Call SyncService API to update device execution details after sync
        /// </summary>
        /// <returns>Execution has been updated or not</returns>
        public MessageDetail UpdateDeviceSyncDetailsService()
        {
            // Unlike the other calls, this one runs synchronously on the caller's thread. It
            // always reports Usb and Manual, whatever mode the sync used.
            WebServiceClass services = new WebServiceClass(sessionType);
            return services.UpdateDeviceDetails(SyncMode.Usb, SyncType.Manual);

        }

        RetrieveSamplePlan _retrieveSP = new RetrieveSamplePlan();
        public async Task<ApplicationData> GetApplicationDataService()
        {
            // This instance is replaced by the result of GetApplicationData.
            ApplicationData _appData = new ApplicationData();
            WebServiceClass AppData = new WebServiceClass(sessionType);
            return await Task.Run(() =>
            {
                _appData = AppData.GetApplicationData();            
                return _appData;
            });
        }
    }
}
