using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Resources;
using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
using Torrador.Healthcare.Spark.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Services
{
    /// <summary>
    /// Implements the Luminometer Details service.
    /// This service manages the Luminometer Details.
    /// </summary>
    public sealed class LuminometerDetailsService : ILuminometerDetailsService
    {
        /// <summary>
        /// An Instance to call the RerieveLuminometerDetails class
        /// </summary>
        private RerieveLuminometerDetails luminometerDetails = new RerieveLuminometerDetails();

        /// <summary>
        /// Gets Luminometer LuminometerDetail
        /// </summary>
        /// <returns>Luminometer List</returns>
        public async Task<List<LuminometerModel>> GetLuminoMeterDatails()
        {
            // The list is built on the thread pool so the awaiting caller is not blocked while the
            // details are retrieved.
            return await Task.Run(() =>
            {
                List<LuminometerModel> luminometerList = new List<LuminometerModel>();
                return this.luminometerDetails.GetLuminoMeterInfo();
            });
        }
    }
}
