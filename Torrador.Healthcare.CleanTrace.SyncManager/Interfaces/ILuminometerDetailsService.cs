/*
 * Fetches luminometer details asynchronously as a list of LuminometerModel objects.
 */
using Torrador.Healthcare.Spark.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    public interface ILuminometerDetailsService
    {
         Task<List<LuminometerModel>> GetLuminoMeterDatails();
    }
}
