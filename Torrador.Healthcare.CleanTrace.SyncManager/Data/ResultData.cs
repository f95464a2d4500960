using System.Collections.ObjectModel;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Data
{
    /// <summary>
    /// None of these members is initialized here, so each one is null until it is assigned. The
    /// string arrays have no fixed length or layout in this class.
    /// </summary>
    public class ResultData
    {
        public ApplicationData WebApplicationData { get; set; }

        public ObservableCollection<LuminometerModel> LuminometerModel { get; set; }

        public string[] SpInfo { get; set; }

        public string[] UPSPinfo { get; set; }

        public string[] SpTestInfo { get; set; }

        public string VerInfo { get; set; }

        /// <summary>
        /// Gets/sets SPUploadStatus.
        /// </summary>
        /// <value>
        /// The sp upload status.
        /// </value>
        public string SPUploadStatus { get; set; }

        /// <summary>
        /// Gets/sets SPDownloadStatus.
        /// </summary>
        /// <value>
        /// The sp download status.
        /// </value>
        public string SPDownloadStatus { get; set; }
    }
}
