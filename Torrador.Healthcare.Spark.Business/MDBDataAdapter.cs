/*
 * Reads a Jet .mdb file through OLE DB and turns its department, swab type, sample plan, test
 * point and measurement tables into an NG3SchemaModel for import. It also offers checks that run
 * before an import and can add a Sample_ID column to the file. Each reader opens its own
 * connection and finds column positions by name through GetFieldList. It then scans every row with
 * SELECT * and converts each cell's text through the Get* helpers, which turn blank markers into
 * "" or null. ReadMDBSchema chains the readers, then FillRemainingData supplies defaults and
 * derives locations and custom parameters, then CleanupNG3Data drops empty, duplicate, unsupported
 * or orphaned rows. The plant checks, the sample-plan checks and the two Modify methods each work
 * on the file on their own; two of the sample-plan checks look for the Sample_ID column that the
 * Modify methods add.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Keeps only the connection string and the organization name between calls. Every read
    /// creates, opens and closes its own OleDbConnection, so an instance holds no open handle
    /// between method calls. The file must therefore be reachable again for each call.
    /// </summary>
    public class MdbDataAdapter
    {
        public MdbDataAdapter(string mdbFilePath, string organizationName)
        {
            // The Jet 4.0 OLE DB provider reads .mdb files; the given path is appended as the Data
            // Source exactly as passed, with no quoting.
            ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdbFilePath;
            // Used only as a tag passed to ExceptionManager.LogException, so errors logged by any
            // method here can be traced to the organization being imported.
            OrganizationName = organizationName;
        }

        private string ConnectionString { get; set; }
        private string OrganizationName { get; set; }

        /// <summary>
        /// Builds the whole import model. The same object is returned and also handed back through
        /// result. Log entries from the plant-filtered reads are gathered in reading order:
        /// locations, then test points, then results. On any exception the method returns null and
        /// result is null too, while logMessageout keeps whatever was filled before the failure.
        /// </summary>
        public NG3SchemaModel ReadMDBSchema(bool isNewPlant, List<string> firstLevelLocations, List<string> firstLevelMappedLocations, out NG3SchemaModel result, out List<ImportLogContainer> logMessageout)
        {
            // C# requires out parameters to be assigned on every path, so both are set before the
            // try; if the try fails, the catch still has defined values to return.
            result = new NG3SchemaModel();
            logMessageout = new List<ImportLogContainer>();
            try
            {
                List<ImportLogContainer> logMessageoutTemp = new List<ImportLogContainer>();
                // The model's own list only fills the out argument. ReadLocations replaces it at
                // once with a new list, which is assigned back to the model below.
                var tempLocations = result.Locations;
                // The locations come back only through the out parameter. If ReadLocations fails,
                // it logs the error and leaves that out list empty, so the import goes on with no
                // file locations.
                ReadLocations(isNewPlant, firstLevelLocations, firstLevelMappedLocations, out tempLocations, out logMessageoutTemp);
                logMessageout.AddRange(logMessageoutTemp);
                result.Locations = tempLocations;
                // For a new plant, each parent location just read is added to the caller's
                // firstLevelMappedLocations list, once per name, so the caller sees the change.
                // Both plant-filtered readers below use dbPlantLocations in their new-plant
                // branch, so this added data does not change which test points or results they
                // keep. A blank Plant cell adds "" here, because blank names are replaced only
                // later in FillRemainingData.
                if (isNewPlant)
                {
                    foreach (var item in tempLocations)
                    {
                        if (!firstLevelMappedLocations.Contains(item.ParentLocation))
                        {
                            firstLevelMappedLocations.Add(item.ParentLocation);
                        }
                    }
                }

                // Swab types and sample plans are read with no plant filter. If either read fails,
                // it returns null, and the first .Any() call on that list in CleanupNG3Data then
                // throws, which the catch below turns into a null model.
                result.TestMethod = ReadTestMethods();
                result.SamplePlans = ReadSamplePlans();
                logMessageoutTemp = new List<ImportLogContainer>(); 
                var temppoints = result.TestPoints;
                // ReadTestPoints logs and swallows its own errors, so on failure temppoints is the
                // empty list it set at the start. Cleanup then drops every planned result, because
                // no test point name is left to match.
                ReadTestPoints(isNewPlant, firstLevelLocations, firstLevelMappedLocations, out temppoints, out logMessageoutTemp);
                logMessageout.AddRange(logMessageoutTemp);
                result.TestPoints = temppoints;

                logMessageoutTemp = new List<ImportLogContainer>(); 
                var tempresult = result.TestPointResult;
                // ReadTestPointResults logs and rethrows, so a single result row that cannot be
                // converted ends the whole read through the catch below.
                ReadTestPointResults(isNewPlant, firstLevelLocations, firstLevelMappedLocations, out tempresult, out logMessageoutTemp);
                logMessageout.AddRange(logMessageoutTemp);
                result.TestPointResult = tempresult;

                // Ad hoc results come from their own table and are not filtered by plant.
                result.AdHocResult = ReadAdHocResults();

                // The order matters. FillRemainingData replaces blank location and method names
                // and builds CustomParameters, and CleanupNG3Data then filters those lists.
                // Cleanup also compares test methods after blank names have become "ATP".
                result = FillRemainingData(result);
                result = CleanupNG3Data(result);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadMDBSchema");
                result = null;
                return null;
            }
            return result;
        }

        /// <summary>
        /// Filters the model in place and returns the same object. The steps run in order: remove
        /// empty rows and duplicates, detect and remove records whose test method is not supported,
        /// then remove results whose test point or sample plan is missing. Each step narrows what
        /// the next step sees. A null model returns null and nothing else runs.
        /// </summary>
        private NG3SchemaModel CleanupNG3Data(NG3SchemaModel data)
        {
            if (data == null)
            {
                return null;
            }

            // remove empty rows. 
            if (data.CustomParameters.Any())
            {
                // A custom parameter is kept only when both its category and its name are
                // non-empty. Blank Parameter cells turned into "" by FillRemainingData are removed
                // here.
                data.CustomParameters = data.CustomParameters.Where(x => x.CustomParameterCategory != "" && x.CustomParameterName != "").ToList();
            }

            if (data.Locations.Any())
            {
                data.Locations = data.Locations.Where(x => x.ChildLocation != "" || x.ParentLocation != "").ToList();

                // remove duplicate rows.
                data.Locations = data.Locations.GroupBy(x => new { x.ParentLocation, x.ChildLocation }).Select(x => x.FirstOrDefault()).ToList();
            }

            if (data.SamplePlans.Any())
            {
                // A plan with an empty name is removed, so results naming "" cannot match it in
                // the plan check at the end.
                data.SamplePlans = data.SamplePlans.Where(x => x.TestPlanName != "").ToList();
            }

            if (data.TestMethod.Any())
            {
                // Empty swab type names go before the incompatible list is built, so "" never
                // counts as an incompatible method.
                data.TestMethod = data.TestMethod.Where(x => x.TestMethodName != "").ToList();
            }

            // Uses IsNullOrEmpty, so a null name and an empty name are both removed before the
            // ToLower calls below run on these fields.
            data.TestPointResult = data.TestPointResult.Where(x => !(string.IsNullOrEmpty(x.TestPointName)) && !(string.IsNullOrEmpty(x.TestPlanName))).ToList();
            // The supported names are stored in lower case, and each record's method is lowered
            // before lookup, so matching ignores case. ToLower follows the current culture.
            var compatibleSwabs = new List<string> { "aqua-trace free", "aqua-trace total", "atp", "clean-trace" };
            // The incompatible list is built only from the swab type table. A method that a test
            // point uses but that tblListSwabTypes does not contain is never marked incompatible,
            // so that test point stays. For example, a table entry "Protein" becomes "protein" in
            // the list, and a point with "PROTEIN" is then removed.
            var incompatibleSwabTypes = data.TestMethod.Where(x => !compatibleSwabs.Contains(x.TestMethodName.ToLower())).Select(x => x.TestMethodName.ToLower()).ToList();
            // The flag is computed before the removals below, so it reports what the file
            // contained. The list comes from data.TestMethod, so the middle test alone is true
            // whenever the list has any entry.
            data.IncompatibleSwabTypesExist = data.TestPoints.Any(x => incompatibleSwabTypes.Contains(x.TestMethod.ToLower())) || data.TestMethod.Any(x => incompatibleSwabTypes.Contains(x.TestMethodName.ToLower())) || data.TestPointResult.Any(x => incompatibleSwabTypes.Contains(x.TestMethod));
            // Test points, planned results and ad hoc results that use an incompatible method are
            // removed. The swab type list itself keeps its incompatible entries.
            data.TestPoints = data.TestPoints.Where(x => !incompatibleSwabTypes.Contains(x.TestMethod.ToLower())).ToList();
            data.TestPointResult = data.TestPointResult.Where(x => !incompatibleSwabTypes.Contains(x.TestMethod.ToLower())).ToList();
            data.AdHocResult = data.AdHocResult.Where(x => !incompatibleSwabTypes.Contains(x.TestMethod.ToLower())).ToList();

            // remove test point results where test point does not exist
            var testPointNames = new HashSet<string>(data.TestPoints.Select(x => x.TestPointName.ToLower()));
            // Result names are lowered too, so "TP-01" matches a point named "tp-01". A result
            // whose point was removed as incompatible above is removed here as well.
            data.TestPointResult = data.TestPointResult.Where(x => testPointNames.Contains(x.TestPointName.ToLower())).ToList();

            // remove test point results where test plan does not exist
            var samplePlanNames = new HashSet<string>(data.SamplePlans.Select(x => x.TestPlanName.ToLower()));
            // Plans are matched against the plan list after empty names were removed, again
            // ignoring case. A result survives only if both its point and its plan exist.
            data.TestPointResult = data.TestPointResult.Where(x => samplePlanNames.Contains(x.TestPlanName.ToLower())).ToList();

            return data;
        }

        /// <summary>
        /// Changes the model in place and returns it. Blank location and method values are filled
        /// first, then locations and custom parameters are derived from the filled records, so the
        /// derived rows never carry "" locations.
        /// </summary>
        private NG3SchemaModel FillRemainingData(NG3SchemaModel result)
        {
            // A single resource text is used for every blank location name, so all blanks across
            // locations, test points and results merge into one "unspecified" location.
            var unspecifiedLocationName = Resources.Messages.DataMigration_Unspecified;
            // Each Where is copied with ToList before ForEach, because List.ForEach needs a list;
            // the changed objects are the same ones held in the model.
            result.Locations.Where(x => x.ParentLocation == "").ToList().ForEach(x => x.ParentLocation = unspecifiedLocationName);
            result.Locations.Where(x => x.ChildLocation == "").ToList().ForEach(x => x.ChildLocation = unspecifiedLocationName);
            result.TestPointResult.Where(x => x.Location1 == "").ToList().ForEach(x => x.Location1 = unspecifiedLocationName);
            result.TestPointResult.Where(x => x.Location2 == "").ToList().ForEach(x => x.Location2 = unspecifiedLocationName);
            result.TestPoints.Where(x => x.Location1 == "").ToList().ForEach(x => x.Location1 = unspecifiedLocationName);
            result.TestPoints.Where(x => x.Location2 == "").ToList().ForEach(x => x.Location2 = unspecifiedLocationName);

            // Adds a parent/child pair for every result and then every test point, so a plant or
            // department that appears only in measurement data still becomes a location. The many
            // duplicates this creates are collapsed by the GroupBy in CleanupNG3Data.
            result.Locations.AddRange(result.TestPointResult.Select(x => new LocationImport { ChildLocation = x.Location2, ParentLocation = x.Location1 }).ToList());
            result.Locations.AddRange(result.TestPoints.Select(x => new LocationImport { ChildLocation = x.Location2, ParentLocation = x.Location1 }).ToList());
            // Records whose method matches the last name in CleanupNG3Data's supported list,
            // ignoring case, are renamed "ATP" here, before cleanup checks methods. The swab type
            // list itself is not renamed.
            result.TestPointResult.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "ATP");
            result.TestPoints.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "ATP");
            // A blank method on a test point or result defaults to "ATP", so these records pass
            // the compatibility check in CleanupNG3Data instead of being removed.
            result.TestPointResult.Where(x => x.TestMethod.ToLower() == "").ToList().ForEach(x => x.TestMethod = "ATP");
            result.TestPoints.Where(x => x.TestMethod.ToLower() == "").ToList().ForEach(x => x.TestMethod = "ATP");

            // Custom parameters come only from these records; whatever CustomParameters held
            // before is replaced at the end of this method.
            var tempCustomParameter = new List<CustomParameterImport>();
            // Each distinct Parameter value becomes one entry tagged with a category name:
            // Parameter1 of test points goes under tblListChemicals, Parameter2 under
            // tblListCleaningMethods and Parameter3 under tblListTools. Blank values yield ""
            // names, which CleanupNG3Data later removes.
            tempCustomParameter.AddRange(result.TestPoints.Select(x => x.Parameter1).Distinct().Select(x => new CustomParameterImport { CustomParameterCategory = "tblListChemicals", CustomParameterName = x }));
            tempCustomParameter.AddRange(result.TestPoints.Select(x => x.Parameter2).Distinct().Select(x => new CustomParameterImport { CustomParameterCategory = "tblListCleaningMethods", CustomParameterName = x }));
            tempCustomParameter.AddRange(result.TestPoints.Select(x => x.Parameter3).Distinct().Select(x => new CustomParameterImport { CustomParameterCategory = "tblListTools", CustomParameterName = x }));
            // From results, only Parameter3 values are added, all under the tools category. Result
            // Parameter1 and Parameter2 values do not become custom parameters.
            tempCustomParameter.AddRange(result.TestPointResult.Select(x => x.Parameter3).Distinct().Select(x => new CustomParameterImport { CustomParameterCategory = "tblListTools", CustomParameterName = x }));
            tempCustomParameter.AddRange(result.TestPointResult.Select(x => x.Parameter3).Distinct().Select(x => new CustomParameterImport { CustomParameterCategory = "tblListTools", CustomParameterName = x }));
            tempCustomParameter.AddRange(result.TestPointResult.Select(x => x.Parameter3).Distinct().Select(x => new CustomParameterImport { CustomParameterCategory = "tblListTools", CustomParameterName = x }));
            // Grouping on name and category compares exactly. For example, "Brush" from test
            // points and "Brush" from results collapse into one tools entry, while "brush" stays a
            // separate entry.
            result.CustomParameters = tempCustomParameter.GroupBy(x => new { x.CustomParameterName, x.CustomParameterCategory }).Select(g => g.FirstOrDefault()).ToList();
            return result;

        }

        /// <summary>
        /// Returns each column's name with a position counted from 0 in schema table order, which
        /// is the ordinal that reader.GetValue expects in the readers. Callers match these names
        /// with ==, so a column is found only when its name matches exactly, including case. The
        /// method returns null when the table cannot be read, and the caller's FirstOrDefault then
        /// throws ArgumentNullException.
        /// </summary>
        private List<MdbColumnAttributes> GetFieldList(string tableName)
        {
            var result = new List<MdbColumnAttributes>();

            // Opens a second connection while the calling reader already holds one open on the
            // same file.
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();

            try
            {

                // Only table name literals from this class are passed in, and they are joined into
                // the SQL text directly.
                using (var command = new OleDbCommand("SELECT * FROM " + tableName, connection))
                using (var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                {
                    var schema = reader.GetSchemaTable();
                    // In an OLE DB schema table each row describes one column, and the
                    // "ColumnName" column holds that column's name.
                    var columnNameField = schema.Columns["ColumnName"];
                    int i = 0;
                    foreach (DataRow row in schema.Rows)
                    {
                        result.Add(new MdbColumnAttributes { Ordinal = i++, ColumnName = (string)row[columnNameField] });
                    }
                    // Returning from inside the using still runs the finally, so the connection is
                    // closed on success too.
                    return result;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.GetFieldList");
            }
            finally
            {
                connection.Close();
            }

            // Reached only after an exception was logged.
            return null;
        }

        /// <summary>
        /// Reads tblDepartments into parent (Plant) and child (Department) location pairs. With a
        /// new plant, it keeps rows whose plant is not already in dbPlantLocations; otherwise it
        /// keeps rows whose plant is in firstLevelMappedLocations. The pairs come back only through
        /// LocationsOut. Nothing is ever added to the log list, and the return value is null.
        /// </summary>
        private List<LocationImport> ReadLocations(bool isNewPlant, List<string> dbPlantLocations, List<string> firstLevelMappedLocations, out List<LocationImport> LocationsOut, out List<ImportLogContainer> logMessageoutTemp)
        {
            List<LocationImport> result = new List<LocationImport>();
            string tableName = "tblDepartments";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            // Both out lists are set before the try, so a failed read hands back empty lists
            // instead of unassigned ones.
            LocationsOut = new List<LocationImport>();
            logMessageoutTemp = new List<ImportLogContainer>();
            try
            {

                // Positions are looked up by column name, so the order of columns in the file does
                // not matter, but each named column must exist.
                var fieldList = GetFieldList(tableName);
                var tableFieldIndexPlant = fieldList.FirstOrDefault(x => x.ColumnName == "Plant").Ordinal;
                var tableFieldIndexDepartment = fieldList.FirstOrDefault(x => x.ColumnName == "Department").Ordinal;
                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                if (isNewPlant)
                {
                    while (reader.Read())
                    {
                        // The Plant text goes through GetDefaultString before the lookup, so a
                        // blank marker is compared as "". List.Contains compares exactly, so case
                        // matters.
                        if (!dbPlantLocations.Contains(this.GetDefaultString(reader.GetValue(tableFieldIndexPlant).ToString())))
                        {
                            result.Add(new LocationImport
                            {
                                ChildLocation = this.GetDefaultString(reader.GetValue(tableFieldIndexDepartment).ToString()),
                                ParentLocation = this.GetDefaultString(reader.GetValue(tableFieldIndexPlant).ToString())
                            });
                        }
                    }
                }
                else
                {
                    while (reader.Read())
                    {
                        // This branch compares the raw Plant text without GetDefaultString, so a
                        // cell holding a blank marker is looked up by the marker's own text.
                        if (firstLevelMappedLocations.Contains(reader.GetValue(tableFieldIndexPlant).ToString()))
                        {
                            result.Add(new LocationImport
                            {
                                ChildLocation = this.GetDefaultString(reader.GetValue(tableFieldIndexDepartment).ToString()),
                                ParentLocation = this.GetDefaultString(reader.GetValue(tableFieldIndexPlant).ToString())
                            });
                        }
                    }
                }

                // The reader is closed here, and the connection is closed in the finally.
                reader.Close();
                // Assigned only after the whole scan, so a failure partway through leaves
                // LocationsOut as the empty list from the start.
                LocationsOut = result;

            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadLocations");
            }
            finally
            {
                connection.Close();
            }

            return null;
        }

        /// <summary>
        /// Reads every tblSamplePlans row: SP_ID becomes TestPlanImportId, SP_PC_Name becomes the
        /// name and Active becomes a nullable flag. Row counts from 0 in reader order. Any failure
        /// is logged and the method returns null, so no plans come back.
        /// </summary>
        private List<TestPlanImport> ReadSamplePlans()
        {
            List<TestPlanImport> result = new List<TestPlanImport>();
            string tableName = "tblSamplePlans";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            try
            {
                var fieldList = GetFieldList(tableName);
                var tableFieldIndexSampleId = fieldList.FirstOrDefault(x => x.ColumnName == "SP_ID").Ordinal;
                var tableFieldIndexSamplePlanName = fieldList.FirstOrDefault(x => x.ColumnName == "SP_PC_Name").Ordinal;
                var tableFieldIndexActive = fieldList.FirstOrDefault(x => x.ColumnName == "Active").Ordinal;
                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                int i = 0;
                while (reader.Read())
                {
                    result.Add(new TestPlanImport
                    {
                        Row = i++,
                        TestPlanImportId = this.GetInteger(reader.GetValue(tableFieldIndexSampleId).ToString()).Value,
                        TestPlanName = this.GetDefaultString(reader.GetValue(tableFieldIndexSamplePlanName).ToString()),
                        IsActive = this.GetBoolean(reader.GetValue(tableFieldIndexActive).ToString())
                    });
                }
                reader.Close();
                return result;

            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadSamplePlans");
            }
            finally
            {
                connection.Close();
            }

            return null;
        }

        /// <summary>
        /// Reads one TestMethodImport per tblListSwabTypes row from the SwabType column. Blank
        /// cells are kept as "" here and removed later in CleanupNG3Data. Any failure is logged and
        /// the method returns null.
        /// </summary>
        private List<TestMethodImport> ReadTestMethods()
        {
            List<TestMethodImport> result = new List<TestMethodImport>();
            string tableName = "tblListSwabTypes";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            try
            {
                var fieldList = GetFieldList(tableName);
                var tableFieldIndexSampleType = fieldList.FirstOrDefault(x => x.ColumnName == "SwabType").Ordinal;
                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    result.Add(new TestMethodImport
                    {
                        TestMethodName = this.GetDefaultString(reader.GetValue(tableFieldIndexSampleType).ToString())
                    });
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadTestMethods");
            }
            finally
            {
                connection.Close();
            }

            return null;
        }

        /// <summary>
        /// Turns "" or any text listed in Common.Constants.DataMigrationBlankCell into null. Other
        /// text goes to bool.TryParse, so "TRUE" gives true and "no" gives null.
        /// </summary>
        internal bool? GetBoolean(string value)
        {
            bool parseValue = false;
            if (value == "" || Common.Constants.DataMigrationBlankCell.Contains(value))
            {
                return null;
            }

            if (bool.TryParse(value, out parseValue))
            {
                return parseValue;
            }

            return null;
        }

        /// <summary>
        /// There is no blank-marker check: any text that DateTime.TryParse rejects, "" included,
        /// gives null. TryParse always writes its out value, so the UtcNow start value is never
        /// returned. How day and month are read depends on the current culture.
        /// </summary>
        internal DateTime? GetDefaultDateTime(string value)
        {
            DateTime parseValue = DateTime.UtcNow;
            if (DateTime.TryParse(value, out parseValue))
            {
                return parseValue;
            }
            return null;
        }

        /// <summary>
        /// Maps "pass", "caution" and "fail" to 1, 2 and 3, ignoring case; for example "Caution"
        /// gives 2. Any other text, or null, gives null, which makes the .Value calls in the result
        /// readers throw.
        /// </summary>
        internal short? GetDefaultResultValue(string value)
        {
            if (value != null)
            {
                value = value.ToLower();
            }
            if (value == "pass")
            {
                return 1;
            }
            else if (value == "caution")
            {
                return 2;
            }
            else if (value == "fail")
            {
                return 3;
            }

            return null;
        }

        /// <summary>
        /// Turns null, "", or any text listed in Common.Constants.DataMigrationBlankCell into "".
        /// Other text comes back unchanged and untrimmed, so callers never get null.
        /// </summary>
        internal string GetDefaultString(string value)
        {
            if (!(value == null || value == "" || Common.Constants.DataMigrationBlankCell.Contains(value)))
            {
                return value;
            }
            return "";
        }

        /// <summary>
        /// Blank or marker text gives null. Other text is parsed with the current culture, so
        /// whether "1,5" means 1.5 or 15 depends on the culture's decimal and group separators.
        /// Text that does not parse gives null.
        /// </summary>
        internal double? GetDouble(string value)
        {
            double parseValue = 0;
            if (value == "" || Common.Constants.DataMigrationBlankCell.Contains(value))
            {
                return null;
            }

            if (double.TryParse(value, out parseValue))
            {
                return parseValue;
            }

            return null;
        }

        /// <summary>
        /// Blank or marker text gives null. int.TryParse rejects decimals and values out of range,
        /// so "12" gives 12, while "12.0" and "3000000000" both give null.
        /// </summary>
        internal int? GetInteger(string value)
        {
            int parseValue = 0;
            if (value == "" || Common.Constants.DataMigrationBlankCell.Contains(value))
            {
                return null;
            }

            if (int.TryParse(value, out parseValue))
            {
                return parseValue;
            }

            return null;
        }

        /// <summary>
        /// Works like GetInteger but for the range -32768 to 32767, so "40000" gives null.
        /// </summary>
        internal short? GetShort(string value)
        {
            short parseValue = 0;
            if (value == "" || Common.Constants.DataMigrationBlankCell.Contains(value))
            {
                return null;
            }
            if (short.TryParse(value, out parseValue))
            {
                return parseValue;
            }
            return null;
        }

        /// <summary>
        /// Reads the planned results in Measurement_Points_Local with the same plant filter as
        /// ReadTestPoints. Each skipped plant name is recorded once and becomes one non-fatal log
        /// entry. Results come back only through TestPointsResultsOut. Unlike ReadLocations and
        /// ReadTestPoints, a failure here is rethrown after logging.
        /// </summary>
        private List<TestResultImport> ReadTestPointResults(bool isNewPlant, List<string> dbPlantLocations, List<string> firstLevelMappedLocations, out List<TestResultImport> TestPointsResultsOut, out List<ImportLogContainer> logMessageoutTemp)
        {
            List<TestResultImport> result = new List<TestResultImport>();
            string tableName = "Measurement_Points_Local";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            TestPointsResultsOut = new List<TestResultImport>();
            logMessageoutTemp = new List<ImportLogContainer>(); 
            // Holds the distinct names of skipped plants, in the order first seen; a blank plant
            // appears as "".
            var logMessage = new List<string>();
            try
            {
                var fieldList = GetFieldList(tableName);
                // This table names its threshold columns with a space ("F Value", "P Value"),
                // while tblTestPoints uses an underscore, so the lookups differ between the
                // readers.
                var tableFieldFailThreshold = fieldList.FirstOrDefault(x => x.ColumnName == "F Value").Ordinal;
                var tableFieldPassThreshold = fieldList.FirstOrDefault(x => x.ColumnName == "P Value").Ordinal;

                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "Plant").Ordinal;
                var tableFieldLocation2 = fieldList.FirstOrDefault(x => x.ColumnName == "Department").Ordinal;
                var tableFieldParameter1 = fieldList.FirstOrDefault(x => x.ColumnName == "Chemicals").Ordinal;
                var tableFieldParameter2 = fieldList.FirstOrDefault(x => x.ColumnName == "Cleaning Method").Ordinal;
                var tableFieldParameter3 = fieldList.FirstOrDefault(x => x.ColumnName == "Tools").Ordinal;
                var tableFieldResult = fieldList.FirstOrDefault(x => x.ColumnName == "Result Status").Ordinal;
                var tableFieldResultComment = fieldList.FirstOrDefault(x => x.ColumnName == "Comment Result").Ordinal;
                var tableFieldResultDate = fieldList.FirstOrDefault(x => x.ColumnName == "DateTimeTested").Ordinal;
                var tableFieldResultValue = fieldList.FirstOrDefault(x => x.ColumnName == "Result").Ordinal;
                var tableFieldRetestComment = fieldList.FirstOrDefault(x => x.ColumnName == "Comment Retest").Ordinal;
                var tableFieldRetestResult = fieldList.FirstOrDefault(x => x.ColumnName == "Retest Status").Ordinal;
                var tableFieldRetestResultDate = fieldList.FirstOrDefault(x => x.ColumnName == "DateTimeTested").Ordinal;
                var tableFieldRetestResultValue = fieldList.FirstOrDefault(x => x.ColumnName == "Retest").Ordinal;
                var tableFieldTestMethod = fieldList.FirstOrDefault(x => x.ColumnName == "Test Type").Ordinal;
                var tableFieldTestPlanName = fieldList.FirstOrDefault(x => x.ColumnName == "Sample Plan").Ordinal;
                var tableFieldTestPointName = fieldList.FirstOrDefault(x => x.ColumnName == "Test Point").Ordinal;
                // These two columns are the sources joined into ImportId for each row.
                var tableFieldImportIdxcel = fieldList.FirstOrDefault(x => x.ColumnName == "Xcel Name").Ordinal;
                var tableFieldImportIddate = fieldList.FirstOrDefault(x => x.ColumnName == "Date Time").Ordinal;

                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                int i = 0;
                // The new-plant choice is made once outside the loop here; ReadTestPoints makes it
                // inside the loop for every row.
                if (isNewPlant)
                {
                    while (reader.Read())
                    {
                        // With a new plant, a row is kept only when its normalized plant is not
                        // already in dbPlantLocations; rows of plants that already exist are
                        // skipped and recorded for the log.
                        if (!dbPlantLocations.Contains(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString())))
                        {
                            // Two inputs make .Value throw: a status other than pass, caution or
                            // fail, or a result date that does not parse. The catch then logs it
                            // and rethrows, so ReadMDBSchema fails the whole read. ImportId
                            // joins the "Xcel Name" and "Date Time" texts with no separator, so
                            // "Line7" and "42" give "Line742".
                            result.Add(new TestResultImport
                            {
                                FailThreshold = this.GetInteger(reader.GetValue(tableFieldFailThreshold).ToString()),
                                Location1 = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()),
                                Location2 = this.GetDefaultString(reader.GetValue(tableFieldLocation2).ToString()),
                                Parameter1 = this.GetDefaultString(reader.GetValue(tableFieldParameter1).ToString()),
                                Parameter2 = this.GetDefaultString(reader.GetValue(tableFieldParameter2).ToString()),
                                Parameter3 = this.GetDefaultString(reader.GetValue(tableFieldParameter3).ToString()),
                                PassThreshold = this.GetInteger(reader.GetValue(tableFieldPassThreshold).ToString()),
                                Result = this.GetDefaultResultValue(reader.GetValue(tableFieldResult).ToString()).Value,
                                ResultComment = this.GetDefaultString(reader.GetValue(tableFieldResultComment).ToString()),
                                ResultDate = this.GetDefaultDateTime(reader.GetValue(tableFieldResultDate).ToString()).Value,
                                ResultValue = this.GetDouble(reader.GetValue(tableFieldResultValue).ToString()),
                                RetestComment = this.GetDefaultString(reader.GetValue(tableFieldRetestComment).ToString()),
                                RetestResult = this.GetDefaultResultValue(reader.GetValue(tableFieldRetestResult).ToString()),
                                RetestResultDate = this.GetDefaultDateTime(this.GetDefaultString(reader.GetValue(tableFieldRetestResultDate).ToString())),
                                RetestResultValue = this.GetDouble(reader.GetValue(tableFieldRetestResultValue).ToString()),
                                Row = i++,
                                TestMethod = this.GetDefaultString(reader.GetValue(tableFieldTestMethod).ToString()),
                                TestPlanName = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString()),
                                TestPointName = this.GetDefaultString(reader.GetValue(tableFieldTestPointName).ToString()),
                                ImportId = this.GetDefaultString(reader.GetValue(tableFieldImportIdxcel).ToString()) + this.GetDefaultString(reader.GetValue(tableFieldImportIddate).ToString()),
                            });
                        }
                        else
                        {
                            // Records each skipped plant once, however many rows it has, so the
                            // log gets one entry per plant instead of one per row.
                            if (!logMessage.Contains(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString())))
                            {
                                logMessage.Add(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()));
                            }
                        }
                    }

                    // Each Description is an apostrophe, the plant name, and two resource texts
                    // separated by spaces. IsFatal false marks these entries as warnings.
                    foreach (var message in logMessage)
                    {
                        logMessageoutTemp.Add(new ImportLogContainer
                        {
                            Description = "'" + message + " " + Resources.Messages.NewPlantImport_DataAlreadyPresent + " " + Resources.Messages.NewPlantImport_TestResultFile,
                            IsFatal = false,
                        });
                    }
                }
                else
                {
                    // With an existing plant, a row is kept only when its normalized plant is one
                    // of the mapped first-level locations.
                    while (reader.Read())
                    {
                        if (firstLevelMappedLocations.Contains(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString())))
                        {
                            result.Add(new TestResultImport
                            {
                                FailThreshold = this.GetInteger(reader.GetValue(tableFieldFailThreshold).ToString()),
                                Location1 = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()),
                                Location2 = this.GetDefaultString(reader.GetValue(tableFieldLocation2).ToString()),
                                Parameter1 = this.GetDefaultString(reader.GetValue(tableFieldParameter1).ToString()),
                                Parameter2 = this.GetDefaultString(reader.GetValue(tableFieldParameter2).ToString()),
                                Parameter3 = this.GetDefaultString(reader.GetValue(tableFieldParameter3).ToString()),
                                PassThreshold = this.GetInteger(reader.GetValue(tableFieldPassThreshold).ToString()),
                                Result = this.GetDefaultResultValue(reader.GetValue(tableFieldResult).ToString()).Value,
                                ResultComment = this.GetDefaultString(reader.GetValue(tableFieldResultComment).ToString()),
                                ResultDate = this.GetDefaultDateTime(reader.GetValue(tableFieldResultDate).ToString()).Value,
                                ResultValue = this.GetDouble(reader.GetValue(tableFieldResultValue).ToString()),
                                RetestComment = this.GetDefaultString(reader.GetValue(tableFieldRetestComment).ToString()),
                                RetestResult = this.GetDefaultResultValue(reader.GetValue(tableFieldRetestResult).ToString()),
                                RetestResultDate = this.GetDefaultDateTime(this.GetDefaultString(reader.GetValue(tableFieldRetestResultDate).ToString())),
                                RetestResultValue = this.GetDouble(reader.GetValue(tableFieldRetestResultValue).ToString()),
                                Row = i++,
                                TestMethod = this.GetDefaultString(reader.GetValue(tableFieldTestMethod).ToString()),
                                TestPlanName = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString()),
                                TestPointName = this.GetDefaultString(reader.GetValue(tableFieldTestPointName).ToString()),
                                ImportId = this.GetDefaultString(reader.GetValue(tableFieldImportIdxcel).ToString()) + this.GetDefaultString(reader.GetValue(tableFieldImportIddate).ToString()),
                            });
                        }
                        else
                        {
                            // Plants outside the mapped list are recorded once each, in the same
                            // way as the new-plant branch.
                            if (!logMessage.Contains(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString())))
                            {
                                logMessage.Add(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()));
                            }
                        }
                    }

                    foreach (var message in logMessage)
                    {
                        // This branch uses the PlantImport_NotacessPresent resource instead of the
                        // "already present" one, so the two cases give different messages.
                        logMessageoutTemp.Add(new ImportLogContainer
                        {
                            Description = "'" + message + " " + Resources.Messages.PlantImport_NotacessPresent + " " + Resources.Messages.NewPlantImport_TestResultFile,
                            IsFatal = false,
                        });
                    }
                }

                reader.Close();
                // Assigned only after the scan completes; when an exception occurs, nothing is
                // returned because the catch rethrows.
                TestPointsResultsOut = result;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadTestPointResults");
                // Rethrowing sends the error to ReadMDBSchema, whose catch returns null; the
                // finally still closes this connection first.
                throw;
            }
            finally
            {
                connection.Close();
            }

            return null;
        }

        /// <summary>
        /// Reads unplanned results from Measurement_Points_Local_Unplanned with no plant filter.
        /// Field parsing matches ReadTestPointResults, and a failure is logged and rethrown.
        /// </summary>
        private List<TestResultImport> ReadAdHocResults()
        {
            List<TestResultImport> result = new List<TestResultImport>();
            string tableName = "Measurement_Points_Local_Unplanned";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            try
            {
                // The unplanned table uses the same column names as Measurement_Points_Local, so
                // the lookups below mirror ReadTestPointResults field for field.
                var fieldList = GetFieldList(tableName);
                var tableFieldFailThreshold = fieldList.FirstOrDefault(x => x.ColumnName == "F Value").Ordinal;
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "Plant").Ordinal;
                var tableFieldLocation2 = fieldList.FirstOrDefault(x => x.ColumnName == "Department").Ordinal;
                var tableFieldParameter1 = fieldList.FirstOrDefault(x => x.ColumnName == "Chemicals").Ordinal;
                var tableFieldParameter2 = fieldList.FirstOrDefault(x => x.ColumnName == "Cleaning Method").Ordinal;
                var tableFieldParameter3 = fieldList.FirstOrDefault(x => x.ColumnName == "Tools").Ordinal;
                var tableFieldPassThreshold = fieldList.FirstOrDefault(x => x.ColumnName == "P Value").Ordinal;
                var tableFieldResult = fieldList.FirstOrDefault(x => x.ColumnName == "Result Status").Ordinal;
                var tableFieldResultComment = fieldList.FirstOrDefault(x => x.ColumnName == "Comment Result").Ordinal;
                var tableFieldResultDate = fieldList.FirstOrDefault(x => x.ColumnName == "DateTimeTested").Ordinal;
                var tableFieldResultValue = fieldList.FirstOrDefault(x => x.ColumnName == "Result").Ordinal;
                var tableFieldRetestComment = fieldList.FirstOrDefault(x => x.ColumnName == "Comment Retest").Ordinal;
                var tableFieldRetestResult = fieldList.FirstOrDefault(x => x.ColumnName == "Retest Status").Ordinal;
                var tableFieldRetestResultDate = fieldList.FirstOrDefault(x => x.ColumnName == "DateTimeTested").Ordinal;
                var tableFieldRetestResultValue = fieldList.FirstOrDefault(x => x.ColumnName == "Retest").Ordinal;
                var tableFieldTestMethod = fieldList.FirstOrDefault(x => x.ColumnName == "Test Type").Ordinal;
                var tableFieldTestPlanName = fieldList.FirstOrDefault(x => x.ColumnName == "Sample Plan").Ordinal;
                var tableFieldTestPointName = fieldList.FirstOrDefault(x => x.ColumnName == "Test Point").Ordinal;
                var tableFieldImportIdxcel = fieldList.FirstOrDefault(x => x.ColumnName == "Xcel Name").Ordinal;
                var tableFieldImportIddate = fieldList.FirstOrDefault(x => x.ColumnName == "Date Time").Ordinal;
                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                // Row counts from 0 for this table on its own, so a value may repeat a Row number
                // used in the planned results.
                int i = 0;
                while (reader.Read())
                {
                    result.Add(new TestResultImport
                    {
                        FailThreshold = this.GetInteger(reader.GetValue(tableFieldFailThreshold).ToString()),
                        Location1 = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()),
                        Location2 = this.GetDefaultString(reader.GetValue(tableFieldLocation2).ToString()),
                        Parameter1 = this.GetDefaultString(reader.GetValue(tableFieldParameter1).ToString()),
                        Parameter2 = this.GetDefaultString(reader.GetValue(tableFieldParameter2).ToString()),
                        Parameter3 = this.GetDefaultString(reader.GetValue(tableFieldParameter3).ToString()),
                        PassThreshold = this.GetInteger(reader.GetValue(tableFieldPassThreshold).ToString()),
                        Result = this.GetDefaultResultValue(reader.GetValue(tableFieldResult).ToString()).Value,
                        ResultComment = this.GetDefaultString(reader.GetValue(tableFieldResultComment).ToString()),
                        ResultDate = this.GetDefaultDateTime(reader.GetValue(tableFieldResultDate).ToString()).Value,
                        ResultValue = this.GetDouble(reader.GetValue(tableFieldResultValue).ToString()),
                        RetestComment = this.GetDefaultString(reader.GetValue(tableFieldRetestComment).ToString()),
                        RetestResult = this.GetDefaultResultValue(reader.GetValue(tableFieldRetestResult).ToString()),
                        RetestResultDate = this.GetDefaultDateTime(this.GetDefaultString(reader.GetValue(tableFieldRetestResultDate).ToString())),
                        RetestResultValue = this.GetDouble(reader.GetValue(tableFieldRetestResultValue).ToString()),
                        Row = i++,
                        TestMethod = this.GetDefaultString(reader.GetValue(tableFieldTestMethod).ToString()),
                        TestPlanName = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString()),
                        TestPointName = this.GetDefaultString(reader.GetValue(tableFieldTestPointName).ToString()),
                        ImportId = this.GetDefaultString(reader.GetValue(tableFieldImportIdxcel).ToString()) + this.GetDefaultString(reader.GetValue(tableFieldImportIddate).ToString()),
                    });
                }

                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadAdHocResults");
                throw;
            }
            finally
            {
                connection.Close();
            }

            return null;
        }

        /// <summary>
        /// Reads tblTestPoints rows with the same new-plant and existing-plant filtering as
        /// ReadTestPointResults, and builds one non-fatal log entry per skipped plant. Test points
        /// come back only through TestPointsOut. A failure is logged and swallowed, which leaves
        /// the out lists as the empty lists set at the start.
        /// </summary>
        private List<TestPointImport> ReadTestPoints(bool isNewPlant, List<string> dbPlantLocations, List<string> firstLevelMappedLocations, out List<TestPointImport> TestPointsOut, out List<ImportLogContainer> logMessageoutTemp)
        {
            List<TestPointImport> result = new List<TestPointImport>();
            string tableName = "tblTestPoints";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            TestPointsOut = new List<TestPointImport>();
            logMessageoutTemp = new List<ImportLogContainer>(); 
            var logMessage = new List<string>();
            try
            {
                var fieldList = GetFieldList(tableName);
                // This table names its columns with underscores and prefixes (TP_Plant,
                // SP_PC_Name). The name match is exact, so TP_PC_NAME must appear in upper case in
                // the file.
                var tableFieldFailThreshold = fieldList.FirstOrDefault(x => x.ColumnName == "F_Value").Ordinal;
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "TP_Plant").Ordinal;
                var tableFieldLocation2 = fieldList.FirstOrDefault(x => x.ColumnName == "TP_Department").Ordinal;
                var tableFieldParameter1 = fieldList.FirstOrDefault(x => x.ColumnName == "Chemicals").Ordinal;
                var tableFieldParameter2 = fieldList.FirstOrDefault(x => x.ColumnName == "CleaningMethods").Ordinal;
                var tableFieldParameter3 = fieldList.FirstOrDefault(x => x.ColumnName == "Tools").Ordinal;
                var tableFieldPassThreshold = fieldList.FirstOrDefault(x => x.ColumnName == "P_Value").Ordinal;
                var tableFieldTestMethod = fieldList.FirstOrDefault(x => x.ColumnName == "SwabType").Ordinal;
                var tableFieldTestPlanName = fieldList.FirstOrDefault(x => x.ColumnName == "SP_PC_Name").Ordinal;
                var tableFieldTestPointID = fieldList.FirstOrDefault(x => x.ColumnName == "TP_ID").Ordinal;
                var tableFieldTestPointName = fieldList.FirstOrDefault(x => x.ColumnName == "TP_PC_NAME").Ordinal;
                var tableFieldSampleOrder = fieldList.FirstOrDefault(x => x.ColumnName == "Sample_Order").Ordinal;
                // The Flag column supplies IsActive and is converted through GetBoolean.
                var tableFieldIsActive = fieldList.FirstOrDefault(x => x.ColumnName == "Flag").Ordinal;

                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                // Row counts only the rows kept, so it gives each point's position in the output
                // list, not its row number in the file.
                int i = 0;
                while (reader.Read())
                {
                    // The filter choice is made per row here, but gives the same outcome as
                    // choosing once before the loop.
                    if (isNewPlant)
                    {
                        if (!dbPlantLocations.Contains(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString())))
                        {
                            result.Add(new TestPointImport
                            {
                                Description = "",
                                FailThreshold = this.GetInteger(reader.GetValue(tableFieldFailThreshold).ToString()),
                                IsActive = this.GetBoolean(reader.GetValue(tableFieldIsActive).ToString()),
                                Location1 = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()),
                                Location2 = this.GetDefaultString(reader.GetValue(tableFieldLocation2).ToString()),
                                Parameter1 = this.GetDefaultString(reader.GetValue(tableFieldParameter1).ToString()),
                                Parameter2 = this.GetDefaultString(reader.GetValue(tableFieldParameter2).ToString()),
                                Parameter3 = this.GetDefaultString(reader.GetValue(tableFieldParameter3).ToString()),
                                PassThreshold = this.GetInteger(reader.GetValue(tableFieldPassThreshold).ToString()),
                                Row = i++,
                                SampleOrder = this.GetShort(reader.GetValue(tableFieldSampleOrder).ToString()),
                                TestMethod = this.GetDefaultString(reader.GetValue(tableFieldTestMethod).ToString()),
                                TestPlanName = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString()),
                                TestPointId = this.GetInteger(reader.GetValue(tableFieldTestPointID).ToString()),
                                TestPointName = this.GetDefaultString(reader.GetValue(tableFieldTestPointName).ToString()),
                            });
                        }
                        else
                        {
                            if (!logMessage.Contains(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString())))
                            {
                                logMessage.Add(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()));
                            }
                        }
                    }
                    else
                    {
                        if (firstLevelMappedLocations.Contains(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString())))
                        {
                            result.Add(new TestPointImport
                            {
                                Description = "",
                                FailThreshold = this.GetInteger(reader.GetValue(tableFieldFailThreshold).ToString()),
                                IsActive = this.GetBoolean(reader.GetValue(tableFieldIsActive).ToString()),
                                Location1 = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()),
                                Location2 = this.GetDefaultString(reader.GetValue(tableFieldLocation2).ToString()),
                                Parameter1 = this.GetDefaultString(reader.GetValue(tableFieldParameter1).ToString()),
                                Parameter2 = this.GetDefaultString(reader.GetValue(tableFieldParameter2).ToString()),
                                Parameter3 = this.GetDefaultString(reader.GetValue(tableFieldParameter3).ToString()),
                                PassThreshold = this.GetInteger(reader.GetValue(tableFieldPassThreshold).ToString()),
                                Row = i++,
                                SampleOrder = this.GetShort(reader.GetValue(tableFieldSampleOrder).ToString()),
                                TestMethod = this.GetDefaultString(reader.GetValue(tableFieldTestMethod).ToString()),
                                TestPlanName = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString()),
                                TestPointId = this.GetInteger(reader.GetValue(tableFieldTestPointID).ToString()),
                                TestPointName = this.GetDefaultString(reader.GetValue(tableFieldTestPointName).ToString()),
                            });
                        }
                        else
                        {
                            if (!logMessage.Contains(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString())))
                            {
                                logMessage.Add(this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()));
                            }
                        }
                    }
                    
                }
                // The log text depends on the mode again: "already present" for a new plant and
                // "not accessible" otherwise, each followed by the test point file resource.
                if (isNewPlant)
                {
                    foreach (var message in logMessage)
                    {
                        logMessageoutTemp.Add(new ImportLogContainer
                        {
                            Description = "'" + message + " " + Resources.Messages.NewPlantImport_DataAlreadyPresent + " " + Resources.Messages.NewPlantImport_TestPointFile,
                            IsFatal = false,
                        });
                    }
                }
                else
                {
                    foreach (var message in logMessage)
                    {
                        logMessageoutTemp.Add(new ImportLogContainer
                        {
                            Description = "'" + message + " " + Resources.Messages.PlantImport_NotacessPresent + " " + Resources.Messages.NewPlantImport_TestPointFile,
                            IsFatal = false,
                        });
                    }
                }
                reader.Close();
                // Assigned only after the scan and the log entries are built, so a failure
                // anywhere before this point leaves the out list empty.
                TestPointsOut = result;
            }
            catch (Exception ex)
            {
                // Swallowing the error lets ReadMDBSchema go on with no test points;
                // CleanupNG3Data will then remove every planned result.
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadTestPoints");
            }
            finally
            {
                connection.Close();
            }

            return null;
        }


        /// <summary>
        /// Returns true when at least one of three tables holds more than one distinct non-blank
        /// plant name. Each table is counted on its own, so plant A only in test points and plant B
        /// only in results gives false. When isNewPlant is false, the first two checks collect no
        /// names, so only the unplanned table can make this true.
        /// </summary>
        public bool ReadMDBSchemaMultiplePlants(bool isNewPlant)
        {
            bool isMultiplePlant = false;
            try
            {
                // All three checks always run, each opening the file again, even when an earlier
                // one already returned true.
                bool isTestPoints = ReadTestPointsMultiplePlants(isNewPlant);
                bool isTestPointsResult = ReadTestPointResultsMultiplePlants(isNewPlant);
                bool isAdhocResults = ReadAdHocResultsMultiplePlants();

                // Equivalent to returning the OR of the three results.
                if (!isTestPoints && !isTestPointsResult && !isAdhocResults)
                {
                    isMultiplePlant = false;
                }
                else
                {
                    isMultiplePlant = true;
                }
            }
            catch (Exception ex)
            {
                // The helpers catch their own read errors, so this catch mainly sees a
                // connection.Open failure, which each helper makes outside its try. In that case
                // the method returns false.
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadMDBSchemaMultiplePlants");
                return false;

            }
            return isMultiplePlant;
        }

        /// <summary>
        /// Collects the non-blank TP_Plant values only when isNewPlant is true. It returns true
        /// when they hold more than one distinct name, and false otherwise, after a failure
        /// included.
        /// </summary>
        private bool ReadTestPointsMultiplePlants(bool isNewPlant)
        {

            string tableName = "tblTestPoints";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            var plantColumnDistictName = new List<string>();
            bool isMultiplePlantTemp = false;
            try
            {
                var fieldList = GetFieldList(tableName);
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "TP_Plant").Ordinal;
                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    if (isNewPlant)
                    {
                        string tempPlantName = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString());
                        // Plant cells that are blank or hold a blank marker are not counted, so a
                        // table with one real plant and some empty cells still gives false.
                        if (tempPlantName != "" && tempPlantName != null)
                        {
                            plantColumnDistictName.Add(tempPlantName);
                        }
                    }
                }
                reader.Close();
                // Distinct compares exactly, so "North" and "north" count as two plants and give
                // true.
                if (plantColumnDistictName.Distinct().ToList().Count > 1)
                {
                    isMultiplePlantTemp = true;
                }
                else
                {
                    isMultiplePlantTemp = false;
                }

                return isMultiplePlantTemp;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadTestPointsMultiplePlantsCheck");
            }
            finally
            {
                connection.Close();
            }

            return isMultiplePlantTemp;
        }

        /// <summary>
        /// Same check as ReadTestPointsMultiplePlants on the Plant column of
        /// Measurement_Points_Local. The isNewPlant test sits outside the loop, so when it is false
        /// no rows are read and the result is false.
        /// </summary>
        private bool ReadTestPointResultsMultiplePlants(bool isNewPlant)
        {
            string tableName = "Measurement_Points_Local";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            var plantColumnDistictName = new List<string>();
            bool isMultiplePlantTemp = false;
            try
            {
                var fieldList = GetFieldList(tableName);
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "Plant").Ordinal;

                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                if (isNewPlant)
                {
                    while (reader.Read())
                    {
                        string tempPlantName = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString());
                        if (tempPlantName != "" && tempPlantName != null)
                        {
                            plantColumnDistictName.Add(tempPlantName);
                        }
                    }
                }

                reader.Close();
                if (plantColumnDistictName.Distinct().ToList().Count > 1)
                {
                    isMultiplePlantTemp = true;
                }
                else
                {
                    isMultiplePlantTemp = false;
                }

                
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadTestPointResultsMultiplePlants");
            }
            finally
            {
                connection.Close();
            }

            return isMultiplePlantTemp;
        }

        /// <summary>
        /// Same distinct-plant count for the unplanned table, with no isNewPlant condition, so it
        /// runs in both modes.
        /// </summary>
        private bool ReadAdHocResultsMultiplePlants()
        {
            var plantColumnDistictName = new List<string>();
            bool isMultiplePlantTemp = false;
            string tableName = "Measurement_Points_Local_Unplanned";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            try
            {
                var fieldList = GetFieldList(tableName);
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "Plant").Ordinal;

                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    string tempPlantName = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString());
                    if (tempPlantName != "" && tempPlantName != null)
                    {
                        plantColumnDistictName.Add(tempPlantName);
                    }
                }

                reader.Close();

                if (plantColumnDistictName.Distinct().ToList().Count > 1)
                {
                    isMultiplePlantTemp = true;
                }
                else
                {
                    isMultiplePlantTemp = false;
                }
                return isMultiplePlantTemp;
            }
            catch (Exception ex)
            {
                // The tag reuses "ReadAdHocResults", so log entries from this check and from the
                // ad hoc reader carry the same method name.
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadAdHocResults");
            }
            finally
            {
                connection.Close();
            }

            return isMultiplePlantTemp;
        }

        /// <summary>
        /// Returns the plant names from the file that already exist in dbPlantLocations: test
        /// points first, then planned results, then unplanned results. One entry is made per
        /// matching row, with no deduplication, so a plant with 3 test points and 2 results appears
        /// 5 times. When isNewPlant is false, only the unplanned table adds names. The method
        /// returns null if a connection cannot be opened.
        /// </summary>
        public List<string> ReadExistMDBSchemaMultiplePlants(bool isNewPlant, List<string> dbPlantLocations)
        {
            List<string> result = new List<string>();
            try
            {
                var tempTestPoints = ReadExistTestPointsMultiplePlants(isNewPlant, dbPlantLocations);
                var tempTestPointsResult = ReadExistTestPointResultsMultiplePlants(isNewPlant, dbPlantLocations);
                var tempAdHocResult = ReadExistAdHocResultsMultiplePlants(dbPlantLocations);

                // Concat keeps every duplicate and the table order; callers that need distinct
                // names must remove repeats themselves.
                result = tempTestPoints.Concat(tempTestPointsResult).Concat(tempAdHocResult).ToList();
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadMDBSchemaMultiplePlants");
                return null;

            }
            return result;
        }

        /// <summary>
        /// Adds TP_Plant once per row when the name is non-blank and already in dbPlantLocations,
        /// compared exactly. When isNewPlant is false, it returns an empty list. After a failure,
        /// it returns the names gathered so far.
        /// </summary>
        private List<string> ReadExistTestPointsMultiplePlants(bool isNewPlant, List<string> dbPlantLocations)
        {

           
            string tableName = "tblTestPoints";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            var existPlantList = new List<string>();
            try
            {
                var fieldList = GetFieldList(tableName);
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "TP_Plant").Ordinal;
                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    if (isNewPlant)
                    {
                        string tempPlantName = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString());
                        if (tempPlantName != "" && tempPlantName != null)
                        {
                            if(dbPlantLocations.Contains(tempPlantName))
                            {
                                existPlantList.Add(tempPlantName);
                            }
                        }
                    }
                }
                reader.Close();

                return existPlantList;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadTestPointsMultiplePlantsCheck");
            }
            finally
            {
                connection.Close();
            }

            return existPlantList;
        }

        /// <summary>
        /// Same existence scan on the Plant column of Measurement_Points_Local; rows are read only
        /// when isNewPlant is true.
        /// </summary>
        private List<string> ReadExistTestPointResultsMultiplePlants(bool isNewPlant, List<string> dbPlantLocations)
        {
            string tableName = "Measurement_Points_Local";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            var existPlantList = new List<string>();
            try
            {
                var fieldList = GetFieldList(tableName);
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "Plant").Ordinal;

                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                if (isNewPlant)
                {
                    while (reader.Read())
                    {
                        string tempPlantName = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString());
                        if (tempPlantName != "" && tempPlantName != null)
                        {
                            if (dbPlantLocations.Contains(tempPlantName))
                            {
                                existPlantList.Add(tempPlantName);
                            }
                        }
                    }
                }

                reader.Close();
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadTestPointResultsMultiplePlants");
            }
            finally
            {
                connection.Close();
            }

            return existPlantList;
        }

        /// <summary>
        /// Same existence scan on the unplanned table, with no mode condition, so it contributes
        /// names in both modes.
        /// </summary>
        private List<string> ReadExistAdHocResultsMultiplePlants(List<string> dbPlantLocations)
        {
            var existPlantList = new List<string>();
            string tableName = "Measurement_Points_Local_Unplanned";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            try
            {
                var fieldList = GetFieldList(tableName);
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "Plant").Ordinal;

                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    string tempPlantName = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString());
                    if (tempPlantName != "" && tempPlantName != null)
                    {
                        if (dbPlantLocations.Contains(tempPlantName))
                        {
                            existPlantList.Add(tempPlantName);
                        }
                    }
                }

                reader.Close();
                return existPlantList;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadAdHocResults");
            }
            finally
            {
                connection.Close();
            }

            return existPlantList;
        }

        /// <summary>
        /// Merges three sample-plan checks. The flag is true when any table has a plan that clashes
        /// with the organization's stored plans. The dictionary maps each plan name the
        /// organization does not store for that plant to a plant name. When Sample_ID is missing
        /// from tblTestPoints or Measurement_Points_Local, the dictionary holds the marker pair
        /// "Sample_ID" to "Sample_ID". If a check throws, the result is false with a null
        /// dictionary.
        /// </summary>
        public Tuple<bool, Dictionary<string, string>> ReadMDBSchemaMultipleSamplePlants(bool isNewPlant, int organizationId)
        {
            bool isMultiplePlan = false;
            Dictionary<string, string> requiredSamplePlan = new Dictionary<string, string>();
            Tuple<bool, Dictionary<string, string>> final = new Tuple<bool, Dictionary<string, string>>(false, null);

            try
            {
                Tuple<bool, Dictionary<string, string>> isTestPoints = ReadTestPointsMultipleSamplePlants(isNewPlant, organizationId);
                Tuple<bool, Dictionary<string, string>> isTestPointsResult = ReadTestPointResultsMultipleSamplePlants(isNewPlant, organizationId);
                Tuple<bool, Dictionary<string, string>> isAdhocResults = ReadAdHocResultsMultipleSamplePlants(organizationId);

                // Equivalent to an OR of the three flags; a single conflicting table is enough.
                if (isTestPoints.Item1 || isTestPointsResult.Item1 || isAdhocResults.Item1)
                {
                    isMultiplePlan = true;
                }
                else
                {
                    isMultiplePlan = false;
                }

                // Union drops pairs that match in both key and value. Suppose two tables name the
                // same missing plan with different plants. Grouping by plan name then keeps the
                // first plant seen, in table order.
                if (isTestPoints.Item2.Count != 0 || isTestPointsResult.Item2.Count != 0 || isAdhocResults.Item2.Count != 0)
                {
                    var concatData = isTestPoints.Item2.Union(isTestPointsResult.Item2).Union(isAdhocResults.Item2);
                    requiredSamplePlan = concatData.GroupBy(x => x.Key).ToDictionary(g => g.Key, g => g.First().Value);
                }

                // When no table reports a missing plan, requiredSamplePlan stays the empty
                // dictionary created at the start, so callers get an empty dictionary, not null.
                final = new Tuple<bool, Dictionary<string, string>>(isMultiplePlan, requiredSamplePlan);
            }
            catch (Exception ex)
            {
                // Only an exception that escapes a check reaches here, typically a failed
                // connection.Open. The method then returns the initial (false, null) tuple, so
                // Item2 can be null.
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadMDBSchemaMultiplePlants");

            }
            return final;
        }

        /// <summary>
        /// Checks tblTestPoints plans against the organization's stored plans. It gathers rows with
        /// a non-blank plant and plan whose Sample_ID is not 0, and rows are read only when
        /// isNewPlant is true. Each row is looked up by location ID and plan name: a row with a
        /// stored match joins the conflict check, and the name of one without a match is recorded
        /// as required. The flag is true when matched rows share a plan name and either differ in
        /// ID at the same plant, or share the ID at different plants.
        /// </summary>
        private Tuple<bool, Dictionary<string, string>> ReadTestPointsMultipleSamplePlants(bool isNewPlant, int organizationId)
        {

            string tableName = "tblTestPoints";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            var plantColumnDistictName = new List<bool>();
            var samplePlanColumnLocation = new List<checkMultipleSamplePlans>();
            var requiredSamplePlan = new Dictionary<string, string>();
            List<TestPointImport> result = new List<TestPointImport>();
            Tuple<bool, Dictionary<string, string>> final = new Tuple<bool, Dictionary<string, string>>(false, null);
            try
            {
                var fieldList = GetFieldList(tableName);
                // The column name must match "Sample_ID" exactly; ModifyTestPoints adds it under
                // that name.
                if (fieldList.ToList().Where(x => x.ColumnName == "Sample_ID").ToList().Count == 0)
                {
                    // A marker entry tells the caller the column is missing. The flag is false and
                    // no rows are read.
                    requiredSamplePlan.Add("Sample_ID", "Sample_ID");
                    final = new Tuple<bool, Dictionary<string, string>>(false, requiredSamplePlan);
                    return final;
                }

                int i = 0;
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "TP_Plant").Ordinal;
                var tableFieldTestPlanName = fieldList.FirstOrDefault(x => x.ColumnName == "SP_PC_Name").Ordinal;
                var tableFieldSampleId = fieldList.FirstOrDefault(x => x.ColumnName == "Sample_ID").Ordinal;
                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    if (isNewPlant)
                    {
                        string tempPlantName = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString());
                        string tempSamplePlan = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString());
                        int? tempSampleId = this.GetInteger(reader.GetValue(tableFieldSampleId).ToString());
                        // Rows with a blank plant or plan name take no part in either check.
                        if (tempPlantName != "" && tempSamplePlan != "")
                        {
                            // A blank Sample_ID parses to null, and null != 0 is true, so such
                            // rows are kept with a null SampleId. Only a cell holding exactly 0 is
                            // skipped.
                            if (tempSampleId != 0)
                            {

                                result.Add(new TestPointImport
                                {
                                    Description = "",
                                    Location1 = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()),
                                    Row = i++,
                                    TestPlanName = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString()),
                                    SampleId = this.GetShort(reader.GetValue(tableFieldSampleId).ToString()),
                                });

                            }
                        }
                    }
                }
                reader.Close();

                // Stored plans are fetched once per call, while GetLocationId is called once for
                // each row collected.
                var migrationDb = new DataMigration();
                var dataFromDb = migrationDb.GetDBSamplePlans(organizationId);

                for (int tableInsertData = 0; tableInsertData < result.Count; tableInsertData++)
                {
                    var PlanName = result[tableInsertData].TestPlanName;
                    var Location = result[tableInsertData].Location1;
                    var locId = migrationDb.GetLocationId(Location);
                    // Selects stored plans at the row's location ID whose name matches exactly, so
                    // count is empty when the organization lacks that plan at that plant.
                    var count = dataFromDb.Where(x => x.LocationId == locId && x.TestPlanName == PlanName).Select(c => c.TestPlanName).ToList();

                    if (count.Contains(PlanName))
                    {
                        samplePlanColumnLocation.Add(new checkMultipleSamplePlans { Location = result[tableInsertData].Location1, SamplePlanId = result[tableInsertData].SampleId == null ? (int?)null : (int?)result[tableInsertData].SampleId, SamplePlanName = result[tableInsertData].TestPlanName });
                    }
                    else if (!requiredSamplePlan.ContainsKey(PlanName))
                    {
                        requiredSamplePlan.Add(PlanName, Location);
                    }
                }

                // The copy lets the list be joined with itself, pairing every matched row with
                // every matched row of the same plan name, itself included.
                var samplePlanColumnLocationNew = samplePlanColumnLocation.ToList();
                // Same plan at the same plant with different IDs. For example, plan "Daily" at
                // plant A with IDs 3 and 5 is flagged. Null and 3 also differ, while a self-pair
                // never does.
                var first = samplePlanColumnLocation.Join(
                      samplePlanColumnLocationNew,
                      first1 => first1.SamplePlanName,
                      second => second.SamplePlanName,
                      (first1, second) => new
                      {
                          first = first1,
                          second = second
                      }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location == a.second.Location && a.first.SamplePlanId != a.second.SamplePlanId)
                       .Select(a => a.first).ToList();

                if (first.Count > 0)
                {
                    plantColumnDistictName.Add(true);
                }

                // Same plan and ID at different plants. For example, "Daily" with ID 3 at both A
                // and B is flagged. Only rows that matched a stored plan take part.
                var secondMatches = samplePlanColumnLocation.Join(
                      samplePlanColumnLocationNew,
                      first1 => first1.SamplePlanName,
                      second => second.SamplePlanName,
                      (first1, second) => new
                      {
                          first = first1,
                          second = second
                      }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location != a.second.Location && a.first.SamplePlanId == a.second.SamplePlanId)
                     .Select(a => a.first).ToList();

                if (secondMatches.Count > 0)
                {
                    plantColumnDistictName.Add(true);
                }

                // The list is used only as a counter, so the flag is true when either join found
                // at least one pair.
                bool isSamePlantOrNotTemp = false;
                if (plantColumnDistictName.Count > 0)
                {
                    isSamePlantOrNotTemp = true;
                }
                else
                {
                    isSamePlantOrNotTemp = false;
                }

                return new Tuple<bool, Dictionary<string, string>>(isSamePlantOrNotTemp, requiredSamplePlan);
            }
            catch (Exception ex)
            {
                // After a logged failure, execution reaches the code below, which reports whatever
                // flags and required plans were gathered before the error.
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadTestPointsMultiplePlantsCheck");
            }
            finally
            {
                connection.Close();
            }

            final = new Tuple<bool, Dictionary<string, string>>(plantColumnDistictName.Count > 0, requiredSamplePlan);
            return final;
        }

        /// <summary>
        /// Same sample-plan check as ReadTestPointsMultipleSamplePlants, but on
        /// Measurement_Points_Local, with Plant and "Sample Plan" as the plant and plan columns.
        /// When isNewPlant is false, no rows are read, so the result is false with an empty
        /// dictionary unless the Sample_ID marker applies.
        /// </summary>
        private Tuple<bool, Dictionary<string, string>> ReadTestPointResultsMultipleSamplePlants(bool isNewPlant, int organizationId)
        {
            string tableName = "Measurement_Points_Local";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            var plantColumnDistictName = new List<bool>();
            var samplePlanColumnLocation = new List<checkMultipleSamplePlans>();
            var requiredSamplePlan = new Dictionary<string, string>();
            List<TestPointImport> result = new List<TestPointImport>();
            Tuple<bool, Dictionary<string, string>> final = new Tuple<bool, Dictionary<string, string>>(false, null);
            try
            {
                var fieldList = GetFieldList(tableName);
                if (fieldList.ToList().Where(x => x.ColumnName == "Sample_ID").ToList().Count == 0)
                {
                    requiredSamplePlan.Add("Sample_ID", "Sample_ID");
                    final = new Tuple<bool, Dictionary<string, string>>(false, requiredSamplePlan);
                    return final;
                }

                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "Plant").Ordinal;
                var tableFieldTestPlanName = fieldList.FirstOrDefault(x => x.ColumnName == "Sample Plan").Ordinal;
                var tableFieldSampleId = fieldList.FirstOrDefault(x => x.ColumnName == "Sample_ID").Ordinal;
                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                int i = 0;
                // The mode test sits outside the loop, so nothing is collected when isNewPlant is
                // false.
                if (isNewPlant)
                {
                    while (reader.Read())
                    {
                        string tempPlantName = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString());
                        string tempSamplePlan = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString());
                        int? tempSampleId = this.GetInteger(reader.GetValue(tableFieldSampleId).ToString());
                        if (tempPlantName != "" && tempSamplePlan != "")
                        {
                            // As in the test point check, a blank Sample_ID gives null and passes
                            // this test; only exactly 0 is skipped.
                            if (tempSampleId != 0)
                            {
                                result.Add(new TestPointImport
                                {
                                    Description = "",
                                    Location1 = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()),
                                    Row = i++,
                                    TestPlanName = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString()),
                                    SampleId = this.GetShort(reader.GetValue(tableFieldSampleId).ToString()),

                                });

                            }
                        }
                    }
                }

                reader.Close();

                var migrationDb = new DataMigration();
                var dataFromDb = migrationDb.GetDBSamplePlans(organizationId);

                for (int tableInsertData = 0; tableInsertData < result.Count; tableInsertData++)
                {
                    var PlanName = result[tableInsertData].TestPlanName;
                    var Location = result[tableInsertData].Location1;
                    var locId = migrationDb.GetLocationId(Location);
                    var count = dataFromDb.Where(x => x.LocationId == locId && x.TestPlanName == PlanName).Select(c => c.TestPlanName).ToList();

                    // Rows whose plan is stored for that plant go to the conflict check; the
                    // others record their plan as required, keeping the first plant seen for each
                    // name.
                    if (count.Contains(PlanName))
                    {
                        samplePlanColumnLocation.Add(new checkMultipleSamplePlans { Location = result[tableInsertData].Location1, SamplePlanId = result[tableInsertData].SampleId == null ? (int?)null : (int?)result[tableInsertData].SampleId, SamplePlanName = result[tableInsertData].TestPlanName });
                    }
                    else if (!requiredSamplePlan.ContainsKey(PlanName))
                    {
                        requiredSamplePlan.Add(PlanName, Location);
                    }
                }

                // Both joins below pair matched rows of the same plan name, as in the test point
                // check.
                var samplePlanColumnLocationNew = samplePlanColumnLocation.ToList();
                var first = samplePlanColumnLocation.Join(
                      samplePlanColumnLocationNew,
                      first1 => first1.SamplePlanName,
                      second => second.SamplePlanName,
                      (first1, second) => new
                      {
                          first = first1,
                          second = second
                      }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location == a.second.Location && a.first.SamplePlanId != a.second.SamplePlanId)
                       .Select(a => a.first).ToList();

                if (first.Count > 0)
                {
                    plantColumnDistictName.Add(true);
                }

                var secondMatches = samplePlanColumnLocation.Join(
                      samplePlanColumnLocationNew,
                      first1 => first1.SamplePlanName,
                      second => second.SamplePlanName,
                      (first1, second) => new
                      {
                          first = first1,
                          second = second
                      }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location != a.second.Location && a.first.SamplePlanId == a.second.SamplePlanId)
                     .Select(a => a.first).ToList();

                if (secondMatches.Count > 0)
                {
                    plantColumnDistictName.Add(true);
                }

                bool isSamePlantOrNotTemp = false;
                if (plantColumnDistictName.Count > 0)
                {
                    isSamePlantOrNotTemp = true;
                }
                else
                {
                    isSamePlantOrNotTemp = false;
                }

                return new Tuple<bool, Dictionary<string, string>>(isSamePlantOrNotTemp, requiredSamplePlan);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadTestPointResultsMultiplePlants");
            }
            finally
            {
                connection.Close();
            }

            final = new Tuple<bool, Dictionary<string, string>>(plantColumnDistictName.Count > 0, requiredSamplePlan);
            return final;
        }

        /// <summary>
        /// Same sample-plan check on the unplanned table, with no isNewPlant condition and no
        /// Sample_ID precheck, so a missing column is never reported through the marker entry. An
        /// error is logged, and the flags and required plans gathered so far are returned.
        /// </summary>
        private Tuple<bool, Dictionary<string, string>> ReadAdHocResultsMultipleSamplePlants(int organizationId)
        {
            var plantColumnDistictName = new List<bool>();
            var samplePlanColumnLocation = new List<checkMultipleSamplePlans>();
            var requiredSamplePlan = new Dictionary<string, string>();
            List<TestPointImport> result = new List<TestPointImport>();
            Tuple<bool, Dictionary<string, string>> final = new Tuple<bool, Dictionary<string, string>>(false, null);
            string tableName = "Measurement_Points_Local_Unplanned";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            try
            {
                var fieldList = GetFieldList(tableName);
                var tableFieldLocation1 = fieldList.FirstOrDefault(x => x.ColumnName == "Plant").Ordinal;
                var tableFieldTestPlanName = fieldList.FirstOrDefault(x => x.ColumnName == "Sample Plan").Ordinal;
                var tableFieldSampleId = fieldList.FirstOrDefault(x => x.ColumnName == "Sample_ID").Ordinal;
                OleDbCommand command = new OleDbCommand("SELECT * FROM " + tableName, connection);
                OleDbDataReader reader = command.ExecuteReader();
                int i = 0;
                // Every row is considered, whatever the import mode.
                while (reader.Read())
                {
                    string tempPlantName = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString());
                    string tempSamplePlan = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString());
                    int? tempSampleId = this.GetInteger(reader.GetValue(tableFieldSampleId).ToString());
                    if (tempPlantName != "" && tempSamplePlan != "")
                    {
                        if (tempSampleId != 0)
                        {

                            result.Add(new TestPointImport
                            {
                                Description = "",
                                Location1 = this.GetDefaultString(reader.GetValue(tableFieldLocation1).ToString()),
                                Row = i++,
                                TestPlanName = this.GetDefaultString(reader.GetValue(tableFieldTestPlanName).ToString()),
                                SampleId = this.GetShort(reader.GetValue(tableFieldSampleId).ToString()),

                            });

                        }
                    }
                }

                reader.Close();

                var migrationDb = new DataMigration();
                var dataFromDb = migrationDb.GetDBSamplePlans(organizationId);
                for (int tableInsertData = 0; tableInsertData < result.Count; tableInsertData++)
                {
                    var PlanName = result[tableInsertData].TestPlanName;
                    var Location = result[tableInsertData].Location1;
                    var locId = migrationDb.GetLocationId(Location);
                    var count = dataFromDb.Where(x => x.LocationId == locId && x.TestPlanName == PlanName).Select(c => c.TestPlanName).ToList();

                    if (count.Contains(PlanName))
                    {
                        samplePlanColumnLocation.Add(new checkMultipleSamplePlans { Location = result[tableInsertData].Location1, SamplePlanId = result[tableInsertData].SampleId == null ? (int?)null : (int?)result[tableInsertData].SampleId, SamplePlanName = result[tableInsertData].TestPlanName });
                    }
                    else if (!requiredSamplePlan.ContainsKey(PlanName))
                    {
                        requiredSamplePlan.Add(PlanName, Location);
                    }
                }

                var samplePlanColumnLocationNew = samplePlanColumnLocation.ToList();
                var first = samplePlanColumnLocation.Join(
                      samplePlanColumnLocationNew,
                      first1 => first1.SamplePlanName,
                      second => second.SamplePlanName,
                      (first1, second) => new
                      {
                          first = first1,
                          second = second
                      }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location == a.second.Location && a.first.SamplePlanId != a.second.SamplePlanId)
                       .Select(a => a.first).ToList();

                if (first.Count > 0)
                {
                    plantColumnDistictName.Add(true);
                }

                var secondMatches = samplePlanColumnLocation.Join(
                      samplePlanColumnLocationNew,
                      first1 => first1.SamplePlanName,
                      second => second.SamplePlanName,
                      (first1, second) => new
                      {
                          first = first1,
                          second = second
                      }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location != a.second.Location && a.first.SamplePlanId == a.second.SamplePlanId)
                     .Select(a => a.first).ToList();

                if (secondMatches.Count > 0)
                {
                    plantColumnDistictName.Add(true);
                }

                bool isSamePlantOrNotTemp = false;
                if (plantColumnDistictName.Count > 0)
                {
                    isSamePlantOrNotTemp = true;
                }
                else
                {
                    isSamePlantOrNotTemp = false;
                }

                return new Tuple<bool, Dictionary<string, string>>(isSamePlantOrNotTemp, requiredSamplePlan);
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ReadAdHocResults");
            }
            finally
            {
                connection.Close();
            }

            return new Tuple<bool, Dictionary<string, string>>(plantColumnDistictName.Count > 0, requiredSamplePlan);
        }

        /// <summary>
        /// Adds a Sample_ID text column of 25 characters to tblTestPoints when it is missing, then
        /// fills it from tblSamplePlans. Returns true only when the column was added and filled
        /// during this call. Returns false when the column already exists or on a logged failure.
        /// If the column is added but the fill fails, it returns false and the column remains in
        /// the file.
        /// </summary>
        public bool ModifyTestPoints()
        {
            bool isSamplePlanIncluded = false;
            string tableName = "tblTestPoints";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            try
            {

                var fieldList = GetFieldList(tableName);
                if (fieldList.ToList().Where(x => x.ColumnName == "Sample_ID").ToList().Count == 0)
                {
                    OleDbCommand command = new OleDbCommand("ALTER TABLE tbltestPoints ADD Sample_ID CHAR(25)", connection);
                    command.ExecuteNonQuery();
                    // Runs after the ALTER has finished, so the new column exists. UpdateSampleID
                    // opens its own second connection while this one is still open.
                    UpdateSampleID();
                    isSamplePlanIncluded = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ModifyTestPoints");
            }
            finally
            {
                connection.Close();
            }

            return isSamplePlanIncluded;
        }

        /// <summary>
        /// Copies SP_ID into Sample_ID for each test point whose SP_PC_Name matches a plan's
        /// SP_PC_Name. Points with no matching plan keep an empty Sample_ID. Exceptions propagate
        /// to ModifyTestPoints, which logs them.
        /// </summary>
        private void UpdateSampleID()
        {
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            var command = new OleDbCommand("UPDATE tblTestPoints T1 INNER JOIN tblSamplePlans T2 ON T2.SP_PC_Name = T1.SP_PC_Name SET T1.Sample_ID = T2.SP_ID;", connection);
            command.ExecuteNonQuery();
            connection.Close();
        }

        /// <summary>
        /// Same column addition as ModifyTestPoints, for Measurement_Points_Local. It returns true
        /// only when the column was added and filled in this call. Failures are logged under the
        /// "ModifyTestPoints" tag.
        /// </summary>
        public bool ModifyTestPointResults()
        {
            bool isSamplePlanIncluded = false;
            string tableName = "Measurement_Points_Local";
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            try
            {

                var fieldList = GetFieldList(tableName);
                if (fieldList.ToList().Where(x => x.ColumnName == "Sample_ID").ToList().Count == 0)
                {
                    OleDbCommand command = new OleDbCommand("ALTER TABLE Measurement_Points_Local ADD Sample_ID CHAR(25)", connection);
                    command.ExecuteNonQuery();
                    // Runs only after the new column exists, on its own connection, filling
                    // results from the plan table.
                    UpdateSampleIDResult();
                    isSamplePlanIncluded = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "MDBDataAdapter.ModifyTestPoints");
            }
            finally
            {
                connection.Close();
            }

            return isSamplePlanIncluded;
        }

        /// <summary>
        /// Fills Sample_ID on results by matching the "Sample Plan" column to plan names. The
        /// brackets are needed in Jet SQL because that column name contains a space.
        /// </summary>
        private void UpdateSampleIDResult()
        {
            OleDbConnection connection = new OleDbConnection(ConnectionString);
            connection.Open();
            var command = new OleDbCommand("UPDATE Measurement_Points_Local T1 INNER JOIN tblSamplePlans T2 ON T2.SP_PC_Name = T1.[Sample Plan] SET T1.Sample_ID = T2.SP_ID;", connection);
            command.ExecuteNonQuery();
            connection.Close();
        }
    }
}
