namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The files and column mappings of a data import (test points, sample plans, results, or one MDB file).
    /// </summary>
    public class MappingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MappingViewModel"/> class: each spreadsheet's
        /// mapping has an entry for every column the import reads from it (ExcelDataAdapter), the MDB
        /// file none.
        /// </summary>
        public MappingViewModel()
        {
            this.TestPointMapping = Grid("TestPointName", "Location1", "Location2", "Location3", "Location4", "Location5", "TestMethod", "PassThreshold", "FailThreshold", "Parameter1", "Parameter2", "Parameter3", "Flag", "TestPlanName", "SampleOrder", "SampleId", "TestPointId", "Description");
            this.TestPlanMapping = Grid("TestPlanName", "TestPlanId", "IsActive");
            this.TestResultMapping = Grid("TestPointName", "TestPlanName", "PassThreshold", "FailThreshold", "TestMethod", "Parameter1", "Parameter2", "Parameter3", "Location1", "Location2", "Location3", "Location4", "Location5", "ResultValue", "ResultDate", "RetestResultValue", "RetestResultDate", "ResultComment", "RetestComment", "SampleId");
            this.MDBFileMapping = new MappingGrid();
        }

        /// <summary>
        /// Gets or sets the test point file mapping.
        /// </summary>
        public MappingGrid TestPointMapping { get; set; }

        /// <summary>
        /// Gets or sets the sample plan file mapping.
        /// </summary>
        public MappingGrid TestPlanMapping { get; set; }

        /// <summary>
        /// Gets or sets the test result file mapping.
        /// </summary>
        public MappingGrid TestResultMapping { get; set; }

        /// <summary>
        /// Gets or sets the MDB file.
        /// </summary>
        public MappingGrid MDBFileMapping { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data is imported for LM1 devices.
        /// </summary>
        public bool LM1Compatible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data is imported for NG3 devices.
        /// </summary>
        public bool NG3Compatible { get; set; }

        /// <summary>
        /// Gets or sets the error text of a failed read.
        /// </summary>
        public string ErrorDetails { get; set; }

        private static MappingGrid Grid(params string[] columnNames)
        {
            return new MappingGrid { MappingEntry = columnNames.Select(name => new MappingRow { ColumnName = name, Choices = new List<string>() }).ToList() };
        }
    }
}
