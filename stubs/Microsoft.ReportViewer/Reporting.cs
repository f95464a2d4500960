// Stand-in for Microsoft's ReportViewer (Microsoft.Reporting.WebForms and Microsoft.Reporting.WinForms:
// ReportViewer, LocalReport, ServerReport, ReportParameter, ReportDataSource), which is not served.
// The real control is a report renderer (RDLC/SSRS); this one keeps what it is handed and renders
// a plain PDF, made with the served iTextSharp.LGPLv2.Core, that lists the report's name, its
// parameters and the rows of each data source (the main report's and those the SubreportProcessing
// handlers add). The same source builds both assemblies: WebForms/ defines WEBFORMS.
#if WEBFORMS
namespace Microsoft.Reporting.WebForms
#else
namespace Microsoft.Reporting.WinForms
#endif
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using iTextSharp.text;
    using iTextSharp.text.pdf;

    /// <summary>
    /// Where the report is processed.
    /// </summary>
    public enum ProcessingMode
    {
        /// <summary>The report is rendered here.</summary>
        Local,

        /// <summary>The report is rendered by a report server.</summary>
        Remote
    }

    /// <summary>
    /// A named report parameter with its values.
    /// </summary>
    public class ReportParameter
    {
        /// <summary>Initializes a parameter without values.</summary>
        public ReportParameter(string name)
        {
            this.Name = name;
            this.Values = new StringCollection();
            this.Visible = true;
        }

        /// <summary>Initializes a parameter with one value.</summary>
        public ReportParameter(string name, string value)
            : this(name)
        {
            this.Values.Add(value);
        }

        /// <summary>Initializes a parameter with several values.</summary>
        public ReportParameter(string name, string[] values)
            : this(name)
        {
            this.Values.AddRange(values);
        }

        /// <summary>Initializes a parameter with one value and its visibility.</summary>
        public ReportParameter(string name, string value, bool visible)
            : this(name, value)
        {
            this.Visible = visible;
        }

        /// <summary>Gets or sets the name.</summary>
        public string Name { get; set; }

        /// <summary>Gets the values.</summary>
        public StringCollection Values { get; private set; }

        /// <summary>Gets or sets whether the parameter is shown.</summary>
        public bool Visible { get; set; }
    }

    /// <summary>
    /// A named data source: a DataTable, a sequence of objects or one object.
    /// </summary>
    public class ReportDataSource
    {
        /// <summary>Initializes an empty data source.</summary>
        public ReportDataSource()
        {
        }

        /// <summary>Initializes a data source with its rows.</summary>
        public ReportDataSource(string name, object dataSourceValue)
        {
            this.Name = name;
            this.Value = dataSourceValue;
        }

        /// <summary>Gets or sets the name the report refers to.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the rows.</summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// The data sources of a report.
    /// </summary>
    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
        /// <summary>Gets the data source of the given name, or null.</summary>
        public ReportDataSource this[string name]
        {
            get { return this.FirstOrDefault(d => d != null && d.Name == name); }
        }
    }

    /// <summary>
    /// A warning given while rendering (the stand-in gives none).
    /// </summary>
    public class Warning
    {
        /// <summary>Gets the code.</summary>
        public string Code { get; internal set; }

        /// <summary>Gets the message.</summary>
        public string Message { get; internal set; }
    }

    /// <summary>
    /// Arguments of the SubreportProcessing event: a handler adds the subreport's data sources.
    /// </summary>
    public class SubreportProcessingEventArgs : EventArgs
    {
        /// <summary>Initializes the arguments for a subreport.</summary>
        public SubreportProcessingEventArgs(string reportPath, IList<ReportParameter> parameters)
        {
            this.ReportPath = reportPath;
            this.Parameters = parameters;
            this.DataSources = new ReportDataSourceCollection();
        }

        /// <summary>Gets the subreport's name.</summary>
        public string ReportPath { get; private set; }

        /// <summary>Gets the parameters passed to the subreport.</summary>
        public IList<ReportParameter> Parameters { get; private set; }

        /// <summary>Gets the data sources a handler adds.</summary>
        public ReportDataSourceCollection DataSources { get; private set; }
    }

    /// <summary>
    /// Handler of the SubreportProcessing event.
    /// </summary>
    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    /// <summary>
    /// Parameters and rendering shared by local and server reports.
    /// </summary>
    public abstract class ReportBase
    {
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();

        /// <summary>Gets or sets the path of the report definition.</summary>
        public string ReportPath { get; set; }

        /// <summary>Sets one parameter (a later value replaces an earlier one of the same name).</summary>
        public void SetParameters(ReportParameter parameter)
        {
            this.SetParameters(new[] { parameter });
        }

        /// <summary>Sets parameters (a later value replaces an earlier one of the same name).</summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
            {
                this.parameters.RemoveAll(p => p.Name == parameter.Name);
                this.parameters.Add(parameter);
            }
        }

        /// <summary>Gets the parameters set so far.</summary>
        public IList<ReportParameter> GetParameterValues()
        {
            return this.parameters.AsReadOnly();
        }

        /// <summary>Renders the report in the given format (PDF).</summary>
        public byte[] Render(string format)
        {
            string mimeType, encoding, fileNameExtension;
            string[] streams;
            Warning[] warnings;
            return this.Render(format, null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);
        }

        /// <summary>Renders the report in the given format (PDF) with the page size of deviceInfo.</summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("The report stand-in renders PDF only, not " + format + ".");
            }

            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            warnings = new Warning[0];
            return PdfListing.Write(this.ReportName(), this.parameters, this.CollectDataSources(), deviceInfo);
        }

        /// <summary>Gets the data sources to list.</summary>
        internal virtual IList<ReportDataSource> CollectDataSources()
        {
            return new List<ReportDataSource>();
        }

        private string ReportName()
        {
            string path = (this.ReportPath ?? string.Empty).Replace('\\', '/');
            string name = Path.GetFileNameWithoutExtension(path.TrimEnd('/'));
            return string.IsNullOrEmpty(name) ? "Report" : name;
        }
    }

    /// <summary>
    /// A report rendered here from its data sources.
    /// </summary>
    public class LocalReport : ReportBase
    {
        private string definition;

        /// <summary>Initializes a new instance of the <see cref="LocalReport"/> class.</summary>
        public LocalReport()
        {
            this.DataSources = new ReportDataSourceCollection();
        }

        /// <summary>Raised for each subreport; its handler adds the subreport's data sources.</summary>
        public event SubreportProcessingEventHandler SubreportProcessing;

        /// <summary>Gets the main report's data sources.</summary>
        public ReportDataSourceCollection DataSources { get; private set; }

        /// <summary>Gets or sets whether external images may be shown.</summary>
        public bool EnableExternalImages { get; set; }

        /// <summary>Gets or sets whether hyperlinks may be shown.</summary>
        public bool EnableHyperlinks { get; set; }

        /// <summary>Loads the report definition from a reader (in place of ReportPath's file).</summary>
        public void LoadReportDefinition(TextReader report)
        {
            this.definition = report.ReadToEnd();
        }

        /// <summary>Nothing to refresh: the report is rendered when asked.</summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// The main report's data sources, then those the SubreportProcessing handlers add for each
        /// subreport the definition names (once, under the report's own name, when the definition
        /// cannot be read).
        /// </summary>
        internal override IList<ReportDataSource> CollectDataSources()
        {
            var all = new List<ReportDataSource>(this.DataSources.Where(d => d != null));
            SubreportProcessingEventHandler handler = this.SubreportProcessing;
            if (handler == null)
            {
                return all;
            }

            List<string> subreports = this.SubreportNames();
            if (subreports.Count == 0)
            {
                subreports.Add(Path.GetFileNameWithoutExtension((this.ReportPath ?? string.Empty).Replace('\\', '/')));
            }

            foreach (string subreport in subreports)
            {
                var args = new SubreportProcessingEventArgs(subreport, this.GetParameterValues());
                handler(this, args);
                all.AddRange(args.DataSources.Where(d => d != null && !all.Any(a => a.Name == d.Name)));
            }

            return all;
        }

        private List<string> SubreportNames()
        {
            string text = this.definition;
            if (text == null && !string.IsNullOrEmpty(this.ReportPath) && File.Exists(this.ReportPath))
            {
                text = File.ReadAllText(this.ReportPath);
            }

            if (string.IsNullOrEmpty(text))
            {
                return new List<string>();
            }

            try
            {
                return XDocument.Parse(text).Descendants().Where(e => e.Name.LocalName == "ReportName").Select(e => e.Value).Distinct().ToList();
            }
            catch (System.Xml.XmlException)
            {
                return new List<string>();
            }
        }
    }

    /// <summary>
    /// A report of a report server; the stand-in renders it here from its parameters.
    /// </summary>
    public class ServerReport : ReportBase
    {
        /// <summary>Gets or sets the report server's address.</summary>
        public Uri ReportServerUrl { get; set; }
    }

    /// <summary>
    /// The report viewer: holds a local and a server report.
    /// </summary>
    public class ReportViewer
    {
        /// <summary>Initializes a new instance of the <see cref="ReportViewer"/> class.</summary>
        public ReportViewer()
        {
            this.LocalReport = new LocalReport();
            this.ServerReport = new ServerReport();
        }

        /// <summary>Gets or sets where the report is processed.</summary>
        public ProcessingMode ProcessingMode { get; set; }

        /// <summary>Gets the local report.</summary>
        public LocalReport LocalReport { get; private set; }

        /// <summary>Gets the server report.</summary>
        public ServerReport ServerReport { get; private set; }
    }

    /// <summary>
    /// Writes the PDF: title, parameters, then one table per data source.
    /// </summary>
    internal static class PdfListing
    {
        public static byte[] Write(string title, IEnumerable<ReportParameter> parameters, IEnumerable<ReportDataSource> dataSources, string deviceInfo)
        {
            var document = new Document(PageSize(deviceInfo));
            using (var stream = new MemoryStream())
            {
                PdfWriter.GetInstance(document, stream);
                document.Open();
                var titleFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 14);
                var headFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 10);
                var cellFont = FontFactory.GetFont(FontFactory.HELVETICA, 7);
                document.Add(new Paragraph(title, titleFont));

                document.Add(new Paragraph("Parameters", headFont));
                var parameterTable = new PdfPTable(2) { WidthPercentage = 100 };
                foreach (ReportParameter parameter in parameters)
                {
                    parameterTable.AddCell(new Phrase(parameter.Name ?? string.Empty, cellFont));
                    parameterTable.AddCell(new Phrase(string.Join(", ", parameter.Values.Cast<string>()), cellFont));
                }

                parameterTable.CompleteRow();
                document.Add(parameterTable);

                foreach (ReportDataSource dataSource in dataSources)
                {
                    List<string> columns;
                    List<object[]> rows = Rows(dataSource.Value, out columns);
                    document.Add(new Paragraph(string.Format(CultureInfo.InvariantCulture, "{0} ({1} rows)", dataSource.Name, rows.Count), headFont));
                    if (columns.Count == 0)
                    {
                        continue;
                    }

                    var table = new PdfPTable(columns.Count) { WidthPercentage = 100, HeaderRows = 1 };
                    foreach (string column in columns)
                    {
                        table.AddCell(new Phrase(column, headFont));
                    }

                    foreach (object[] row in rows)
                    {
                        foreach (object value in row)
                        {
                            table.AddCell(new Phrase(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty, cellFont));
                        }
                    }

                    document.Add(table);
                }

                document.Close();
                return stream.ToArray();
            }
        }

        private static List<object[]> Rows(object value, out List<string> columns)
        {
            columns = new List<string>();
            var rows = new List<object[]>();
            var table = value as DataTable;
            if (table != null)
            {
                columns.AddRange(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                rows.AddRange(table.Rows.Cast<DataRow>().Select(r => r.ItemArray));
                return rows;
            }

            IEnumerable items = value as IEnumerable;
            if (items == null || value is string)
            {
                items = value == null ? new object[0] : new[] { value };
            }

            PropertyInfo[] properties = null;
            foreach (object item in items)
            {
                if (item == null)
                {
                    continue;
                }

                if (properties == null)
                {
                    properties = item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).ToArray();
                    if (properties.Length == 0 || item is string || item.GetType().IsPrimitive)
                    {
                        properties = new PropertyInfo[0];
                        columns.Add("Value");
                    }
                    else
                    {
                        columns.AddRange(properties.Select(p => p.Name));
                    }
                }

                rows.Add(properties.Length == 0 ? new[] { item } : properties.Select(p => p.GetValue(item, null)).ToArray());
            }

            return rows;
        }

        private static Rectangle PageSize(string deviceInfo)
        {
            float width = Inches(deviceInfo, "PageWidth");
            float height = Inches(deviceInfo, "PageHeight");
            return width > 0 && height > 0 ? new Rectangle(width * 72, height * 72) : iTextSharp.text.PageSize.A4.Rotate();
        }

        private static float Inches(string deviceInfo, string element)
        {
            Match match = Regex.Match(deviceInfo ?? string.Empty, "<" + element + @">\s*([0-9.]+)\s*in\s*</" + element + ">");
            float inches;
            return match.Success && float.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out inches) ? inches : 0;
        }
    }
}
