/*
 * Builds the column-mapping model for a data-migration upload. It first checks the workflow id
 * carried in the message, and in NG3 mode it removes the Location3 to Location5 entries. For each
 * supplied test point, test plan and test result spreadsheet it then hands the bytes and a
 * generated path to ReadExcelColumnNames. The returned column names become choices on every
 * mapping entry, and in NG3 or LM1 mode an entry whose name matches an enum default is
 * preselected. An uploaded mdb file is written as-is to the same directory. Any exception is
 * caught and only its message is returned in ErrorDetails, so callers must check that field
 * instead of expecting a throw.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// DataMigrationService class
    /// </summary> 
    public partial class DataMigrationService : IDataMigrationService
    {
        /// <summary>
        /// Method to extract columns from given excel files and create mapping model.
        /// </summary>
        /// <param name="fileData">uploaded file contents</param>
        /// <param name="organizationId">integer, organization id</param>
        /// <param name="organizationLevel">Integer value, which stores organization level, based on that we have to do filtering</param>
        /// <param name="userId">integer, user id</param>
        /// <param name="applicationId">application id</param>
        /// <param name="messageDetails">message details contains workflow id which is used to get mapping from database</param>
        /// <param name="language">Language id</param>
        /// <returns>
        /// mapping view model
        /// </returns>
        public MappingViewModel ReadExcelColumns(ExcelFileUploadModel fileData, int organizationId, Int16 organizationLevel, int userId, Int16 applicationId, MessageDetail messageDetails, string language, bool NG3Compatible, bool LM1Compatible, bool isNewPlantImp)
        {
            MappingViewModel mappingModel = new MappingViewModel();
            // Stored before the try block, so the class field holds the flag even when validation
            // below fails.
            isNewPLantGlobal = isNewPlantImp;
            try
            {
                short transId = 0;
                KeyValueExtractor.SetLocaleInformation(language);

               
                // transId receives a code by reference from the authentication check.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref transId);

                
                // An unknown workflow raises a FaultException that the catch below turns into
                // ErrorDetails, leaving the rest of the model unfilled.
                if (new WorkflowManager().GetWorkflowDetail(messageDetails.Source) == null)
                {
                    transId = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // NG3 mode removes the first test point and the first test result entry whose name
                // contains Location3, Location4 or Location5, before any choices are added. When
                // no entry matches, FirstOrDefault yields null and List.Remove(null) just returns
                // false. Test plan entries are left alone.
                if (NG3Compatible)
                {

                    var testPoint = mappingModel.TestPointMapping.MappingEntry;

                    var location3Mapping = testPoint.Where(l3 => l3.ColumnName.Contains("Location3")).FirstOrDefault();

                    var location4Mapping = testPoint.Where(l4 => l4.ColumnName.Contains("Location4")).FirstOrDefault();

                    var location5Mapping = testPoint.Where(l5 => l5.ColumnName.Contains("Location5")).FirstOrDefault();

                    mappingModel.TestPointMapping.MappingEntry.Remove(location3Mapping);
                    mappingModel.TestPointMapping.MappingEntry.Remove(location4Mapping);
                    mappingModel.TestPointMapping.MappingEntry.Remove(location5Mapping);

        var testResult = mappingModel.TestResultMapping.MappingEntry;

                    location3Mapping = testResult.Where(t => t.ColumnName.Contains("Location3")).FirstOrDefault();

                    location4Mapping = testResult.Where(t => t.ColumnName.Contains("Location4")).FirstOrDefault();

                    location5Mapping = testResult.Where(t => t.ColumnName.Contains("Location5")).FirstOrDefault();

                    mappingModel.TestResultMapping.MappingEntry.Remove(location3Mapping);
                    mappingModel.TestResultMapping.MappingEntry.Remove(location4Mapping);
                    mappingModel.TestResultMapping.MappingEntry.Remove(location5Mapping);
                }

                if (fileData.testPointData != null)
                {
                    // The name is built from a prefix, the organization id, the user id and a UTC
                    // timestamp. The hh pattern is a 12-hour clock with no AM/PM marker.
                    var fileName = $@"TestPoint_{organizationId}_{userId}_{System.DateTime.UtcNow.ToString("yyyyMMddhhmmss")}.xls";

                    var excelPath = System.IO.Path.Combine(excelDirectoryPath, fileName);
                    mappingModel.TestPointMapping.FileName = fileName;
                    // The column names read here are appended to the Choices of every test point
                    // entry.
                    List<string> testPointDropDowns = ReadExcelColumnNames(fileData.testPointData, excelPath);

                    // Lists every default enum value. In NG3 mode Location3 to Location5 are
                    // dropped so that no entry of those names gets preselected.
                    var enumList = ((NG3TestPointDefault[])Enum.GetValues(typeof(NG3TestPointDefault))).ToList();

                    if (NG3Compatible)
                    {
                        enumList.Remove(NG3TestPointDefault.Location3);
                        enumList.Remove(NG3TestPointDefault.Location4);
                        enumList.Remove(NG3TestPointDefault.Location5);
                    }

                    mappingModel.TestPointMapping.MappingEntry.ForEach(x =>
                    {
                        x.Choices.AddRange(testPointDropDowns);
                        // Preselection needs NG3 or LM1 mode and an enum value whose name equals
                        // the entry's ColumnName.
                        if ((NG3Compatible | LM1Compatible) && enumList.Any(y => y.ToString() == x.ColumnName))
                        {
                            // SelectedValue is a 1-based position in the choice list. If the
                            // choices are ID, Name, Location1 and the enum description is Name,
                            // IndexOf gives 1 and SelectedValue becomes 2. When the description is
                            // not among the columns, IndexOf gives -1, so SelectedValue becomes 0.
                            x.SelectedValue = testPointDropDowns.IndexOf(enumList.FirstOrDefault(y => y.ToString() == x.ColumnName).GetDescription()) + 1;
                        }
                    });
                }

                if (fileData.testPlanData != null)
                {

                    var fileName = $@"TestPlan_{organizationId}_{userId}_{System.DateTime.UtcNow.ToString("yyyyMMddhhmmss")}.xls";

                    var excelPath = System.IO.Path.Combine(excelDirectoryPath, fileName);
                    mappingModel.TestPlanMapping.FileName = fileName;
                    List<string> testPlanDropDowns = ReadExcelColumnNames(fileData.testPlanData, excelPath);
                    // Unlike test points and results, all sample plan defaults stay eligible here,
                    // even in NG3 mode.
                    var enumList = ((NG3SamplePlanDefault[])Enum.GetValues(typeof(NG3SamplePlanDefault))).ToList();
                    mappingModel.TestPlanMapping.MappingEntry.ForEach(x =>
                    {
                        x.Choices.AddRange(testPlanDropDowns);
                        if ((NG3Compatible | LM1Compatible) && enumList.Any(y => y.ToString() == x.ColumnName))
                        {
                            // Uses the same 1-based rule as above: a missing description gives 0.
                            x.SelectedValue = testPlanDropDowns.IndexOf(enumList.FirstOrDefault(y => y.ToString() == x.ColumnName).GetDescription()) + 1;
                        }
                    });
                }

                if (fileData.testResultData != null)
                {
                    var fileName = $@"TestResult_{organizationId}_{userId}_{System.DateTime.UtcNow.ToString("yyyyMMddhhmmss")}.xls";

                    var excelPath = System.IO.Path.Combine(excelDirectoryPath, fileName);
                    mappingModel.TestResultMapping.FileName = fileName;
                    List<string> testResultDropDowns = ReadExcelColumnNames(fileData.testResultData, excelPath);
                    // Mirrors the test point handling, including the NG3 removal of the Location3
                    // to Location5 defaults.
                    var enumList = ((NG3TestResultDefault[])Enum.GetValues(typeof(NG3TestResultDefault))).ToList();
                    if (NG3Compatible)
                    {
                        enumList.Remove(NG3TestResultDefault.Location3);
                        enumList.Remove(NG3TestResultDefault.Location4);
                        enumList.Remove(NG3TestResultDefault.Location5);
                    }
                    mappingModel.TestResultMapping.MappingEntry.ForEach(x =>
                    {
                        x.Choices.AddRange(testResultDropDowns);
                        if ((NG3Compatible | LM1Compatible) && enumList.Any(y => y.ToString() == x.ColumnName))
                        {
                            // Uses the same 1-based rule: a missing description gives 0.
                            x.SelectedValue = testResultDropDowns.IndexOf(enumList.FirstOrDefault(y => y.ToString() == x.ColumnName).GetDescription()) + 1;
                        }
                    });
                }

                // The database upload is only stored; no columns are read from it and its mapping
                // gets just the file name.
                if (fileData.mdbFileData != null)
                {
                    var fileName = $@"Database_{organizationId}_{userId}_{System.DateTime.UtcNow.ToString("yyyyMMddhhmmss")}.mdb";

                    string fileLocation = System.IO.Path.Combine(excelDirectoryPath, fileName);
                    mappingModel.MDBFileMapping.FileName = fileName;
                    // FileMode.Create replaces any existing file with the same name.
                    System.IO.FileStream fs = new System.IO.FileStream(fileLocation, System.IO.FileMode.Create);
                    fs.Write(fileData.mdbFileData, 0, fileData.mdbFileData.Length);
                    fs.Close();
                }

                // These flags are set only when every step above succeeded; after an exception
                // they keep their defaults.
                mappingModel.NG3Compatible = NG3Compatible;
                mappingModel.LM1Compatible = LM1Compatible;
            }


            catch (Exception ex)
            {
                // Only the message is kept; the exception type and stack trace are discarded.
                mappingModel.ErrorDetails = ex.Message;
            }

            // A model is returned in every case, partially filled when an error occurred.
            return mappingModel;
        }
    }
}
