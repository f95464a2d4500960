/*
 * File formats a report can be delivered in: CSV is 1, PDF 2.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ReportDeliveryOption
    {
        [Description("CSV")]
        CSV = 1,
        [Description("PDF")]
        PDF = 2
    }
}
