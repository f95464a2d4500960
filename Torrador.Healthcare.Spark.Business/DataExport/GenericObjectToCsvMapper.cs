/*
 * Turns a list of objects into CSV text, one line per object, with an optional header line first.
 * For each object, ApplyAttributeRules first rewrites selected property values in place: numeric
 * status codes become words, and commas are swapped for '|'. MapObjectToCsv then writes each
 * property that is not marked OmitColoumn(true), joined by commas. Both methods are static and
 * keep no state between calls.
 */
using Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Torrador.Healthcare.Spark.Business.DataExport
{
    /// <summary>
    /// this is a class to hold all the methods to export given dataset to csv file
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public  class GenericObjectToCsvMapper<T> where T : class, new()
    {

        /// <summary>
        /// Method to map list of object to csv
        /// </summary>
        /// <param name="listofObjectsToBeMappedToCsv"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        public static StringBuilder MapObjectToCsv(List<T> listofObjectsToBeMappedToCsv,String header)
        {
            // The whole output is built in memory and handed back to the caller, who decides where
            // it is written.
            StringBuilder sb = new StringBuilder();

            // A null header throws on Trim. An empty or all-whitespace header writes no header
            // line, so the text starts with the first data row.
            if (header.Trim() != string.Empty)
            sb.AppendLine(header);

            
            // The attribute rules write back into the caller's objects. After this call, the
            // list's status properties hold words such as "Active" instead of codes, and
            // delimiter-mapped fields hold '|' in place of commas.
            foreach (T dataRow in listofObjectsToBeMappedToCsv)
            {
                object objectToGetTheAttribute = dataRow;
                foreach (var prop in dataRow.GetType().GetProperties())
                {
                    objectToGetTheAttribute = ApplyAttributeRules(prop.GetCustomAttributes(), prop, objectToGetTheAttribute);
                }

                // Columns come out in the order GetProperties returns them for the runtime type.
                // That order has to match the header passed in, because nothing here pairs names
                // with values.
                List<System.Reflection.PropertyInfo> definedProperties = new List<System.Reflection.PropertyInfo>(objectToGetTheAttribute.GetType().GetProperties());

                string strSeperator = string.Empty;
                foreach (System.Reflection.PropertyInfo propInfo in definedProperties)
                {
                    // Only an OmitColoumn attribute whose status is true drops the column.
                    // OmitColoumn(false) leaves the property written as usual.
                    System.Attribute attr = propInfo.GetCustomAttribute(typeof(Torrador.Healthcare.Spark.Business.DataExport.CustomAttributes.OmitColoumn));

                    if (attr != null)
                    {
                        if (((Torrador.Healthcare.Spark.Business.DataExport.CustomAttributes.OmitColoumn)attr).OmitColoumnStatus == true)
                        {
                            continue;
                        }
                    }

                    // Convert.ToString turns a null property value into an empty string, so a null
                    // leaves an empty field between two commas.
                    object strPropertyValue = propInfo.GetValue(objectToGetTheAttribute, null);
                    // The separator starts empty and becomes "," after the first written value, so
                    // a line never begins with a comma and skipped columns leave no gap. For
                    // example, values 7, skipped, "Active" give "7,Active".
                    if (strSeperator != string.Empty)
                    {
                        sb.Append(strSeperator);
                    }
                    sb.Append(Convert.ToString(strPropertyValue));
                    strSeperator = ",";
                    
                }

                // Ends each object's line, including the last, so the text always finishes with a
                // line break.
                sb.AppendLine();

            }

            return sb;
        }

        /// <summary>
        /// preprocessing attributes before converting to csv
        /// </summary>
        /// <param name="attrArray"></param>
        /// <param name="p"></param>
        /// <param name="currentObjectToRetrieveData"></param>
        private static object ApplyAttributeRules(IEnumerable<Attribute> attrArray, PropertyInfo p, object currentObjectToRetrieveData)
        {
            // Runs once per property, looping over that property's attributes. Each check compares
            // the exact attribute type, so a subclass of these attributes does not match. It then
            // re-reads the attribute to test its flag before rewriting the value through SetValue
            // with a string, which the property's type must accept.
            foreach (Attribute attribute in attrArray)
            {
                #region MapTestPoint Status
                // Test point codes: "1" becomes Active, "2" Inactive and "3" Deleted. Any other
                // value, such as "0", is left as it is.
                if (attribute.GetType() == typeof(MapTestPointStatus) && ((Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport.MapTestPointStatus)p.GetCustomAttribute(typeof(Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport.MapTestPointStatus), false)).MapStatusAsString)
                {
                    string strStatusOfTestPoint = Convert.ToString(p.GetValue(currentObjectToRetrieveData));
                    if (strStatusOfTestPoint == "1")
                    {
                        p.SetValue(currentObjectToRetrieveData, "Active");
                    }
                    else if (strStatusOfTestPoint == "2")
                    {
                        p.SetValue(currentObjectToRetrieveData, "Inactive");
                    }
                    else if (strStatusOfTestPoint == "3")
                    {
                        p.SetValue(currentObjectToRetrieveData, "Deleted");
                    }
                }

                #endregion

                #region MapSamplePlanStatus Status

                // Sample plan codes use a different scale from test points: "0" is Inactive and
                // "2" is Deleted, so the two attributes are not interchangeable.
                if (attribute.GetType() == typeof(MapSamplePlanStatus) && ((Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport.MapSamplePlanStatus)p.GetCustomAttribute(typeof(Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport.MapSamplePlanStatus), false)).MapStatusAsString)
                {
                    string strStatusOfSamplePlan = Convert.ToString(p.GetValue(currentObjectToRetrieveData));
                    if (strStatusOfSamplePlan == "1")
                    {
                        p.SetValue(currentObjectToRetrieveData, "Active");
                    }
                    else if (strStatusOfSamplePlan == "0")
                    {
                        p.SetValue(currentObjectToRetrieveData, "Inactive");
                    }
                    else if (strStatusOfSamplePlan == "2")
                    {
                        p.SetValue(currentObjectToRetrieveData, "Deleted");
                    }
                }

                #endregion

                #region Result Mapping
                // Result codes: "1" becomes Pass, "2" Caution and "3" Fail. Other values, such as
                // "4", stay unchanged.
                if (attribute.GetType() == typeof(MapResultStatus) && ((Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport.MapResultStatus)p.GetCustomAttribute(typeof(Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport.MapResultStatus), false)).MapStatusAsString)
                {
                    string strStatusOfTestResult = Convert.ToString(p.GetValue(currentObjectToRetrieveData));
                    if (strStatusOfTestResult == "1")
                    {
                        p.SetValue(currentObjectToRetrieveData, "Pass");
                    }
                    else if (strStatusOfTestResult == "3")
                    {
                        p.SetValue(currentObjectToRetrieveData, "Fail");
                    }
                    else if (strStatusOfTestResult == "2")
                    {
                        p.SetValue(currentObjectToRetrieveData, "Caution");
                    }
                }
                #endregion

                #region Populate Delimiter Mapping
                // Any non-empty MapCurrentDelimiter triggers the swap, but the replacement is
                // always ',' to '|' whatever that value holds. For example, "Bleach, Water"
                // becomes "Bleach| Water", which keeps the field in one CSV column.
                if (attribute.GetType() == typeof(Torrador.Healthcare.Spark.Business.DataExport.CustomAttributeForExport.MapDelimiter) && ((Torrador.Healthcare.Spark.Business.DataExport.CustomAttributeForExport.MapDelimiter)p.GetCustomAttribute(typeof(Torrador.Healthcare.Spark.Business.DataExport.CustomAttributeForExport.MapDelimiter), false)).MapCurrentDelimiter != string.Empty)
                {
                    string strValueOfCurrentProperty = Convert.ToString(p.GetValue(currentObjectToRetrieveData)).Replace(',', '|');
                    p.SetValue(currentObjectToRetrieveData, strValueOfCurrentProperty);
                }
                #endregion
            }
            // Returns the same instance it was given. The caller's reassignment therefore still
            // points at the original row object.
            return currentObjectToRetrieveData;
        }
    }
}
