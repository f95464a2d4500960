using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The result sets of the PDF report procedure.
    /// </summary>
    public class PdfReportCustomEntity
    {
        /// <summary>
        /// The dash board view.
        /// </summary>
        public List<DashBoardView> DashBoardView { get; set; }

        /// <summary>
        /// The location name.
        /// </summary>
        public List<string> LocationName { get; set; }

        /// <summary>
        /// The tester name.
        /// </summary>
        public List<string> TesterName { get; set; }

        /// <summary>
        /// The first test summary.
        /// </summary>
        public FirstTestSummaryEntity FirstTestSummary { get; set; }

        /// <summary>
        /// The result overview.
        /// </summary>
        public List<ResultOverviewEntity> ResultOverview { get; set; }

        /// <summary>
        /// The report details.
        /// </summary>
        public ReportDetailsEntity ReportDetails { get; set; }
    }
}
