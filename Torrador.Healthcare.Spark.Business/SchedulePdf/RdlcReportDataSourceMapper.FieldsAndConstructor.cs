/*
 * Declares the mapper's static report tables, its pass, caution and fail codes, and an empty
 * constructor.
 */
using System.Data;

namespace Torrador.Healthcare.Spark.Business.SchedulePdf
{
    public partial class RdlcReportDataSourceMapper
    {
        /// <summary>
        /// Static, so every mapper instance shares this one table.
        /// </summary>
        public static DataTable firstTestDataCount = new DataTable();

        public static DataTable trendsChartData = new DataTable();

        public RdlcReportDataSourceMapper()
        {
            // Intentionally left blank
        }

        /// <summary>
        /// The codes rise from pass 1 through caution 2 to fail 3.
        /// </summary>
        private static short cautionValue = 2;
        private static short failValue = 3;
        private static short passValue = 1;
    }
}
