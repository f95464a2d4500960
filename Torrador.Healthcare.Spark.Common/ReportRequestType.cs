/*
 * Where a report request came from: the executive summary dashboard (1) or the report dashboard
 * (2).
 */
using System.ComponentModel;
using System.Linq;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ReportRequestType
    {
        [Description("Request from Dashboard/Executive Summary")]
        FromExecutiveSummary = 1,

        [Description("Request from Report Dashboard")]
        FromReportDashboard = 2       
    }
}
