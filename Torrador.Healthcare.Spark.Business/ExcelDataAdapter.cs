/*
 * Reads up to three spreadsheet files (test points, sample plans and test results) through OLE DB
 * and turns their rows into one NG3SchemaModel for import, together with a list of non-fatal log
 * entries that explain rejected rows. Each public entry point first turns the caller's
 * MappingViewModel into field-to-column dictionaries. ReadDataFromExcel then selects only the
 * mapped columns from the first worksheet the provider lists. ReadExcelIntoNG3Schema chains the
 * row readers, derives locations, parameters and methods from them, and must run FillRemainingData
 * before CleanupNG3Data. The Check methods reread the same files to report multiple or existing
 * first-level locations and conflicting sample plans.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Instances hold only the four values passed to the constructor. Every public method reopens
    /// the files it needs, and nothing read by one call is kept for the next.
    /// </summary>
    public class ExcelDataAdapter
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelDataAdapter" /> class.
        /// </summary>
        ///
        /// <param name="organizationName">     Name of the organization. </param>
        /// <param name="testPointFilePath">    Full pathname of the test point file. </param>
        /// <param name="samplePlanFilePath">   Full pathname of the sample plan file. </param>
        /// <param name="testResultFilePath">   Full pathname of the test result file. </param>
        public ExcelDataAdapter(string organizationName, string testPointFilePath, string samplePlanFilePath, string testResultFilePath)
        {
            // Paths are stored as given and nothing is opened or checked here. An empty or null
            // path makes ReadExcelIntoNG3Schema skip that file.
            SamplePlanFilePath = samplePlanFilePath;
            TestPointFilePath = testPointFilePath;
            TestResultFilePath = testResultFilePath;
            OrganizationName = organizationName;
        }


        /// <summary>
        /// Used only as the organization argument to ExceptionManager.LogException, so each
        /// exception this class swallows is logged against it.
        /// </summary>
        private string OrganizationName { get; set; }
        /// <summary>
        /// The three paths are private and set only by the constructor. ReadDataFromExcel cleans
        /// whichever one it is given, character by character, before opening it.
        /// </summary>
        private string SamplePlanFilePath { get; set; }
        private string TestPointFilePath { get; set; }
        private string TestResultFilePath { get; set; }

        /// <summary>   Reads an excel into a ng 3 schema. </summary>
        ///
        /// <param name="data">         The data. </param>
        /// <param name="result">       [out] The result. </param>
        /// <param name="logMessageout"> The log message. </param>
        public void ReadExcelIntoNG3Schema(MappingViewModel data, bool isNewPlant, List<string> firstLevelLocations, List<string> firstLevelMappedLocations, out NG3SchemaModel result, out List<ImportLogContainer> logMessageout)
        {
            // Both outputs are created before any file work, so the caller receives objects even
            // when every file is skipped or a reader logs an exception instead of throwing.
            result = new NG3SchemaModel();
            logMessageout = new List<ImportLogContainer>();

            // Each dictionary maps a field key that the readers ask for, such as "Location1" or
            // "TestPlanName", to the spreadsheet column chosen for it. That column is the first
            // entry of Choices, or null when Choices is empty.
            Dictionary<string, string> testPointMapping = new Dictionary<string, string>();
            Dictionary<string, string> testPlanMapping = new Dictionary<string, string>();
            Dictionary<string, string> testResultMapping = new Dictionary<string, string>();

            // Dictionary.Add throws ArgumentException if two mapping entries share a ColumnName.
            // Nothing here catches it, so duplicate keys end the whole import before any file is
            // read.
            data.TestPointMapping.MappingEntry.ForEach(x => testPointMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));
            data.TestPlanMapping.MappingEntry.ForEach(x => testPlanMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));
            data.TestResultMapping.MappingEntry.ForEach(x => testResultMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));

            // IndexOf(".xls") > 0 accepts both .xls and .xlsx paths but needs at least one
            // character before the extension. The test result file below is read whenever its path
            // is non-empty, with no extension check.
            if (!string.IsNullOrEmpty(TestPointFilePath) && TestPointFilePath.IndexOf(".xls") > 0)
            {
                List<ImportLogContainer> logMessageoutTemp = new List<ImportLogContainer>();
                // The value taken here does not matter, because an out argument is always assigned
                // by the callee. ReadTestPoints hands back a fresh list, which is then stored in
                // result.TestPoints.
                List<TestPointImport> testPointImport = result.TestPoints;

                // firstLevelLocations is passed as the dbPlantLocations argument, so for a new
                // plant any Location1 already in that list rejects the row.
                // firstLevelMappedLocations only matters for an existing plant.
                ReadTestPoints(testPointMapping, isNewPlant, firstLevelLocations, firstLevelMappedLocations, out testPointImport , out logMessageoutTemp);
                // Test point messages come before test result messages in the combined log because
                // the files are read in this order.
                logMessageout.AddRange(logMessageoutTemp);
                result.TestPoints = testPointImport;
            }

            if (!string.IsNullOrEmpty(SamplePlanFilePath) && SamplePlanFilePath.IndexOf(".xls") > 0)
            {
                // ReadSamplePlans adds nothing to the log. A failure there is only logged through
                // ExceptionManager and yields an empty list.
                result.SamplePlans = ReadSamplePlans(testPlanMapping);
            }

            if (!string.IsNullOrEmpty(TestResultFilePath))
            {
                List<TestResultImport> testResultImport = result.TestPointResult;
                List<ImportLogContainer> logMessage = new List<ImportLogContainer>();

                // The same location lists are passed as for test points, so readings face the same
                // first-level rules.
                ReadTestResults(testResultMapping, isNewPlant, firstLevelLocations, firstLevelMappedLocations, out testResultImport, out logMessage);
                logMessageout.AddRange(logMessage);
                result.TestPointResult = testResultImport;
            }

            // Locations, custom parameters and methods are rebuilt from scratch only when at least
            // one test point or reading survived. Otherwise whatever lists the new model started
            // with are passed on to FillRemainingData unchanged.
            if (result.TestPoints.Any() || result.TestPointResult.Any())
            {
                result.Locations = new List<LocationImport>();
                result.CustomParameters = new List<CustomParameterImport>();
                result.TestMethod = new List<TestMethodImport>();
                // Each reading and each test point contributes one location entry. Readings are
                // added first, duplicates are allowed at this stage, and they are removed after
                // the empty-entry pass.
                if (result.TestPointResult.Any())
                {
                    // The NG3Compatible branch keeps only the first two levels. The other branch
                    // copies all five, so levels three to five of each row reach Locations.
                    if (data.NG3Compatible)
                    {
                        result.Locations.AddRange(result.TestPointResult.Select(x => new LocationImport { ParentLocation = x.Location1, ChildLocation = x.Location2 }));
                    }
                    else
                    {
                        result.Locations.AddRange(result.TestPointResult.Select(x => new LocationImport { ParentLocation = x.Location1, ChildLocation = x.Location2, ChildLocation2 = x.Location3, ChildLocation3 = x.Location4, ChildLocation4 = x.Location5 }));
                    }
                }
                if (result.TestPoints.Any())
                {
                    if (data.NG3Compatible)
                    {
                        result.Locations.AddRange(result.TestPoints.Select(x => new LocationImport { ParentLocation = x.Location1, ChildLocation = x.Location2 }));
                    }
                    else
                    {
                        result.Locations.AddRange(result.TestPoints.Select(x => new LocationImport { ParentLocation = x.Location1, ChildLocation = x.Location2, ChildLocation2 = x.Location3, ChildLocation3 = x.Location4, ChildLocation4 = x.Location5 }));
                    }
                }
                if (result != null && result.Locations != null)
                {
                    // An entry is dropped only when every one of its five fields is exactly the
                    // empty string, which is what ExtractString returns for unmapped or blank
                    // cells.
                    result.Locations.RemoveAll(x => x.ParentLocation == "" && x.ChildLocation == "" && x.ChildLocation2 == "" && x.ChildLocation3 == "" && x.ChildLocation4 == "");
                }
                if (result != null && result.TestPointResult != null)
                {
                    // Readings and test points whose five location cells are all blank are removed
                    // here. This happens before FillRemainingData, which would otherwise label
                    // them with the unspecified-location name.
                    result.TestPointResult.RemoveAll(x => x.Location1 == "" && x.Location2 == "" && x.Location3 == "" && x.Location4 == "" && x.Location5 == "");
                }
                if (result != null && result.TestPoints != null)
                {
                    result.TestPoints.RemoveAll(x => x.Location1 == "" && x.Location2 == "" && x.Location3 == "" && x.Location4 == "" && x.Location5 == "");
                }
                if (data.NG3Compatible)
                {
                    result.Locations = result.Locations.GroupBy(x => new
                    {
                        x.ParentLocation,
                        x.ChildLocation
                    }).Select(x => x.FirstOrDefault()).OrderBy(x => x.ParentLocation).ThenBy(x => x.ChildLocation).ToList();
                }
                else
                {
                    // All five levels form both the grouping key and the sort order, so two
                    // entries that differ only at level four both stay.
                    result.Locations = result.Locations.GroupBy(x => new
                    {
                        x.ParentLocation,
                        x.ChildLocation,
                        x.ChildLocation2,
                        x.ChildLocation3,
                        x.ChildLocation4
                    }).Select(x => x.FirstOrDefault()).OrderBy(x => x.ParentLocation).ThenBy(x => x.ChildLocation).ThenBy(x => x.ChildLocation2).ThenBy(x => x.ChildLocation3).ThenBy(x => x.ChildLocation4).ToList();
                }

                if (result.TestPointResult.Any())
                {
                    // Each non-empty parameter value becomes a custom parameter whose category is
                    // the spreadsheet column mapped to that parameter. The lookup of the
                    // "Parameter1" entry cannot come back empty here. ExtractString only returns
                    // text for Parameter1 when the mapping has that key and its first choice names
                    // a column present in the result.
                    result.CustomParameters.AddRange(result.TestPointResult.Where(x => !string.IsNullOrEmpty(x.Parameter1)).Select(x => new CustomParameterImport { CustomParameterCategory = data.TestResultMapping.MappingEntry.FirstOrDefault(y => y.ColumnName == "Parameter1").Choices[0], CustomParameterName = x.Parameter1 }));
                    result.CustomParameters.AddRange(result.TestPointResult.Where(x => !string.IsNullOrEmpty(x.Parameter2)).Select(x => new CustomParameterImport { CustomParameterCategory = data.TestResultMapping.MappingEntry.FirstOrDefault(y => y.ColumnName == "Parameter2").Choices[0], CustomParameterName = x.Parameter2 }));
                    result.CustomParameters.AddRange(result.TestPointResult.Where(x => !string.IsNullOrEmpty(x.Parameter3)).Select(x => new CustomParameterImport { CustomParameterCategory = data.TestResultMapping.MappingEntry.FirstOrDefault(y => y.ColumnName == "Parameter3").Choices[0], CustomParameterName = x.Parameter3 }));
                }

                if (result.TestPoints.Any())
                {
                    // Test point parameters take their categories from the test point mapping. The
                    // same value under differently named columns in the two files therefore yields
                    // two separate custom parameters.
                    result.CustomParameters.AddRange(result.TestPoints.Where(x => !string.IsNullOrEmpty(x.Parameter1)).Select(x => new CustomParameterImport { CustomParameterCategory = data.TestPointMapping.MappingEntry.FirstOrDefault(y => y.ColumnName == "Parameter1").Choices[0], CustomParameterName = x.Parameter1 }));
                    result.CustomParameters.AddRange(result.TestPoints.Where(x => !string.IsNullOrEmpty(x.Parameter2)).Select(x => new CustomParameterImport { CustomParameterCategory = data.TestPointMapping.MappingEntry.FirstOrDefault(y => y.ColumnName == "Parameter2").Choices[0], CustomParameterName = x.Parameter2 }));
                    result.CustomParameters.AddRange(result.TestPoints.Where(x => !string.IsNullOrEmpty(x.Parameter3)).Select(x => new CustomParameterImport { CustomParameterCategory = data.TestPointMapping.MappingEntry.FirstOrDefault(y => y.ColumnName == "Parameter3").Choices[0], CustomParameterName = x.Parameter3 }));
                }

                // Keeps one entry per category and name pair, compared case-sensitively, sorted by
                // category then name. Example: value "Night" under column "Shift" on three
                // readings and one test point collapses to a single ("Shift","Night").
                result.CustomParameters = result.CustomParameters.GroupBy(x => new
                {
                    x.CustomParameterCategory,
                    x.CustomParameterName
                }).Select(x => x.FirstOrDefault()).OrderBy(x => x.CustomParameterCategory).ThenBy(x => x.CustomParameterName).ToList();

                if (result.TestPointResult.Any())
                {
                    // Method names are collected before FillRemainingData rewrites or defaults
                    // them. This list therefore holds the spellings found in the files, including
                    // empty ones that CleanupNG3Data removes later.
                    result.TestMethod.AddRange(result.TestPointResult.Select(x => new TestMethodImport { TestMethodName = x.TestMethod }));
                }
                if (result.TestPoints.Any())
                {
                    result.TestMethod.AddRange(result.TestPoints.Select(x => new TestMethodImport { TestMethodName = x.TestMethod }));
                }

                // Duplicates are removed by exact name, so "ATP" and "atp" remain two entries. The
                // list is sorted by name.
                result.TestMethod = result.TestMethod.GroupBy(x => x.TestMethodName).Select(x => x.FirstOrDefault()).OrderBy(x => x.TestMethodName).ToList();
            }

            // The order matters. FillRemainingData first names empty locations and creates missing
            // test points and plans. CleanupNG3Data then filters the completed model, including
            // plans whose name ended up empty.
            result = FillRemainingData(result , data.LM1Compatible);
            result = CleanupNG3Data(result);
        }

        /// <summary>
        /// Filters the model and returns it. Entries missing required names are dropped and
        /// locations are deduplicated on all five levels. Test methods outside a fixed list are
        /// flagged and removed from points and readings, and each reading must finally match a kept
        /// test point and sample plan by name.
        /// </summary>
        private NG3SchemaModel CleanupNG3Data(NG3SchemaModel data)
        {
            if(data == null)
            {
                return null;
            }

            if (data.CustomParameters.Any())
            {
                // A custom parameter needs both a category and a name. An entry whose mapped
                // column had a null first choice has no category and falls out here.
                data.CustomParameters = data.CustomParameters.Where(x => !string.IsNullOrEmpty(x.CustomParameterCategory) && !string.IsNullOrEmpty(x.CustomParameterName)).ToList();
            }

            if (data.Locations.Any())
            {
                // A location survives if any of its five levels is non-empty. Null and empty
                // levels count alike here, unlike the exact "" test used before FillRemainingData.
                data.Locations = data.Locations.Where(x => !string.IsNullOrEmpty(x.ChildLocation4) || !string.IsNullOrEmpty(x.ChildLocation3) || !string.IsNullOrEmpty(x.ChildLocation2) || !string.IsNullOrEmpty(x.ChildLocation) || !string.IsNullOrEmpty(x.ParentLocation)).ToList();
                // This deduplication always uses all five levels and does not re-sort, so entries
                // keep the order they already had.
                data.Locations = data.Locations.GroupBy(x => new
                {
                    x.ParentLocation,
                    x.ChildLocation,
                    x.ChildLocation2,
                    x.ChildLocation3,
                    x.ChildLocation4
                }).Select(x => x.FirstOrDefault()).ToList();
            }

            if (data.SamplePlans.Any())
            {
                // Sample plans need a non-empty name. This also removes a plan that
                // FillRemainingData created from an empty plan name on a test point or reading.
                data.SamplePlans = data.SamplePlans.Where(x => !string.IsNullOrEmpty(x.TestPlanName)).ToList();
            }

            if (data.TestMethod.Any())
            {
                data.TestMethod = data.TestMethod.Where(x => !string.IsNullOrEmpty(x.TestMethodName)).ToList();
            }

            if (data.TestPoints.Any())
            {
                // Test points need a name. Points synthesized from readings carry the reading's
                // name, which was already required to be non-empty.
                data.TestPoints = data.TestPoints.Where(x => !string.IsNullOrEmpty(x.TestPointName)).ToList();
            }

            if (data.TestPointResult.Any())
            {
                // A reading needs both a test point name and a plan name. Without them it could
                // not be matched against the test point and plan filters below.
                data.TestPointResult = data.TestPointResult.Where(x => !string.IsNullOrEmpty(x.TestPointName) && !string.IsNullOrEmpty(x.TestPlanName)).ToList();
            }

            data.TestPointResult = data.TestPointResult.Where(x => !string.IsNullOrEmpty(x.TestPointName) && !string.IsNullOrEmpty(x.TestPlanName)).ToList();

            // Allowed test method names, compared after lowercasing. Any name in data.TestMethod
            // whose lowercase form is not in this list counts as incompatible.
            var compatibleSwabs = new List<string> 
            {
                "aqua-trace free",
                "aqua-trace total",
                "atp",
                "clean-trace",
                "uxl100",
                "aqt200",
                "aqf100"
            };

            // Collects the lowercase forms of the method names in data.TestMethod that are not
            // allowed. Empty names were already removed from data.TestMethod just above, so they
            // never count.
            var incompatibleSwabTypes = data.TestMethod.Where(x => !compatibleSwabs.Contains(x.TestMethodName.ToLower())).Select(x => x.TestMethodName.ToLower()).ToList();
            // The middle clause tests data.TestMethod against names drawn from that same list. The
            // flag is therefore set whenever the list holds any disallowed method, whether or not
            // a test point or reading still uses it.
            data.IncompatibleSwabTypesExist = data.TestPoints.Any(x => incompatibleSwabTypes.Contains(x.TestMethod.ToLower())) || data.TestMethod.Any(x => incompatibleSwabTypes.Contains(x.TestMethodName.ToLower())) || data.TestPointResult.Any(x => incompatibleSwabTypes.Contains(x.TestMethod));
            // Test points and readings whose lowercased method is disallowed are dropped.
            // data.TestMethod itself keeps those names.
            data.TestPoints = data.TestPoints.Where(x => !incompatibleSwabTypes.Contains(x.TestMethod.ToLower())).ToList();
            data.TestPointResult = data.TestPointResult.Where(x => !incompatibleSwabTypes.Contains(x.TestMethod.ToLower())).ToList();

            // A reading is kept only if its test point name matches a remaining test point,
            // ignoring case. Readings whose points were removed above go with them.
            var testPointNames = new HashSet<string>(data.TestPoints.Select(x => x.TestPointName.ToLower()));
            data.TestPointResult = data.TestPointResult.Where(x => testPointNames.Contains(x.TestPointName.ToLower())).ToList();

            // The reading's plan name must also match a remaining sample plan, ignoring case.
            // FillRemainingData added a plan for every plan name in use, so a reading is removed
            // here only if its plan left SamplePlans in the filters above.
            var samplePlanNames = new HashSet<string>(data.SamplePlans.Select(x => x.TestPlanName.ToLower()));
            data.TestPointResult = data.TestPointResult.Where(x => samplePlanNames.Contains(x.TestPlanName.ToLower())).ToList();

            return data;
        }

        /// <summary>
        /// Returns the mapped cell's text for a field key. It returns an empty string when the key
        /// is not mapped, when the mapped column is not in the query result, or when the text
        /// counts as blank. It never returns null, and the string checks elsewhere depend on that.
        /// A DBNull cell also yields an empty string through ToString.
        /// </summary>
        private string ExtractString(DataRow dataRow, Dictionary<string, string> dictionary, string key)
        {
            if (dictionary.ContainsKey(key) && dataRow.Table.Columns.Contains(dictionary[key]))
            {
                // Cell text that Constants.DataMigrationBlankCell.Contains accepts is treated the
                // same as an empty cell.
                if (Constants.DataMigrationBlankCell.Contains(dataRow[dictionary[key]].ToString()))
                {
                    return string.Empty;
                }

                return dataRow[dictionary[key]].ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>   Fill remaining data for the missing columns. </summary>
        ///
        /// <param name="result">      [in,out] The result. </param>
        /// <param name="isLM1Compatible"> LM 1 compatible. </param>
        ///
        /// <returns>   The NG 3 schema model. </returns>
        private NG3SchemaModel FillRemainingData(NG3SchemaModel result, bool isLM1Compatible)
        {
            // Every empty location level is replaced with this resource text, for locations,
            // readings and test points alike, so matching by location later compares filled values
            // with filled values. The first two levels are always filled. Levels three to five are
            // filled only when isLM1Compatible is true.
            var unspecifiedLocationName = Resources.Messages.DataMigration_Unspecified;

            // NG3 compatible Excel templates should allow for empty parent locations.
            result.Locations.Where(x => string.IsNullOrEmpty(x.ParentLocation)).ToList().ForEach(x => x.ParentLocation = unspecifiedLocationName);

            // The child level is filled in every mode, matching the two-level key used for
            // NG3Compatible locations.
            result.Locations.Where(x => string.IsNullOrEmpty(x.ChildLocation)).ToList().ForEach(x => x.ChildLocation = unspecifiedLocationName);
            if (isLM1Compatible)
            {
                result.Locations.Where(x => string.IsNullOrEmpty(x.ChildLocation2)).ToList().ForEach(x => x.ChildLocation2 = unspecifiedLocationName);
                result.Locations.Where(x => string.IsNullOrEmpty(x.ChildLocation3)).ToList().ForEach(x => x.ChildLocation3 = unspecifiedLocationName);
                result.Locations.Where(x => string.IsNullOrEmpty(x.ChildLocation4)).ToList().ForEach(x => x.ChildLocation4 = unspecifiedLocationName);
            }

            // Readings get the same treatment, so their locations match the filled location
            // entries and the test points synthesized from them below.
            result.TestPointResult.Where(x => string.IsNullOrEmpty(x.Location1)).ToList().ForEach(x => x.Location1 = unspecifiedLocationName);
            result.TestPointResult.Where(x => string.IsNullOrEmpty(x.Location2)).ToList().ForEach(x => x.Location2 = unspecifiedLocationName);
            if (isLM1Compatible)
            {
                result.TestPointResult.Where(x => string.IsNullOrEmpty(x.Location3)).ToList().ForEach(x => x.Location3 = unspecifiedLocationName);
                result.TestPointResult.Where(x => string.IsNullOrEmpty(x.Location4)).ToList().ForEach(x => x.Location4 = unspecifiedLocationName);
                result.TestPointResult.Where(x => string.IsNullOrEmpty(x.Location5)).ToList().ForEach(x => x.Location5 = unspecifiedLocationName);
            }

            result.TestPoints.Where(x => string.IsNullOrEmpty(x.Location1)).ToList().ForEach(x => x.Location1 = unspecifiedLocationName);
            result.TestPoints.Where(x => string.IsNullOrEmpty(x.Location2)).ToList().ForEach(x => x.Location2 = unspecifiedLocationName);
            if (isLM1Compatible)
            {
                result.TestPoints.Where(x => string.IsNullOrEmpty(x.Location3)).ToList().ForEach(x => x.Location3 = unspecifiedLocationName);
                result.TestPoints.Where(x => string.IsNullOrEmpty(x.Location4)).ToList().ForEach(x => x.Location4 = unspecifiedLocationName);
                result.TestPoints.Where(x => string.IsNullOrEmpty(x.Location5)).ToList().ForEach(x => x.Location5 = unspecifiedLocationName);
            }


            // remaining fields aren't mapped on the UI. We'll just fill in the correct information here
            #region Remaining Data

            //swab
            result.TestPointResult.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "ATP");
            result.TestPointResult.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "UXL100");
            result.TestPointResult.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "AQF100");
            result.TestPointResult.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "AQT200");


            // Test point methods equal to the literal below, ignoring case, are rewritten to
            // "ATP".
            result.TestPoints.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "ATP");
            result.TestPoints.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "AQF100");
            result.TestPoints.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "AQT200");
            result.TestPoints.Where(x => x.TestMethod.ToLower() == "clean-trace").ToList().ForEach(x => x.TestMethod = "ATP");


            // Empty methods default to "ATP". This runs before synthesized test points copy their
            // method from readings, so those points never carry an empty method.
            result.TestPointResult.Where(x => string.IsNullOrEmpty(x.TestMethod)).ToList().ForEach(x => x.TestMethod = "ATP");
            result.TestPoints.Where(x => string.IsNullOrEmpty(x.TestMethod)).ToList().ForEach(x => x.TestMethod = "ATP");

            //if test point reading exist without test point defintion create testpoint.
            var testPointWithoutTestPointDefintion = result.TestPointResult.Where(x => !result.TestPoints.Any(y => y.TestPointName.ToLower() == x.TestPointName.ToLower() && y.TestPlanName.ToLower() == x.TestPlanName.ToLower())).ToList();
            // A reading lacks a definition when no test point has the same name and plan, ignoring
            // case and locations. Such readings are grouped by lowercased name and plan plus the
            // five exact location values, and the first of each group becomes the template for one
            // new test point. Example: five readings of "Sink" in plan "Daily" at the same
            // locations, with no matching test point, yield one new point.
            testPointWithoutTestPointDefintion = testPointWithoutTestPointDefintion.GroupBy(x => new
            {
                testPointName = x.TestPointName.ToLower(),
                samplePlanName = x.TestPlanName.ToLower(),
                location1 = x.Location1,
                location2 = x.Location2,
                location3 = x.Location3,
                location4 = x.Location4,
                location5 = x.Location5
            }).Select(x => x.FirstOrDefault()).ToList();

            // The new test point is active and has an empty description. It copies thresholds,
            // locations, parameters, method, plan and name from its template reading, while Row,
            // ids and sample order are not set here.
            result.TestPoints.AddRange(testPointWithoutTestPointDefintion.Select(x => new TestPointImport
            {
                Description = "",
                FailThreshold = x.FailThreshold,
                IsActive = true,
                Location1 = x.Location1,
                Location2 = x.Location2,
                Location3 = x.Location3,
                Location4 = x.Location4,
                Location5 = x.Location5,
                Parameter1 = x.Parameter1,
                Parameter2 = x.Parameter2,
                Parameter3 = x.Parameter3,
                PassThreshold = x.PassThreshold,
                TestMethod = x.TestMethod,
                TestPlanName = x.TestPlanName,
                TestPointName = x.TestPointName
            }));

            // A test point without a plan name borrows one from a reading with the same name and
            // all five locations equal, ignoring case. If readings share the name but none shares
            // the locations, the plan name is set to empty. A point with no same-named reading is
            // left alone.
            result.TestPoints.Where(x => string.IsNullOrEmpty(x.TestPlanName)).ToList().ForEach(x =>
            {
                if (string.IsNullOrEmpty(x.TestPlanName) && result.TestPointResult.Any() && result.TestPointResult.Any(y => y.TestPointName.ToLower() == x.TestPointName.ToLower()))
                {
                    // The Count test and FirstOrDefault use the same predicate, so when the count
                    // is positive FirstOrDefault always finds a reading, and the first match
                    // supplies the plan name.
                    x.TestPlanName = result.TestPointResult.Where(y => y.TestPointName.ToLower() == x.TestPointName.ToLower() && y.Location1.ToLower() == x.Location1.ToLower() && y.Location2.ToLower() == x.Location2.ToLower() && y.Location3.ToLower() == x.Location3.ToLower() && y.Location4.ToLower() == x.Location4.ToLower() && y.Location5.ToLower() == x.Location5.ToLower()).Count() > 0 ? result.TestPointResult.FirstOrDefault(y => y.TestPointName.ToLower() == x.TestPointName.ToLower() && y.Location1.ToLower() == x.Location1.ToLower() && y.Location2.ToLower() == x.Location2.ToLower() && y.Location3.ToLower() == x.Location3.ToLower() && y.Location4.ToLower() == x.Location4.ToLower() && y.Location5.ToLower() == x.Location5.ToLower()).TestPlanName : "";
                }
            });

            // Every plan name used by a test point or a reading is gathered, including the names
            // just borrowed.
            var planNames = new List<string>();
            planNames.AddRange(result.TestPoints.Select(x => x.TestPlanName));
            planNames.AddRange(result.TestPointResult.Select(x => x.TestPlanName));

            // One spelling per name, ignoring case, is kept: the first met, with test points
            // before readings. Names already in SamplePlans, ignoring case, are then dropped.
            // Example: "Daily" on a test point and "DAILY" on a reading, with no sample plan file,
            // give one new plan named "Daily".
            planNames = planNames.GroupBy(x => x.ToLower()).Select(x => x.FirstOrDefault()).ToList();
            planNames = planNames.Where(x => !result.SamplePlans.Any(y => y.TestPlanName.ToLower() == x.ToLower())).ToList();

            // Missing plans are appended as active. An empty name can be added here, and
            // CleanupNG3Data removes it.
            result.SamplePlans.AddRange(planNames.Select(x => new TestPlanImport
            {
                IsActive = true,
                TestPlanName = x
            }));
            #endregion Remaining Data

            return result;
        }

        /// <summary>
        /// Builds a SELECT over the bracketed column names and the bracketed sheet name. Example:
        /// columns "Name", "" and "Plan" with sheet "Points$" give SELECT [Name], [Plan] FROM
        /// [Points$]. With no non-empty column, removing the delimiter from an empty string throws
        /// ArgumentOutOfRangeException, which is logged, and an empty query is returned.
        /// </summary>
        private string GenerateQuery(string sheetName, List<string> columns)
        {
            string query = string.Empty;
            try
            {
                string cols = string.Empty;
                string delimiter = ", ";
#pragma warning disable S1643 // Strings should not be concatenated using '+' in a loop
                foreach (string column in columns)
                {
                    if (column != "")
                    {
                        // Each kept column is followed by ", ", and the final one is cut off after
                        // the loop by removing exactly the delimiter's length from the end.
                        cols = cols + "[" + column + "]" + delimiter;
                    }
                }
#pragma warning restore S1643 // Strings should not be concatenated using '+' in a loop
                query = "SELECT " + cols.Remove(cols.Length - delimiter.Length, delimiter.Length) + " FROM [" + sheetName + "]";
            }
            catch(Exception ex)
            {                
                ExceptionManager.LogException(ex, OrganizationName, "ExcelDataAdapter.GenerateQuery");
            }

            return query;
        }

        /// <summary>
        /// Opens a workbook through the OLE DB provider and returns a DataSet with one table named
        /// "Items" holding the mapped columns of the first worksheet found. It throws when the file
        /// cannot be opened, when the provider lists no tables, or when no table name looks like a
        /// worksheet. Every caller catches and logs these exceptions.
        /// </summary>
        private DataSet ReadDataFromExcel(string filePath, Dictionary<string, string> mapping)
        {
            string confirmedFilePath = String.Empty;
            // The path is rebuilt one character at a time through
            // CommonHelper.CommonCleanPathString, and only the rebuilt path is used from here on.
            foreach (char c in filePath)
            {
                confirmedFilePath += CommonHelper.CommonCleanPathString(c).ToString();
            }
            // FileMode.Open throws if the file does not exist, before any provider work. The
            // stream is closed at once, and only its Name, the full path, goes into the connection
            // string.
            FileStream file = new FileStream(confirmedFilePath, FileMode.Open);
            file.Close();
            var data = new DataSet();
            // IMEX=1 makes the provider read mixed-type columns as text, which suits the
            // string-based parsing in ExtractString. With no HDR setting, the provider's default
            // takes the first row as column headers, which is why mapped names work as column
            // names.
            using (var connection = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + file.Name +
            ";Extended Properties='Excel 12.0 Xml;IMEX=1'"))
            {
                connection.Open();
                var sheetName = string.Empty;
                // The schema table lists worksheets and named ranges alike. Only names ending in
                // $, or in $' when the sheet name is quoted, are worksheets.
                DataTable allTables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (allTables == null)
                {
                    throw new FaultException("Empty Excel File");
                }

                // The loop stops at the first worksheet in the provider's listing order, so any
                // other sheet in the workbook is ignored.
                foreach (DataRow row in allTables.Rows)
                {
                    string tableName = row["TABLE_NAME"].ToString().Trim();
                    // Excel or any other OLEDB data source appends $ at the end of the worksheet name.
                    if (tableName.EndsWith("$") || tableName.EndsWith("$'"))
                    {
                        // The untrimmed name is kept, quotes included, and GenerateQuery wraps it
                        // in square brackets.
                        sheetName = row["TABLE_NAME"].ToString();
                        break;
                    }
                }
                if(string.IsNullOrEmpty(sheetName))
                {
                    throw new FaultException("Invalid Excel File");
                }
                // The order of the dictionary's values sets the column order of the result table.
                // ReadMultipleSamplePlans relies on that order when it reads the column at index
                // 1.
                var oleDbDataAdapter = new OleDbDataAdapter(GenerateQuery(sheetName, mapping.Select(x => x.Value).ToList()), connection);
                oleDbDataAdapter.Fill(data, "Items");                
            }
            return data;
        }

        /// <summary>   Reads a sample plans. </summary>
        ///
        /// <returns>   The sample plans. </returns>
        private List<TestPlanImport> ReadSamplePlans(Dictionary<string, string> testPlanMapping)
        {
            // Any failure, such as an unreadable file or a missing worksheet, is logged and yields
            // an empty list. A sheet with no data rows also yields an empty list.
            try
            {
                using (var data = ReadDataFromExcel(SamplePlanFilePath, testPlanMapping))
                {
                    if (data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                    {
                        // The adapter is built with empty arguments and is used here only for its
                        // GetInteger and GetBoolean conversions.
                        MdbDataAdapter dataAdapter = new MdbDataAdapter("", "");

                        List<TestPlanImport> samplePlans = new List<TestPlanImport>();
                        for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                        {
                            DataRow row = data.Tables[0].Rows[fileRow];

                            // Row is the 1-based position among data rows, so the first row under
                            // the header is 1. The plan id and active flag come from the
                            // "TestPlanId" and "IsActive" keys.
                            TestPlanImport samplePlan = new TestPlanImport
                            {
                                Row = fileRow + 1,
                                TestPlanName = ExtractString(row, testPlanMapping, "TestPlanName"),
                                TestPlanImportId = dataAdapter.GetInteger(ExtractString(row, testPlanMapping, "TestPlanId")),
                                IsActive = dataAdapter.GetBoolean(ExtractString(row, testPlanMapping, "IsActive"))
                            };
                            samplePlans.Add(samplePlan);
                        }
                        return samplePlans;
                    }
                }
            }
            catch(Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "ExcelDataAdapter.ReadSamplePlans");
            }

            return new List<TestPlanImport>();
        }

        /// <summary>   Reads a test points. </summary>
        ///
        /// <param name="testPointMapping">             The test point mapping. </param>
        /// <param name="isNewPlant">                   True if is new plant, false if not. </param>
        /// <param name="dbPlantLocations">             List of database plant locations. </param>
        /// <param name="firstLevelMappedLocations">    List of first level mapped locations. </param>
        /// <param name="TestPointsOut">                [out] The test points. </param>
        /// <param name="logMessageoutTemp">            [out] Message describing the log out temporary. </param>
        private void ReadTestPoints(Dictionary<string, string> testPointMapping, bool isNewPlant, List<string> dbPlantLocations, List<string> firstLevelMappedLocations, out List<TestPointImport> TestPointsOut, out List<ImportLogContainer> logMessageoutTemp)
        {
            // Results are gathered in locals and assigned to the out parameters at the end, so
            // both are set even when the read fails partway.
            var TestPointsOut_ = new List<TestPointImport>();
            var logMessageOut_ = new List<ImportLogContainer>();

            // These lists collect rejected values for the log, each value once.
            // lengthCharPresentTestPointName takes both over-long test point names and any string
            // with a special character, and the report loops tell them apart by length.
            List<string> firstLevelLocations = new List<string>();
            List<string> lengthCharPresentTestPointName = new List<string>();
            List<string> lengthCharPresentTestPlanName = new List<string>();
            List<string> lengthCharPresentDescription = new List<string>();

            // All file reading and parsing sits in one try. Any exception drops the rest of the
            // file, is only logged through ExceptionManager, and leaves the returned test point
            // list empty.
            try
            {
                using (var data = ReadDataFromExcel(TestPointFilePath, testPointMapping))
                {
                    if (data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                    {
                        var dataAdapter = new MdbDataAdapter("", "");
                        List<TestPointImport> testPoints = new List<TestPointImport>();
                        // NG3 Mapping
                        if (isNewPlant)
                        {
                            // New plant: a row is kept only if its Location1 has no special
                            // character, is not already one of the plant's first-level locations,
                            // and has at most 50 characters. The membership test is exact and
                            // case-sensitive.
                            for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                            {
                                DataRow row = data.Tables[0].Rows[fileRow];

                                // A rejected Location1 is recorded once, and after the loop it is
                                // explained with one log entry per distinct value, not per row.
                                string l1 = ExtractString(row, testPointMapping, "Location1");
                                if (!StringContainSpecialCharacter(l1) && (!dbPlantLocations.Contains(l1)) && (l1.Length <= 50))
                                {
                                    // Every mapped field is read before any name check. SampleId
                                    // is read only in this new-plant branch, and threshold, id,
                                    // flag and order values pass through the adapter's
                                    // conversions.
                                    TestPointImport testPoint = new TestPointImport
                                    {
                                        Row = fileRow + 1,
                                        Description = ExtractString(row, testPointMapping, "Description"),
                                        FailThreshold = dataAdapter.GetInteger(ExtractString(row, testPointMapping, "FailThreshold")),
                                        Location1 = ExtractString(row, testPointMapping, "Location1"),
                                        Location2 = ExtractString(row, testPointMapping, "Location2"),
                                        Location3 = ExtractString(row, testPointMapping, "Location3"),
                                        Location4 = ExtractString(row, testPointMapping, "Location4"),
                                        Location5 = ExtractString(row, testPointMapping, "Location5"),
                                        PassThreshold = dataAdapter.GetInteger(ExtractString(row, testPointMapping, "PassThreshold")),
                                        TestMethod = ExtractString(row, testPointMapping, "TestMethod"),
                                        Parameter1 = ExtractString(row, testPointMapping, "Parameter1"),
                                        Parameter2 = ExtractString(row, testPointMapping, "Parameter2"),
                                        Parameter3 = ExtractString(row, testPointMapping, "Parameter3"),
                                        TestPlanName = ExtractString(row, testPointMapping, "TestPlanName"),
                                        TestPointId = dataAdapter.GetInteger(ExtractString(row, testPointMapping, "TestPointId")),
                                        TestPointName = ExtractString(row, testPointMapping, "TestPointName"),
                                        IsActive = dataAdapter.GetBoolean(ExtractString(row, testPointMapping, "Flag")),
                                        SampleOrder = dataAdapter.GetShort(ExtractString(row, testPointMapping, "SampleOrder")),
                                        SampleId = dataAdapter.GetShort(ExtractString(row, testPointMapping, "SampleId"))
                                    };

                                    // Rows without a test point name are dropped silently, with no
                                    // log entry.
                                    if (!string.IsNullOrEmpty(testPoint.TestPointName))
                                    {
                                        // Any string property containing a special character
                                        // rejects the row, and each such value is queued for the
                                        // log. Length limits are checked only when no such value
                                        // is found.
                                        List<string> listStringSpecialChar = GetPropertyValues(testPoint);
                                        if (listStringSpecialChar.Count() > 0)
                                        {
                                            foreach (string item in listStringSpecialChar)
                                            {
                                                if (!lengthCharPresentTestPointName.Contains(item))
                                                {
                                                    lengthCharPresentTestPointName.Add(item);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Only the first failing limit is recorded, tested in
                                            // the order name over 100, plan over 100, description
                                            // over 140. A row failing none of them is accepted.
                                            // Example: a 120-character name together with a
                                            // 150-character description logs only the name.
                                            if (testPoint.TestPointName.Length > 100)
                                            {
                                                if (!lengthCharPresentTestPointName.Contains(testPoint.TestPointName))
                                                {
                                                    lengthCharPresentTestPointName.Add(testPoint.TestPointName);
                                                }
                                            }
                                            else if (testPoint.TestPlanName.Length > 100)
                                            {
                                                if (!lengthCharPresentTestPlanName.Contains(testPoint.TestPlanName))
                                                {
                                                    lengthCharPresentTestPlanName.Add(testPoint.TestPlanName);
                                                }
                                            }
                                            else if (testPoint.Description.Length > 140)
                                            {
                                                if (!lengthCharPresentDescription.Contains(testPoint.Description))
                                                {
                                                    lengthCharPresentDescription.Add(testPoint.Description);
                                                }
                                            }
                                            else
                                            {
                                                testPoints.Add(testPoint);
                                            }
                                        }
                                    }

                                }
                                else
                                {
                                    // Each failing Location1 is stored once. The loop after the
                                    // file works out from the value itself which message applies.
                                    if (!firstLevelLocations.Contains(l1))
                                    {
                                        firstLevelLocations.Add(l1);
                                    }
                                }
                            }

                            // Values longer than 100 characters are reported as over-long test
                            // point names, and all others as containing special characters.
                            // Example: "Sink<2>" is logged with the special-character message.
                            foreach (string item in lengthCharPresentTestPointName)
                            {
                                if (item.Length > 100)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.TestpointMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                                else
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.StringContainSpecialCharacter_String + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                            }

                            // A plan name is only ever recorded when it exceeds 100 characters, so
                            // every value listed here gets the plan length message.
                            foreach (string item in lengthCharPresentTestPlanName)
                            {
                                if (item.Length > 100)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.TestPlanMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                            }

                            foreach (string item in lengthCharPresentDescription)
                            {
                                if (item.Length > 140)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.DescriptionMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                            }

                            // The cascade recovers why each Location1 was rejected: a special
                            // character first; otherwise, if the value has at most 50 characters,
                            // it must already exist in the plant; anything left is over 50
                            // characters. Example: "North", already in the plant's list, gets the
                            // already-present message.
                            foreach (string l1 in firstLevelLocations)
                            {
                                if (StringContainSpecialCharacter(l1))
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + l1 + " " + Messages.StringContainSpecialCharacter_String + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                                else if (l1.Length <= 50)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + l1 + " " + Messages.NewPlantImport_DataAlreadyPresent + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                                else
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + l1 + " " + Messages.Facility_namesLength_Text + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                            }

                            // Only rows that passed every check are returned, in file order.
                            TestPointsOut_ = testPoints;
                        }
                        else
                        {
                            // Existing plant: Location1 must be one of the caller's mapped
                            // first-level locations, compared exactly and case-sensitively, on top
                            // of the special-character and 50-character limits.
                            for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                            {
                                DataRow row = data.Tables[0].Rows[fileRow];

                                string l1 = ExtractString(row, testPointMapping, "Location1");
                                if (!StringContainSpecialCharacter(l1) && (l1.Length <= 50) && firstLevelMappedLocations.Contains(l1))
                                {
                                    // Same fields as in the new-plant branch except SampleId,
                                    // which is not read here.
                                    TestPointImport testPoint = new TestPointImport
                                    {
                                        Row = fileRow + 1,
                                        Description = ExtractString(row, testPointMapping, "Description"),
                                        FailThreshold = dataAdapter.GetInteger(ExtractString(row, testPointMapping, "FailThreshold")),
                                        Location1 = ExtractString(row, testPointMapping, "Location1"),
                                        Location2 = ExtractString(row, testPointMapping, "Location2"),
                                        Location3 = ExtractString(row, testPointMapping, "Location3"),
                                        Location4 = ExtractString(row, testPointMapping, "Location4"),
                                        Location5 = ExtractString(row, testPointMapping, "Location5"),
                                        PassThreshold = dataAdapter.GetInteger(ExtractString(row, testPointMapping, "PassThreshold")),
                                        TestMethod = ExtractString(row, testPointMapping, "TestMethod"),
                                        Parameter1 = ExtractString(row, testPointMapping, "Parameter1"),
                                        Parameter2 = ExtractString(row, testPointMapping, "Parameter2"),
                                        Parameter3 = ExtractString(row, testPointMapping, "Parameter3"),
                                        TestPlanName = ExtractString(row, testPointMapping, "TestPlanName"),
                                        TestPointId = dataAdapter.GetInteger(ExtractString(row, testPointMapping, "TestPointId")),
                                        TestPointName = ExtractString(row, testPointMapping, "TestPointName"),
                                        IsActive = dataAdapter.GetBoolean(ExtractString(row, testPointMapping, "Flag")),
                                        SampleOrder = dataAdapter.GetShort(ExtractString(row, testPointMapping, "SampleOrder"))
                                    };

                                    if (!string.IsNullOrEmpty(testPoint.TestPointName))
                                    {
                                        List<string> listStringSpecialChar = GetPropertyValues(testPoint);
                                        if (listStringSpecialChar.Count() > 0)
                                        {
                                            foreach (string item in listStringSpecialChar)
                                            {
                                                if (!lengthCharPresentTestPointName.Contains(item))
                                                {
                                                    lengthCharPresentTestPointName.Add(item);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (testPoint.TestPointName.Length > 100)
                                            {
                                                if (!lengthCharPresentTestPointName.Contains(testPoint.TestPointName))
                                                {
                                                    lengthCharPresentTestPointName.Add(testPoint.TestPointName);
                                                }
                                            }
                                            else if (testPoint.TestPlanName.Length > 100)
                                            {
                                                if (!lengthCharPresentTestPlanName.Contains(testPoint.TestPlanName))
                                                {
                                                    lengthCharPresentTestPlanName.Add(testPoint.TestPlanName);
                                                }
                                            }
                                            else if (testPoint.Description.Length > 140)
                                            {
                                                if (!lengthCharPresentDescription.Contains(testPoint.Description))
                                                {
                                                    lengthCharPresentDescription.Add(testPoint.Description);
                                                }
                                            }
                                            else
                                            {
                                                testPoints.Add(testPoint);
                                            }
                                        }
                                    }


                                }
                                else
                                {
                                    if (!firstLevelLocations.Contains(l1))
                                    {
                                        firstLevelLocations.Add(l1);
                                    }
                                }

                            }

                            foreach (string item in lengthCharPresentTestPointName)
                            {
                                if (item.Length > 100)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.TestpointMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                                else
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.StringContainSpecialCharacter_String + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }

                            }

                            foreach (string item in lengthCharPresentTestPlanName)
                            {
                                if (item.Length > 100)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.TestPlanMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                            }



                            foreach (string item in lengthCharPresentDescription)
                            {
                                if (item.Length > 140)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.DescriptionMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                            }



                            // For an existing plant the cascade reports a special character first,
                            // then a Location1 that is not among the mapped locations. A mapped
                            // value that reaches the end is over 50 characters and gets the length
                            // message.
                            foreach (string l1 in firstLevelLocations)
                            {
                                if (StringContainSpecialCharacter(l1))
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + l1 + " " + Messages.StringContainSpecialCharacter_String + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                                else if (!firstLevelMappedLocations.Contains(l1))
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + l1 + " " + Messages.PlantImport_NotacessPresent + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                                else if (l1.Length <= 50)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + l1 + " " + Messages.NewPlantImport_DataAlreadyPresent + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                                else
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + l1 + " " + Messages.Facility_namesLength_Text + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                            }

                            TestPointsOut_ = testPoints;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "ExcelDataAdapter.ReadTestPoints");
            }

            // Both outputs are assigned here on every path. The log always ends with one extra
            // entry whose Description is empty and whose IsFatal is false.
            TestPointsOut = TestPointsOut_;
            logMessageOut_.Add(new ImportLogContainer() { Description = "", IsFatal = false });
            logMessageoutTemp = logMessageOut_;
        }

        /// <summary>   Reads a test results. </summary>
        ///
        /// <param name="testResultMapping">            The test result mapping. </param>
        /// <param name="isNewPlant">                   True if is new plant, false if not. </param>
        /// <param name="dbPlantLocations">             List of database plant locations. </param>
        /// <param name="firstLevelMappedLocations">    List of first level mapped locations. </param>
        /// <param name="TestPointResultsOut">          [out] The test point results. </param>
        /// <param name="logMessageoutTemp">            [out] Message describing the log out temporary. </param>
        private void ReadTestResults(Dictionary<string, string> testResultMapping, bool isNewPlant, List<string> dbPlantLocations, List<string> firstLevelMappedLocations , out List<TestResultImport> TestPointResultsOut, out List<ImportLogContainer> logMessageoutTemp)
        {
            // Readings are collected like test points, with two differences: each row's ResultDate
            // is parsed first, and the result and retest verdicts are worked out from the
            // thresholds before the row is filtered.
            var TestPointResultsOut_ = new List<TestResultImport>();
            var logMessageOut_ = new List<ImportLogContainer>();

            List<string> firstLevelLocations = new List<string>();
            List<string> lengthCharPresentTestPointName = new List<string>();
            List<string> lengthCharPresentTestPlanName = new List<string>();
            // Holds the dates, formatted as dd/MM/yyyy, of rows whose ResultDate has no time of
            // day. Each distinct date is logged once.
            List<string> wrongResultDesc = new List<string>();

            try
            {
                using (var data = ReadDataFromExcel(TestResultFilePath, testResultMapping))
                {
                    if (data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                    {
                        var dataAdapter = new MdbDataAdapter("", "");
                        List<TestResultImport> testResults = new List<TestResultImport>();

                        if (isNewPlant)
                        {
                            // A ResultDate whose time part is exactly midnight is treated as
                            // having no timestamp.
                            var defaultTimeSpan = new TimeSpan(0, 0, 0);
                            for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                            {
                                DataRow row = data.Tables[0].Rows[fileRow];
                                string location1 = ExtractString(row, testResultMapping, "Location1");
                                // Convert.ToDateTime parses with the current culture. A blank or
                                // unparseable ResultDate throws FormatException, which ends the
                                // whole read in the catch below with no readings returned.
                                DateTime resultDate = Convert.ToDateTime(ExtractString(row, testResultMapping, "ResultDate"));
                                string result = "";
                                string retestResult = "";
                                // The two thresholds and two values are nullable. A lifted
                                // comparison with a null operand is false, and each branch below
                                // also tests for null explicitly.
                                int? passThreshold = dataAdapter.GetInteger(ExtractString(row, testResultMapping, "PassThreshold"));
                                int? failThreshold = dataAdapter.GetInteger(ExtractString(row, testResultMapping, "FailThreshold"));
                                double? resultValue = dataAdapter.GetDouble(ExtractString(row, testResultMapping, "ResultValue"));
                                double? retestResultValue = dataAdapter.GetDouble(ExtractString(row, testResultMapping, "RetestResultValue"));
                                // The verdict is pass when the value is at or under the pass
                                // threshold, fail when it is at or over the fail threshold, and
                                // caution when it lies between them. It stays empty when the
                                // numbers it needs are missing. Example: with pass 150 and fail
                                // 300, 120 and 150 pass, 200 is caution and 300 fails.
                                if (resultValue <= passThreshold && (resultValue != null && passThreshold != null))
                                {                                    
                                    result = "pass";
                                }
                                else if (resultValue >= failThreshold && (resultValue != null && failThreshold != null))
                                {                                    
                                    result = "fail";
                                }
                                else if (resultValue >= passThreshold && resultValue <= failThreshold && (resultValue != null && passThreshold != null && failThreshold != null))
                                {                                    
                                    result = "caution";
                                }
                                // The retest verdict applies the same thresholds and rules to the
                                // retest value, and stays empty when there is no retest value.
                                if (retestResultValue <= passThreshold && (retestResultValue != null && passThreshold != null))
                                {                                    
                                    retestResult = "pass";
                                }
                                else if (retestResultValue >= failThreshold && (retestResultValue != null && failThreshold != null))
                                {                                    
                                    retestResult = "fail";
                                }
                                else if (retestResultValue >= passThreshold && retestResultValue <= failThreshold && (retestResultValue != null && passThreshold != null && failThreshold != null))
                                {                                    
                                    retestResult = "caution";
                                }
                                // New plant: a row is kept if Location1 passes the same checks as
                                // for test points and ResultDate carries a time. A row failing
                                // both checks is reported only for its date, because the date
                                // branch is tested before the location branch below.
                                if (!StringContainSpecialCharacter(location1) && (!dbPlantLocations.Contains(location1)) && (location1.Length <= 50) && resultDate.TimeOfDay != defaultTimeSpan)
                                {
                                    // Thresholds and values are read from the row again rather
                                    // than reused from the locals above. The verdict strings go
                                    // through GetDefaultResultValue, and both dates go through
                                    // GetDefaultDateTime.
                                    TestResultImport testPointResult = new TestResultImport
                                    {
                                        Row = fileRow + 1,
                                        Location1 = ExtractString(row, testResultMapping, "Location1"),
                                        Location2 = ExtractString(row, testResultMapping, "Location2"),
                                        Location3 = ExtractString(row, testResultMapping, "Location3"),
                                        Location4 = ExtractString(row, testResultMapping, "Location4"),
                                        Location5 = ExtractString(row, testResultMapping, "Location5"),
                                        PassThreshold = dataAdapter.GetInteger(ExtractString(row, testResultMapping, "PassThreshold")),
                                        FailThreshold = dataAdapter.GetInteger(ExtractString(row, testResultMapping, "FailThreshold")),
                                        ResultValue = dataAdapter.GetDouble(ExtractString(row, testResultMapping, "ResultValue")),
                                        RetestResultValue = dataAdapter.GetDouble(ExtractString(row, testResultMapping, "RetestResultValue")),
                                        Result = dataAdapter.GetDefaultResultValue(result),
                                        ResultComment = ExtractString(row, testResultMapping, "ResultComment"),
                                        ResultDate = dataAdapter.GetDefaultDateTime(ExtractString(row, testResultMapping, "ResultDate")),
                                        RetestComment = ExtractString(row, testResultMapping, "RetestComment"),
                                        RetestResult = dataAdapter.GetDefaultResultValue(retestResult),
                                        RetestResultDate = dataAdapter.GetDefaultDateTime(ExtractString(row, testResultMapping, "RetestResultDate")),
                                        TestMethod = ExtractString(row, testResultMapping, "TestMethod"),
                                        Parameter1 = ExtractString(row, testResultMapping, "Parameter1"),
                                        Parameter2 = ExtractString(row, testResultMapping, "Parameter2"),
                                        Parameter3 = ExtractString(row, testResultMapping, "Parameter3"),
                                        TestPlanName = ExtractString(row, testResultMapping, "TestPlanName"),
                                        TestPointName = ExtractString(row, testResultMapping, "TestPointName")
                                    };

                                    // As for test points, a reading needs a name and must have no
                                    // special character in any string property. Its name and plan
                                    // name may each have at most 100 characters, and readings have
                                    // no description limit.
                                    if (!string.IsNullOrEmpty(testPointResult.TestPointName))
                                    {
                                        List<string> listStringSpecialChar = GetPropertyValues(testPointResult);
                                        if (listStringSpecialChar.Count() > 0)
                                        {
                                            foreach (string item in listStringSpecialChar)
                                            {
                                                if (!lengthCharPresentTestPointName.Contains(item))
                                                {
                                                    lengthCharPresentTestPointName.Add(item);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (testPointResult.TestPointName.Length > 100)
                                            {
                                                if (!lengthCharPresentTestPointName.Contains(testPointResult.TestPointName))
                                                {
                                                    lengthCharPresentTestPointName.Add(testPointResult.TestPointName);
                                                }
                                            }
                                            else if (testPointResult.TestPlanName.Length > 100)
                                            {
                                                if (!lengthCharPresentTestPlanName.Contains(testPointResult.TestPlanName))
                                                {
                                                    lengthCharPresentTestPlanName.Add(testPointResult.TestPlanName);
                                                }
                                            }
                                            else
                                            {
                                                testResults.Add(testPointResult);
                                            }
                                        }

                                    }


                                }
                                else if (resultDate.TimeOfDay == defaultTimeSpan)
                                {
                                    // Only the date part is logged, once per distinct date, so
                                    // many rows from the same day give one message.
                                    if (!wrongResultDesc.Contains(resultDate.Date.ToString("dd/MM/yyyy")))
                                        wrongResultDesc.Add(resultDate.Date.ToString("dd/MM/yyyy"));
                                }
                                else
                                {
                                    if (!firstLevelLocations.Contains(location1))
                                    {
                                        firstLevelLocations.Add(location1);
                                    }
                                }
                            }

                            // Reported as for test points, with the test result file named in the
                            // message.
                            foreach (string item in lengthCharPresentTestPointName)
                            {
                                if (item.Length > 100)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.TestpointMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                                else
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.StringContainSpecialCharacter_String + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                            }

                            foreach (string item in lengthCharPresentTestPlanName)
                            {
                                if (item.Length > 100)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.TestPlanMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                            }

                            // For new plants, missing-timestamp messages come after the name
                            // messages; for existing plants they come first.
                            foreach (string item in wrongResultDesc)
                            {
                                logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " Result date not contain timestamp. " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                            }

                            // Same cascade as the new-plant test point report: a special character
                            // first, then a location already present in the plant, otherwise one
                            // over 50 characters.
                            foreach (string location1 in firstLevelLocations)
                            {
                                if (StringContainSpecialCharacter(location1))
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + location1 + " " + Messages.StringContainSpecialCharacter_String + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                                else if (location1.Length <= 50)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + location1 + " " + Messages.NewPlantImport_DataAlreadyPresent + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                                else
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + location1 + " " + Messages.Facility_namesLength_Text + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }


                            }

                            TestPointResultsOut_ = testResults;
                        }
                        else
                        {
                            // Existing plant: ResultDate and Location1 are read in the opposite
                            // order from the new-plant branch, but both are read before any
                            // filtering, so a bad ResultDate still ends the read.
                            var defaultTimeSpan = new TimeSpan(0, 0, 0);
                            for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                            {
                                DataRow row = data.Tables[0].Rows[fileRow];
                                DateTime resultDate = Convert.ToDateTime(ExtractString(row, testResultMapping, "ResultDate"));
                                string location1 = ExtractString(row, testResultMapping, "Location1");
                                string result = "";
                                string retestResult = "";
                                int? passThreshold = dataAdapter.GetInteger(ExtractString(row, testResultMapping, "PassThreshold"));
                                int? failThreshold = dataAdapter.GetInteger(ExtractString(row, testResultMapping, "FailThreshold"));
                                double? resultValue = dataAdapter.GetDouble(ExtractString(row, testResultMapping, "ResultValue"));
                                double? retestResultValue = dataAdapter.GetDouble(ExtractString(row, testResultMapping, "RetestResultValue"));
                                if (resultValue <= passThreshold && (resultValue != null && passThreshold != null))
                                {                                    
                                    result = "pass";
                                }
                                else if (resultValue >= failThreshold && (resultValue != null && failThreshold != null))
                                {                                    
                                    result = "fail";
                                }
                                else if (resultValue >= passThreshold && resultValue <= failThreshold && (resultValue != null && passThreshold != null && failThreshold != null))
                                {                                    
                                    result = "caution";
                                }
                                if (retestResultValue <= passThreshold && (retestResultValue != null && passThreshold != null))
                                {                                    
                                    retestResult = "pass";
                                }
                                else if (retestResultValue >= failThreshold && (retestResultValue != null && failThreshold != null))
                                {                                   
                                    retestResult = "fail";
                                }
                                else if (retestResultValue >= passThreshold && retestResultValue <= failThreshold && (retestResultValue != null && passThreshold != null && failThreshold != null))
                                {                                   
                                    retestResult = "caution";
                                }

                                // This condition does not test Location1 for special characters.
                                // Such a value is still caught by GetPropertyValues below when the
                                // row has a test point name; a row without one is dropped
                                // silently.
                                if ((location1.Length <= 50) && resultDate.TimeOfDay != defaultTimeSpan && firstLevelMappedLocations.Contains(location1))
                                {
                                    TestResultImport testPointResult = new TestResultImport
                                    {
                                        Row = fileRow + 1,
                                        Location1 = ExtractString(row, testResultMapping, "Location1"),
                                        Location2 = ExtractString(row, testResultMapping, "Location2"),
                                        Location3 = ExtractString(row, testResultMapping, "Location3"),
                                        Location4 = ExtractString(row, testResultMapping, "Location4"),
                                        Location5 = ExtractString(row, testResultMapping, "Location5"),
                                        Result = dataAdapter.GetDefaultResultValue(result),
                                        ResultComment = ExtractString(row, testResultMapping, "ResultComment"),
                                        ResultDate = dataAdapter.GetDefaultDateTime(ExtractString(row, testResultMapping, "ResultDate")),
                                        ResultValue = dataAdapter.GetDouble(ExtractString(row, testResultMapping, "ResultValue")),
                                        RetestComment = ExtractString(row, testResultMapping, "RetestComment"),
                                        RetestResult = dataAdapter.GetDefaultResultValue(retestResult),
                                        RetestResultDate = dataAdapter.GetDefaultDateTime(ExtractString(row, testResultMapping, "RetestResultDate")),
                                        RetestResultValue = dataAdapter.GetDouble(ExtractString(row, testResultMapping, "RetestResultValue")),
                                        TestMethod = ExtractString(row, testResultMapping, "TestMethod"),
                                        Parameter1 = ExtractString(row, testResultMapping, "Parameter1"),
                                        Parameter2 = ExtractString(row, testResultMapping, "Parameter2"),
                                        Parameter3 = ExtractString(row, testResultMapping, "Parameter3"),
                                        TestPlanName = ExtractString(row, testResultMapping, "TestPlanName"),
                                        TestPointName = ExtractString(row, testResultMapping, "TestPointName"),
                                        PassThreshold = dataAdapter.GetInteger(ExtractString(row, testResultMapping, "PassThreshold")),
                                        FailThreshold = dataAdapter.GetInteger(ExtractString(row, testResultMapping, "FailThreshold"))
                                    };

                                    if (!string.IsNullOrEmpty(testPointResult.TestPointName))
                                    {
                                        List<string> listStringSpecialChar = GetPropertyValues(testPointResult);
                                        if (listStringSpecialChar.Count() > 0)
                                        {
                                            foreach (string item in listStringSpecialChar)
                                            {
                                                if (!lengthCharPresentTestPointName.Contains(item))
                                                {
                                                    lengthCharPresentTestPointName.Add(item);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (testPointResult.TestPointName.Length > 100)
                                            {
                                                if (!lengthCharPresentTestPointName.Contains(testPointResult.TestPointName))
                                                {
                                                    lengthCharPresentTestPointName.Add(testPointResult.TestPointName);
                                                }
                                            }
                                            else if (testPointResult.TestPlanName.Length > 100)
                                            {
                                                if (!lengthCharPresentTestPlanName.Contains(testPointResult.TestPlanName))
                                                {
                                                    lengthCharPresentTestPlanName.Add(testPointResult.TestPlanName);
                                                }
                                            }
                                            else
                                            {
                                                testResults.Add(testPointResult);
                                            }
                                        }

                                    }

                                }
                                else if (resultDate.TimeOfDay == defaultTimeSpan)
                                {
                                    if (!wrongResultDesc.Contains(resultDate.Date.ToString("dd/MM/yyyy")))
                                        wrongResultDesc.Add(resultDate.Date.ToString("dd/MM/yyyy"));
                                }
                                else
                                {
                                    if (!firstLevelLocations.Contains(location1))
                                    {
                                        firstLevelLocations.Add(location1);
                                    }
                                }
                            }

                            foreach (string item in wrongResultDesc)
                            {
                                logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " Result date not contain timestamp. " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                            }

                            foreach (string item in lengthCharPresentTestPointName)
                            {
                                if (item.Length > 100)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.TestpointMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                                else
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.StringContainSpecialCharacter_String + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                            }

                            foreach (string item in lengthCharPresentTestPlanName)
                            {
                                if (item.Length > 100)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + item + " " + Messages.TestPlanMaxLengthErrorMessage + " " + Messages.NewPlantImport_TestPointFile, IsFatal = false });
                                }
                            }

                            // Values here were rejected for being over 50 characters or not
                            // mapped. A special character is reported first when present, then a
                            // missing mapping, and a mapped value that reaches the end gets the
                            // length message.
                            foreach (string location1 in firstLevelLocations)
                            {
                                if (StringContainSpecialCharacter(location1))
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + location1 + " " + Messages.StringContainSpecialCharacter_String + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                                else if (!firstLevelMappedLocations.Contains(location1))
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + location1 + " " + Messages.PlantImport_NotacessPresent + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                                else if (location1.Length <= 50)
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + location1 + " " + Messages.NewPlantImport_DataAlreadyPresent + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                                else
                                {
                                    logMessageOut_.Add(new ImportLogContainer() { Description = "'" + location1 + " " + Messages.Facility_namesLength_Text + " " + Messages.NewPlantImport_TestResultFile, IsFatal = false });
                                }
                            }

                            TestPointResultsOut_ = testResults;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "ExcelDataAdapter.ReadTestResults");
            }

            // As for test points, both outputs are set on every path, and the log ends with one
            // entry whose Description is empty.
            TestPointResultsOut = TestPointResultsOut_;
            logMessageOut_.Add(new ImportLogContainer() { Description = "", IsFatal = false });
            logMessageoutTemp = logMessageOut_;
        }

        /// <summary>
        /// Returns the values of every non-indexed public string property of obj that contain a
        /// special character. Null values become empty through Convert.ToString and so never match.
        /// Example: a reading with TestPointName "A&lt;B" and ResultComment "50%" yields both
        /// strings.
        /// </summary>
        private List<string> GetPropertyValues(object obj)
        {
            List<string> props_ = new List<string>();
            foreach (PropertyInfo pi in obj.GetType().GetProperties())
            {
                if (pi.GetIndexParameters().Length == 0 && pi.PropertyType.Name.ToUpper() == "STRING" && StringContainSpecialCharacter(Convert.ToString(pi.GetValue(obj))))
                {
                    props_.Add(pi.GetValue(obj).ToString());
                }
            }
            return props_;
        }

        /// <summary>
        /// True when input contains any of ~, &lt;, &gt; or %. A null input throws
        /// NullReferenceException, so the callers pass ExtractString results or Convert.ToString
        /// output, and neither of those is ever null.
        /// </summary>
        private bool StringContainSpecialCharacter(string input)
        {
            bool output = false;
            if (input.Contains("~") || input.Contains("<") || input.Contains(">") || input.Contains("%"))
            {
                output = true;
            }
            return output;
        }
        /// <summary>   Check multiple levels. </summary>
        ///
        /// <param name="data">         The data. </param>
        ///
        /// <returns>   True if it succeeds, false if it fails. </returns>
        public bool CheckMultipleLevels(MappingViewModel data, bool isNewPlant)
        {
            // The mapping dictionaries are built as in ReadExcelIntoNG3Schema, so duplicate column
            // keys throw here too.
            bool output = false;

            Dictionary<string, string> testPointMapping = new Dictionary<string, string>();
            Dictionary<string, string> testPlanMapping = new Dictionary<string, string>();
            Dictionary<string, string> testResultMapping = new Dictionary<string, string>();

            data.TestPointMapping.MappingEntry.ForEach(x => testPointMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));
            data.TestPlanMapping.MappingEntry.ForEach(x => testPlanMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));
            data.TestResultMapping.MappingEntry.ForEach(x => testResultMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));

            // Returns false when neither path is set. Otherwise ReadMultipleLevels reads each file
            // whose mapping is non-empty.
            if (!string.IsNullOrEmpty(TestPointFilePath) || !string.IsNullOrEmpty(TestResultFilePath))
            {                
                output = ReadMultipleLevels(testPointMapping, testResultMapping, isNewPlant);
            }
            return output;
        }

        /// <summary>   Reads the multiple levels. </summary>
        ///
        /// <param name="testPointMapping"> The test point mapping. </param>
        /// <param name="testResultMapping">The test result mapping. </param>
        ///
        /// <returns>   True if it succeeds, false if it fails. </returns>
        private bool ReadMultipleLevels(Dictionary<string, string> testPointMapping, Dictionary<string, string> testResultMapping, bool isNewPlant)
        {
            // Only a new-plant import can yield true. For an existing plant no rows are examined
            // and every flag stays false.
            bool IsMultipleLevels = false;
            bool IsMultipleLevelsFromTP = false;
            bool IsMultipleLevelsFromTR = false;
            List<string> allLocationsTp = new List<string>();
            List<string> allLocationsTr = new List<string>();
            List<string> allLocations = new List<string>();

            try
            {
                //test point file
                if (testPointMapping.Count != 0)
                {
                    // Both files share one try, so an exception while reading the test point file
                    // also skips the test result file. The decision below then uses whatever had
                    // been collected.
                    using (var data = ReadDataFromExcel(TestPointFilePath, testPointMapping))
                    {
                        if (data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                        {
                            // Check if multiple levels exist
                            if (isNewPlant)
                            {
                                for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                                {
                                    DataRow row = data.Tables[0].Rows[fileRow];

                                    // Blank Location1 values are ignored. Each remaining value
                                    // goes both to this file's list and to the combined list.
                                    string l1 = ExtractString(row, testPointMapping, "Location1");
                                    if (l1 != "" && l1 != null)
                                    {
                                        allLocationsTp.Add(l1);
                                        allLocations.Add(l1);
                                    }
                                }
                                // Distinct is case-sensitive, so "North" and "north" count as two
                                // locations.
                                if (allLocationsTp.Distinct().ToList().Count > 1)
                                {
                                    IsMultipleLevelsFromTP = true;
                                }
                                else
                                {
                                    IsMultipleLevelsFromTP = false;
                                }
                            }
                        }
                    }
                }

                //test result file
                if (testResultMapping.Count != 0)
                {
                    using (var data = ReadDataFromExcel(TestResultFilePath, testResultMapping))
                    {
                        if (data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                        {
                            // Check if multiple levels exist
                            if (isNewPlant)
                            {
                                for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                                {
                                    DataRow row = data.Tables[0].Rows[fileRow];

                                    string l1 = ExtractString(row, testResultMapping, "Location1");
                                    if (l1 != "" && l1 != null)
                                    {
                                        allLocationsTr.Add(l1);
                                        allLocations.Add(l1);
                                    }
                                }
                                if (allLocationsTr.Distinct().ToList().Count > 1)
                                {
                                    IsMultipleLevelsFromTR = true;
                                }
                                else
                                {
                                    IsMultipleLevelsFromTR = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "ExcelDataAdapter.ReadMultipleLevels");
            }

            // The result is true when either file alone has more than one distinct Location1, or
            // when both files together do. Example: test points all at "North" and readings all at
            // "South" give one distinct value per file but two combined, so the result is true.
            if (IsMultipleLevelsFromTP == true && IsMultipleLevelsFromTR == true)
            {
                IsMultipleLevels = true;
            }
            else if (IsMultipleLevelsFromTP == true && IsMultipleLevelsFromTR == false)
            {
                IsMultipleLevels = true;
            }
            else if (IsMultipleLevelsFromTP == false && IsMultipleLevelsFromTR == true)
            {
                IsMultipleLevels = true;
            }
            else if(allLocations.Distinct().ToList().Count > 1)
            {
                IsMultipleLevels = true;
            } 
            else
            {
                IsMultipleLevels = false;
            }
            return IsMultipleLevels;
            
        }

        /// <summary>   Check for existing levels. </summary>
        ///
        /// <param name="data">             The data. </param>
        /// <param name="isNewPlant">       True if is new plant, false if not. </param>
        /// <param name="dbPlantLocations"> List of database plant locations. </param>
        ///
        /// <returns>   A List&lt;string&gt; </returns>
        public List<string> CheckExistingLevels(MappingViewModel data, bool isNewPlant, List<string> dbPlantLocations)
        {
            // Returns an empty list when neither the test point nor the test result path is set.
            List<string> output = new List<string>();

            Dictionary<string, string> testPointMapping = new Dictionary<string, string>();
            Dictionary<string, string> testPlanMapping = new Dictionary<string, string>();
            Dictionary<string, string> testResultMapping = new Dictionary<string, string>();

            data.TestPointMapping.MappingEntry.ForEach(x => testPointMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));
            data.TestPlanMapping.MappingEntry.ForEach(x => testPlanMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));
            data.TestResultMapping.MappingEntry.ForEach(x => testResultMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));

            if (!string.IsNullOrEmpty(TestPointFilePath) || !string.IsNullOrEmpty(TestResultFilePath))
            {
                output = ReadExistingLevels(testPointMapping, testResultMapping, isNewPlant, dbPlantLocations);
            }
            return output;
        }

        /// <summary>   Reads the existing levels. </summary>
        ///
        /// <param name="testPointMapping"> The test point mapping. </param>
        /// <param name="testResultMapping">The test result mapping. </param>
        /// <param name="isNewPlant">       True if is new plant, false if not. </param>
        /// <param name="dbPlantLocations"> List of database plant locations. </param>
        ///
        /// <returns>   A List&lt;string&gt; </returns>
        private List<string> ReadExistingLevels(Dictionary<string, string> testPointMapping, Dictionary<string, string> testResultMapping, bool isNewPlant, List<string> dbPlantLocations)
        {

            // For new plants only, collects each non-blank Location1 that already appears in
            // dbPlantLocations, compared exactly. Entries are not deduplicated: a location on
            // three rows appears three times, with test point rows first and then test result
            // rows.
            List<string> fileLevels = new List<string>();
            List<string> fileLevelsFromTestResult = new List<string>();

            try
            {
                // As in ReadMultipleLevels, one try covers both files, so a failure in the first
                // loses the second. Values gathered before the failure are still returned.
                if (testPointMapping.Count != 0)
                {
                    using (var data = ReadDataFromExcel(TestPointFilePath, testPointMapping))
                    {
                        if (data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                        {
                            if (isNewPlant)
                            {
                                for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                                {
                                    DataRow row = data.Tables[0].Rows[fileRow];

                                    string l1 = ExtractString(row, testPointMapping, "Location1");
                                    if (l1 != "" && l1 != null)
                                    {
                                        if (dbPlantLocations.Contains(l1))
                                        {
                                            fileLevels.Add(l1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (testResultMapping.Count != 0)
                {
                    using (var data = ReadDataFromExcel(TestResultFilePath, testResultMapping))
                    {
                        if (data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                        {
                            if (isNewPlant)
                            {
                                for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                                {
                                    DataRow row = data.Tables[0].Rows[fileRow];

                                    string l1 = ExtractString(row, testResultMapping, "Location1");
                                    if (l1 != "" && l1 != null)
                                    {
                                        if (dbPlantLocations.Contains(l1))
                                        {
                                            fileLevelsFromTestResult.Add(l1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "ExcelDataAdapter.ReadMultipleLevels");
            }
            fileLevels.AddRange(fileLevelsFromTestResult);
            return fileLevels;
        }

        public Tuple<bool, Dictionary<string, string>> CheckMultipleSamplePlans(MappingViewModel data, bool isNewPlant, int organizationId)
        {
            Dictionary<string, string> testPointMapping = new Dictionary<string, string>();
            Dictionary<string, string> testPlanMapping = new Dictionary<string, string>();
            Dictionary<string, string> testResultMapping = new Dictionary<string, string>();

            // Starts as false with a null dictionary, and callers receive this value when neither
            // path is set.
            Tuple<bool, Dictionary<string, string>> output = new Tuple<bool, Dictionary<string, string>>(false, null);

            data.TestPointMapping.MappingEntry.ForEach(x => testPointMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));
            data.TestPlanMapping.MappingEntry.ForEach(x => testPlanMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));
            data.TestResultMapping.MappingEntry.ForEach(x => testResultMapping.Add(x.ColumnName, x.Choices.FirstOrDefault()));

            if (!string.IsNullOrEmpty(TestPointFilePath) || !string.IsNullOrEmpty(TestResultFilePath))
            {
                output = ReadMultipleSamplePlans(testPointMapping, testResultMapping, isNewPlant, organizationId);
            }
            return output;
        }

        private Tuple<bool, Dictionary<string, string>> ReadMultipleSamplePlans(Dictionary<string, string> testPointMapping, Dictionary<string, string> testResultMapping, bool isNewPlant, int organizationId)
        {

            // Looks for sample plans not yet stored for the organization whose rows disagree on
            // SampleId or location. It also collects plans that are already stored, paired with
            // the first Location1 seen for each. Only new-plant files whose mapping has a
            // "SampleId" key are examined.
            List<bool> IsMultiplePlansFromTP = new List<bool>();
            List<bool> IsMultiplePlansFromTR = new List<bool>();
            List<checkMultipleSamplePlans> allPlansTp = new List<checkMultipleSamplePlans>();
            List<checkMultipleSamplePlans> allPlansTr = new List<checkMultipleSamplePlans>();
            // Maps each already stored plan name to the first Location1 it was seen with. Both
            // files share this dictionary, so a test point row wins over a test result row for the
            // same name.
            Dictionary<string, string> allPlans = new Dictionary<string, string>();

            try
            {
                //test point file
                if (testPointMapping.Count != 0)
                {
                    // The "SampleId" key must be mapped, because the conflict rules below compare
                    // SampleId values.
                    if (testPointMapping.ToList().Where(x => x.Key == "SampleId").ToList().Count != 0)
                    {
                        MdbDataAdapter dataAdapter = new MdbDataAdapter("", "");
                        
                        using (var data = ReadDataFromExcel(TestPointFilePath, testPointMapping))
                        {
                            if (data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                            {
                                if (isNewPlant)
                                {
                                    // Rows whose second selected column is null are marked
                                    // deleted, walking from the last row back. The column at index
                                    // 1 is the second mapped value in the dictionary's order, not
                                    // a fixed field.
                                    for (int fileRow = data.Tables[0].Rows.Count - 1; fileRow >= 0; fileRow--)
                                    {
                                        if (data.Tables[0].Rows[fileRow][1] == DBNull.Value) { data.Tables[0].Rows[fileRow].Delete(); }
                                    }

                                    // AcceptChanges removes the rows marked as deleted, so the
                                    // loop below sees only the remaining rows.
                                    data.Tables[0].AcceptChanges();

                                    DataMigration ds = new DataMigration();
                                    // Plans already stored for the organization. A row's plan
                                    // counts as new unless one of them has the same exact name and
                                    // the location id that GetLocationId returns for the row's
                                    // Location1.
                                    List<TestPlanMaster> dbTestPlans = ds.GetDBSamplePlans(organizationId);

                                    for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                                    {
                                        DataRow row = data.Tables[0].Rows[fileRow];
                                        string PlanName = ExtractString(row, testPointMapping, "TestPlanName");
                                        string l1 = ExtractString(row, testPointMapping, "Location1");
                                        int locId = ds.GetLocationId(l1);

                                        // The Where already requires an exact name match, so the
                                        // Contains test is true exactly when such a stored plan
                                        // exists. New plans become candidates, and existing ones
                                        // are added to allPlans once.
                                        if (!dbTestPlans.Where(x=>x.LocationId==locId && x.TestPlanName==PlanName ).Select(c => c.TestPlanName).ToList().Contains(PlanName))
                                        {
                                            checkMultipleSamplePlans samplePlan = new checkMultipleSamplePlans
                                            {                                                
                                                SamplePlanId = dataAdapter.GetShort(ExtractString(row, testPointMapping, "SampleId")),
                                                SamplePlanName = ExtractString(row, testPointMapping, "TestPlanName"),
                                                Location = ExtractString(row, testPointMapping, "Location1")
                                            };

                                            // Candidates are not deduplicated, so there is one
                                            // entry per row.
                                            allPlansTp.Add(samplePlan);

                                        }
                                        else if (!allPlans.ContainsKey(PlanName))
                                        {
                                            allPlans.Add(PlanName, l1);
                                        }
                                    }

                                    var dbPlansTp = allPlansTp.ToList();
                                    // The candidates are joined with a copy of themselves on plan
                                    // name. The first rule flags a plan used at one location with
                                    // two SampleId values; the second flags one SampleId used for
                                    // a plan at two locations. Example: ("Daily","North",1) with
                                    // ("Daily","North",2) trips the first rule, and
                                    // ("Daily","North",1) with ("Daily","South",1) trips the
                                    // second.
                                    if (allPlansTp.Join(dbPlansTp, first => first.SamplePlanName, second => second.SamplePlanName, (first, second) => new { first, second }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location == a.second.Location && a.first.SamplePlanId != a.second.SamplePlanId).Select(a => a.first).ToList().Count > 0)
                                    {
                                        IsMultiplePlansFromTP.Add(true);
                                    }
                                    if (allPlansTp.Join(dbPlansTp, first => first.SamplePlanName, second => second.SamplePlanName, (first, second) => new { first, second }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location != a.second.Location && a.first.SamplePlanId == a.second.SamplePlanId).Select(a => a.first).ToList().Count > 0)
                                    {
                                        IsMultiplePlansFromTP.Add(true);
                                    }
                                }
                            }
                        }
                    }
                }

                //test result file
                if (testResultMapping.Count != 0)
                {
                    // The test result file goes through the same steps, adding its stored plans to
                    // the shared allPlans and setting its own flags.
                    if (testResultMapping.ToList().Where(x => x.Key == "SampleId").ToList().Count != 0)
                    {
                        MdbDataAdapter dataAdapter = new MdbDataAdapter("", "");
                        using (var data = ReadDataFromExcel(TestResultFilePath, testResultMapping))
                        {

                            if (data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                            {
                                if (isNewPlant)
                                {
                                    for (int fileRow = data.Tables[0].Rows.Count - 1; fileRow >= 0; fileRow--)
                                    {
                                        if (data.Tables[0].Rows[fileRow][1] == DBNull.Value) { data.Tables[0].Rows[fileRow].Delete(); }
                                    }

                                    data.Tables[0].AcceptChanges();

                                    DataMigration ds = new DataMigration();
                                    List<TestPlanMaster> dbTestPlans = ds.GetDBSamplePlans(organizationId);

                                    for (int fileRow = 0; fileRow < data.Tables[0].Rows.Count; fileRow++)
                                    {
                                        DataRow row = data.Tables[0].Rows[fileRow];
                                        string PlanName = ExtractString(row, testResultMapping, "TestPlanName");
                                        string l1 = ExtractString(row, testResultMapping, "Location1");
                                        int locId = ds.GetLocationId(l1);

                                        if (!dbTestPlans.Where(x => x.LocationId == locId && x.TestPlanName == PlanName).Select(c => c.TestPlanName).ToList().Contains(PlanName))
                                        {
                                            checkMultipleSamplePlans samplePlan = new checkMultipleSamplePlans
                                            {
                                                Location = ExtractString(row, testResultMapping, "Location1"),
                                                SamplePlanId = dataAdapter.GetShort(ExtractString(row, testResultMapping, "SampleId")),
                                                SamplePlanName = ExtractString(row, testResultMapping, "TestPlanName")
                                            };

                                            allPlansTr.Add(samplePlan);
                                        }
                                        else if (!allPlans.ContainsKey(PlanName))
                                        {
                                            allPlans.Add(PlanName, l1);
                                        }

                                    }

                                    var dbPlansTr = allPlansTr.ToList();
                                    if (allPlansTr.Join(dbPlansTr, first => first.SamplePlanName, second => second.SamplePlanName, (first, second) => new { first, second }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location == a.second.Location && a.first.SamplePlanId != a.second.SamplePlanId).Select(a => a.first).ToList().Count > 0)
                                    {
                                        IsMultiplePlansFromTR.Add(true);
                                    }
                                    if (allPlansTr.Join(dbPlansTr, first => first.SamplePlanName, second => second.SamplePlanName, (first, second) => new { first, second }).Where(a => a.first.SamplePlanName == a.second.SamplePlanName && a.first.Location != a.second.Location && a.first.SamplePlanId == a.second.SamplePlanId).Select(a => a.first).ToList().Count > 0)
                                    {
                                        IsMultiplePlansFromTR.Add(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, OrganizationName, "ExcelDataAdapter.ReadMultipleSamplePlans");
            }

            bool IsMultiplePlans = false;
            // A flag from either file makes the result true. The dictionary is returned in every
            // case and, after an exception, holds only the plans gathered before it.
            if (IsMultiplePlansFromTP.Count > 0 || IsMultiplePlansFromTR.Count > 0)
            {
                IsMultiplePlans = true;
            }
            else
            {
                IsMultiplePlans = false;
            }

            return new Tuple<bool, Dictionary<string, string>>(IsMultiplePlans, allPlans);
        }

    }

}
