namespace Torrador.Healthcare.Spark.Business
{
    using FileHelpers;
    using Torrador.Healthcare.Spark.Business.Resources;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Web;
    using System.Web.UI;
    using System.Windows.Forms;

    /// <summary>
    /// DataMigrationService inherits IDataMigrationService for Import data methods
    /// </summary>
    public partial class DataMigrationService : IDataMigrationService
    {
        /// <summary>
        /// Finds the location ID from the specified hierarchy
        /// </summary>
        /// <param name="childName">The child location name</param>
        /// <param name="leve_LM">The level of the child hierarchy (to determine correct containers)</param>
        /// <param name="importDataItem">A TestResultImport object</param>
        /// <param name="locationList">Collection of locations</param>
        /// <returns></returns>
        private int FindLocationIdFromHierarchy(string childName, string leve_LM, TestResultImport importDataItem, List<LocationMaster> locationList)
        {
            // Stays 0 when no location matches, so callers can tell an unresolved hierarchy from a
            // real ID.
            int locationId = 0;

            // In NG3 mode only two levels are used. The child is matched by name at any level, and
            // its parent must be named Location1. When several candidates pass, the last one in
            // list order wins.
            if (this.NG3Compatible)
            {
                // Two levels for NG3
                locationList.Where(x => x.LocationName.ToLower() == childName.ToLower()).ToList().ForEach(x =>
                {
                    // Check parent
                    if (locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId) != null &&
                        importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower())
                    {
                        locationId = x.LocationId;
                    }
                });
            }
            else
            {
                // leve_LM is the level text after the "|" returned by GetChildLocationName, for
                // example "5" from "Tap|5". Any other value leaves the result at 0.
                if (leve_LM == "5")
                {
                    // Names are compared case-insensitively through ToLower. Each level-5
                    // candidate must have Location4 to Location1 as its parent, grandparent and so
                    // on. If two candidates qualify, the later one overwrites the ID.
                    locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location5.ToLower() && x.Level == 5).ToList().ForEach(x =>
                    {
                        // Check ancestors
                        if (importDataItem.Location4.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower() &&
                            importDataItem.Location3.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId).LocationName.ToLower() &&
                            importDataItem.Location2.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == locationList.FirstOrDefault(a => a.LocationId == x.ParentLocationId).ParentLocationId).ParentLocationId).LocationName.ToLower() &&
                            importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == locationList.FirstOrDefault(a => a.LocationId == locationList.FirstOrDefault(t => t.LocationId == x.ParentLocationId).ParentLocationId).ParentLocationId).ParentLocationId).LocationName.ToLower())
                        {
                            locationId = x.LocationId;
                        }
                    });
                }

                // This is a separate if rather than part of the else-if chain below. It does not
                // change the outcome, because leve_LM holds only one value.
                if (leve_LM == "4")
                {
                    // A level-4 candidate must have Location3, Location2 and Location1 as its
                    // ancestors in that order.
                    locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location4.ToLower() && x.Level == 4).ToList().ForEach(x =>
                    {
                        // Check ancestors
                        if (importDataItem.Location3.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower() &&
                            importDataItem.Location2.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId).LocationName.ToLower() &&
                            importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == locationList.FirstOrDefault(a => a.LocationId == x.ParentLocationId).ParentLocationId).ParentLocationId).LocationName.ToLower())
                        {
                            locationId = x.LocationId;
                        }
                    });
                }
                else if (leve_LM == "3")
                {
                    // A level-3 candidate must have Location2 as its parent and Location1 as its
                    // grandparent.
                    locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location3.ToLower() && x.Level == 3).ToList().ForEach(x =>
                    {
                        // Check ancestors
                        if (importDataItem.Location2.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower() &&
                            importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == locationList.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId).LocationName.ToLower())
                        {
                            locationId = x.LocationId;
                        }
                    });
                }
                else if (leve_LM == "2")
                {
                    // A level-2 candidate must have Location1 as its parent.
                    locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location2.ToLower() && x.Level == 2).ToList().ForEach(x =>
                    {
                        // Check parent
                        if (importDataItem.Location1.ToLower() == locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName.ToLower())
                        {
                            locationId = x.LocationId;
                        }
                    });
                }
                else if (leve_LM == "1")
                {
                    locationList.Where(x => x.LocationName.ToLower() == importDataItem.Location1.ToLower() && x.Level == 1).ToList().ForEach(x =>
                    {
                        // A root location has no parent
                        if (locationList.FirstOrDefault(y => y.LocationId == x.ParentLocationId) == null)
                        {
                            locationId = x.LocationId;
                        }
                    });
                }
            }

            return locationId;
        }

        /// <summary>
        /// Returns fully qualified location description
        /// </summary>
        /// <param name="loc1">Location 1 name</param>
        /// <param name="loc2">Location 2 name</param>
        /// <param name="loc3">Location 3 name</param>
        /// <param name="loc4">Location 4 name</param>
        /// <param name="loc5">Location 5 name</param>
        /// <returns>Hierarchical description of location</returns>
        private string GetChildLocationDesc(string loc1, string loc2, string loc3, string loc4, string loc5)
        {
            // Location 1 is always included. Levels 2 to 5 are appended only when they are
            // non-empty and not the Unspecified placeholder, and each part is followed by ">". For
            // example, "Plant", "Line A", "", Unspecified, "Tap" gives "Plant>Line A>Tap>".
            string childLoc = loc1 + ">" + (!string.IsNullOrEmpty(loc2) && loc2 != Messages.DataMigration_Unspecified ? loc2 + ">" : string.Empty) + (!string.IsNullOrEmpty(loc3) && loc3 != Messages.DataMigration_Unspecified ? loc3 + ">" : string.Empty) + (!string.IsNullOrEmpty(loc4) && loc4 != Messages.DataMigration_Unspecified ? loc4 + ">" : string.Empty) + (!string.IsNullOrEmpty(loc5) && loc5 != Messages.DataMigration_Unspecified ? loc5 + ">" : string.Empty);

            // Drops the trailing ">", so "Plant>Line A>Tap>" becomes "Plant>Line A>Tap". The
            // string always ends with ">", so there is always a character to remove.
            return childLoc.Remove(childLoc.Length - 1);
        }

        /// <summary>
        /// Get Child Location for TestPointImport as a string by level of precedence
        /// </summary>
        /// <param name="item">TestPointImport</param>
        /// <returns>String: Child location name and level separated by the | symbol</returns>
        private string GetChildLocationName(TestPointImport item)
        {
            string childLocation;
            // Picks the deepest level that is filled in and not Unspecified, and falls back to
            // Location1. For example, Location3 "Room 2" with blank levels 4 and 5 gives "Room
            // 2|3".
            if (!this.NG3Compatible)
            {
                if (!string.IsNullOrEmpty(item.Location5) && item.Location5 != Messages.DataMigration_Unspecified)
                {
                    childLocation = item.Location5 + "|" + 5;
                }
                else if (!string.IsNullOrEmpty(item.Location4) && item.Location4 != Messages.DataMigration_Unspecified)
                {
                    childLocation = item.Location4 + "|" + 4;
                }
                else if (!string.IsNullOrEmpty(item.Location3) && item.Location3 != Messages.DataMigration_Unspecified)
                {
                    childLocation = item.Location3 + "|" + 3;
                }
                else if (!string.IsNullOrEmpty(item.Location2) && item.Location2 != Messages.DataMigration_Unspecified)
                {
                    childLocation = item.Location2 + "|" + 2;
                }
                else
                {
                    childLocation = item.Location1 + "|" + 1;
                }
            }
            else
            {
                // NG3 mode only looks at two levels, so Location3 to Location5 are ignored here.
                if (!string.IsNullOrEmpty(item.Location2) && item.Location2 != Messages.DataMigration_Unspecified)
                {
                    childLocation = item.Location2 + "|" + 2;
                }
                else
                {
                    childLocation = item.Location1 + "|" + 1;
                }
            }

            return childLocation;
        }

        /// <summary>
        /// Get Child Location for TestResultImport as a string by level of precedence
        /// </summary>
        /// <param name="item">TestResultImport</param>
        /// <returns>String: Child location name and level separated by the | symbol</returns>
        private string GetChildLocationName(TestResultImport item)
        {
            string childLocation;
            if (!this.NG3Compatible)
            {
                // Only Location5 is checked against the Unspecified placeholder. For levels 4 to
                // 2, any non-empty text, including the placeholder, is taken as the child.
                if (!string.IsNullOrEmpty(item.Location5) && item.Location5 != Messages.DataMigration_Unspecified)
                {
                    childLocation = item.Location5 + "|" + 5;
                }
                else if (!string.IsNullOrEmpty(item.Location4))
                {
                    childLocation = item.Location4 + "|" + 4;
                }
                else if (!string.IsNullOrEmpty(item.Location3))
                {
                    childLocation = item.Location3 + "|" + 3;
                }
                else if (!string.IsNullOrEmpty(item.Location2))
                {
                    childLocation = item.Location2 + "|" + 2;
                }
                else
                {
                    childLocation = item.Location1 + "|" + 1;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(item.Location2))
                {
                    childLocation = item.Location2 + "|" + 2;
                }
                else
                {
                    childLocation = item.Location1 + "|" + 1;
                }
            }

            return childLocation;
        }

        /// <summary>
        /// Parse uploaded ad hoc test result data and insert it
        /// </summary>
        /// <param name="importData">Data from Excel or Import</param>
        /// <returns>Info to write to the ImportLog table</returns>
        private List<ImportLogContainer> ImportAdHocResults(List<TestResultImport> importData)
        {
            List<ImportLogContainer> logInfo = new List<ImportLogContainer>();

            // Skip file if it's a duplicate
            if (!this.DuplicateFile)
            {
                // Runs only when the file was not flagged as a duplicate. ImportTestResults sets
                // that flag when every row is already stored.
                logInfo.AddRange(this.AddBulkAdHocResults(importData));

                // If jobs failed to insert, return immediately before importing results
                if (logInfo.Any(x => x.IsFatal))
                {
                    return logInfo;
                }
            }

            return logInfo;
        }

        /// <summary>
        /// Insert test points into database
        /// </summary>
        /// <returns>Info to write to the ImportLog table</returns>
        private List<ImportLogContainer> ImportTestPoints()
        {
            List<ImportLogContainer> logInfo = new List<ImportLogContainer>();
            // Instantiated up front but used only after the insert succeeds, to reload the mapping
            // data.
            DataMigration datamigration = new DataMigration();

            // Bulk insert test points
            logInfo.AddRange(this.CreateTestPointsWithMapping());

            // If jobs failed to insert, return immediately before importing results
            if (logInfo.Any(x => x.IsFatal))
            {
                return logInfo;
            }

            // Get entire test point structures so subsequent result uploads can do mapping
            OrgTestPoints = datamigration.GetTestPoints(this.OrganizationId);

            // Get entire sample plan structures so subsequent result uploads can do mapping
            OrgSamplePlans = datamigration.GetSamplePlans(this.OrganizationId);

            return logInfo;
        }

        /// <summary>
        /// Import test results from ImportData
        /// </summary>
        /// <param name="importData">Data from Excel or Import</param>
        /// <returns>Info to write to the ImportLog table</returns>
        private List<ImportLogContainer> ImportTestResults(List<TestResultImport> importData)
        {
            List<ImportLogContainer> logInfo = new List<ImportLogContainer>();

            // We need to filter the importData list to non-duplicate tests only
            importData = importData.Where(x => !ExistingTestResultIds.Contains(x.ImportId)).ToList();
            if (!importData.Any())
            {
                // An empty remainder marks the whole file as a duplicate. Later ad hoc imports on
                // this instance then skip their insert.
                this.DuplicateFile = true;
            }

            logInfo.AddRange(this.AddBulkTestResults(importData));

            // If jobs failed to insert, return immediately before importing results
            if (logInfo.Any(x => x.IsFatal))
            {
                return logInfo;
            }

            return logInfo;
        }

        /// <summary>
        /// Stream/Read Excel column names
        /// </summary>
        /// <param name="fileData">Excel file</param>
        /// <param name="filePath">Save file location</param>
        /// <returns>Excel column names as strings in a List</returns>
        private List<string> ReadExcelColumnNames(byte[] fileData, string filePath)
        {
            List<string> excelColumns = new List<string>();

            // File stream that holds our excel data
            FileStream s = new FileStream(filePath, FileMode.Create);
            s.Write(fileData, 0, fileData.Length);
            s.Close();
            // s.Name is still readable after Close and gives the full path. HDR=YES makes the
            // first row the column names. IMEX=1 reads mixed-type columns as text.
            using (OleDbConnection cn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;" + "Data Source=" + s.Name + ";" + @"Extended Properties='Excel 12.0 Xml;HDR=YES;IMEX=1'"))
            {
                // Open our connection
                cn.Open();

                // Get schema for column names
                DataTable sheets = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (sheets == null)
                {
                    // Surfaces to the WCF caller as a fault instead of returning an empty column
                    // list.
                    throw new FaultException("Empty Excel File");
                }

                string sheetname = string.Empty;
                // Worksheet names end in "$", or in "$'" when quoted because of spaces. Other
                // schema entries such as named ranges are skipped, and only the first worksheet
                // found is read.
                foreach (DataRow dr in sheets.Rows)
                {
                    string SheetName = dr["TABLE_NAME"].ToString().Trim();
                    if (SheetName.EndsWith("$") || SheetName.EndsWith("$'"))
                    {
                        sheetname = dr["TABLE_NAME"].ToString();
                        break;
                    }
                }

                // Get column info and return it as a List<string>
                DataTable schemarows = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, sheetname, null });
                foreach (DataRow row in schemarows.Rows)
                {
                    // Skip the img column
                    if (row["COLUMN_NAME"].ToString() != "F7")
                    {
                        excelColumns.Add(row["COLUMN_NAME"].ToString());
                    }
                }
            }

            return excelColumns;
        }
    }
}
