namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
	using System.Collections.Generic;
	using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
	using Torrador.Healthcare.CleanTrace.SyncManager.Model;
	using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Retrieves luminometer details from the web service.
    /// </summary>
    public sealed class RerieveLuminometerDetails
    {
        /// <summary>
        /// The session is captured once, so the client keeps using this session even if another
        /// becomes current later.
        /// </summary>
        private ISessionType CurrentSessionType;
        private WebServiceClass wsc;
        public RerieveLuminometerDetails()
        {
            //// assigns current session type
            CurrentSessionType = UserSession.GetInstance();

            //// assigns current webSercice client
            wsc = new WebServiceClass(CurrentSessionType);
        }

        /// <summary>
        /// Calls the web service that gets Luminometer Information
        /// </summary>
        public List<LuminometerModel> GetLuminoMeterInfo()
        {
            ////Create New LuminometerModel collections
           List<LuminometerModel> collOfLuminometerModel = new List<LuminometerModel>();

            //// Set the luminometer Collection returned by the web service 
            collOfLuminometerModel = this.wsc.GetLuminoMeterInfo();
            // The empty list created above is discarded. The caller gets exactly what the web
            // service client returns.
            return collOfLuminometerModel;
        }

        /// <summary>
        /// Gets the level one plant.
        /// </summary>
        public string GetLevelOnePlant()
        {
           return this.wsc.GetLevelOnePlant();
        }
    }
}
