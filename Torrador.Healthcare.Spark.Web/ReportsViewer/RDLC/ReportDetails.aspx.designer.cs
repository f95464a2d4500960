namespace Torrador.Healthcare.Spark.Web.ReportsViewer.RDLC
{
    public partial class ReportDetails
    {
        /// <summary>
        /// form1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// ScriptManager1 control.
        /// </summary>
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        /// <summary>
        /// ReportViewer1 control.
        /// </summary>
        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    }
}
