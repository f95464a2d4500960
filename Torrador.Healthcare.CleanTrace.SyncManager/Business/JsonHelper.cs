/*
 * Converts objects to and from JSON with DataContractJsonSerializer over UTF-8 bytes, and reduces
 * an application-data JSON document to the shape that matches an inferred web-app version.
 * DeleteJsonString first calls GetWebAppVersion, which parses the input on its own and labels it
 * "1.0" to "1.3" according to which properties hold explicit JSON nulls. DeleteJsonString then
 * parses its own copy, removes properties based on that label, copies location names into
 * LMPlantMapping entries, strips MessageDetail fields and returns compact JSON. Both methods need
 * the root to be a JSON object, because JObject.Parse throws otherwise.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// Implements JsonHelper class
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// Method for Json Serializer
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="t">Model</param>
        /// <returns>Serialize into json</returns>
        public static string JsonSerializer<T>(T t)
        {
            // The serializer contract is built from the static type T. The bytes written to the
            // stream are then decoded as UTF-8 into the returned string.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream();
            ser.WriteObject(ms, t);
            string jsonString = Encoding.UTF8.GetString(ms.ToArray());
            ms.Close();
            return jsonString;
        }

        /// <summary>
        /// Method for Json Deserialize
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="jsonString">Json String</param>
        /// <returns>Deserialize into json</returns>
        public static T JsonDeserialize<T>(string jsonString)
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            // The string is re-encoded as UTF-8 bytes for the serializer. A null string makes
            // GetBytes throw ArgumentNullException, and JSON that does not fit T makes ReadObject
            // throw.
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            return (T)ser.ReadObject(ms);
        }

        /// <summary>
        /// Method for Delete Json String
        /// </summary>
        /// <param name="jsonString">Json String</param>
        /// <returns>Returns Remove Json</returns>
        public static string DeleteJsonString(string jsonString)
        {
            // The version is read from the untouched input before anything is removed, so the null
            // markers it looks for are still there. If ApplicationData is missing, the label stays
            // "1.3".
            string webAppVersion = GetWebAppVersion(jsonString);
            // The input is parsed a second time here, separately from the parse inside
            // GetWebAppVersion, and every removal below works on this copy.
            JObject jObject = JObject.Parse(jsonString);
            // This lookup is filled from Locations and read later for LMPlantMapping, so the
            // Locations loop must run first. Keys are the LocationId values as raw JSON text: the
            // number 7 gives 7, while the string "7" keeps its quotes. An id therefore matches
            // only when both sides use the same JSON type.
            Dictionary<string, string> locationIdAndLocationNameDictionary = new Dictionary<string, string>();
            if (jObject != null)
            {
                JObject application = (JObject)jObject["ApplicationData"];
                if (application != null)
                {
                    // Labels "1.0" and "1.1" drop the per-user location properties, while "1.2"
                    // and "1.3" keep them.
                    if (webAppVersion != "1.2" && webAppVersion != "1.3")
                    {
                        JProperty locationCountbyUserID = application.Property("LocationCountByUserId");
                        if (locationCountbyUserID != null)
                        {
                            locationCountbyUserID.Remove();
                        }

                        JProperty locationByUserIDs = application.Property("LocationsByUserId");
                        if (locationByUserIDs != null)
                        {
                            locationByUserIDs.Remove();
                        }
                    }

                    // Locations, like TestTypes and UserDetails below, must be absent or an array.
                    // Any other token type makes the explicit cast throw InvalidCastException.
                    JArray locations = (JArray)application["Locations"];
                    if (locations != null)
                    {
                        for (int i = 0; i < locations.Count; i++)
                        {
                            JObject location = (JObject)locations[i];
                            if (location != null)
                            {
                                // Seven location settings are dropped for every label except
                                // "1.3".
                                if (webAppVersion != "1.3")
                                {
                                    JProperty locationTimeZone = location.Property("LocationTimeZone");
                                    if (locationTimeZone != null)
                                    {
                                        locationTimeZone.Remove();
                                    }

                                    JProperty country = location.Property("Country");
                                    if (country != null)
                                    {
                                        country.Remove();
                                    }

                                    JProperty dateFormat = location.Property("DateFormat");
                                    if (dateFormat != null)
                                    {
                                        dateFormat.Remove();
                                    }

                                    JProperty numberFormat = location.Property("NumberFormat");
                                    if (numberFormat != null)
                                    {
                                        numberFormat.Remove();
                                    }

                                    JProperty mobileDataStoragePeriod = location.Property("MobileDataStoragePeriod");
                                    if (mobileDataStoragePeriod != null)
                                    {
                                        mobileDataStoragePeriod.Remove();
                                    }

                                    JProperty requirePasswordForDevice = location.Property("RequirePasswordForDevice");
                                    if (requirePasswordForDevice != null)
                                    {
                                        requirePasswordForDevice.Remove();
                                    }

                                    JProperty isMilitaryTime = location.Property("IsMilitaryTime");
                                    if (isMilitaryTime != null)
                                    {
                                        isMilitaryTime.Remove();
                                    }
                                }

                                // For every label except "1.0", each location adds its id and name
                                // to the lookup. The first name seen for an id is kept; later
                                // duplicates are ignored, and so are entries with an empty id or
                                // name.
                                if (webAppVersion != "1.0")
                                {
                                    JProperty locationId = location.Property("LocationId");
                                    JProperty locationName = location.Property("LocationName");
                                    if (locationId != null && locationName != null)
                                    {
                                        string id = locationId.Value.ToString(Newtonsoft.Json.Formatting.None);
                                        string name = locationName.Value.ToString();
                                        if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(name) && !locationIdAndLocationNameDictionary.ContainsKey(id))
                                        {
                                            locationIdAndLocationNameDictionary.Add(id, name);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Under "1.0", LMPlantMapping is removed only when it is a scalar value such
                    // as null; an array or object is left as it is. Other labels keep it and fix
                    // up its entries' names in the branch below.
                    if (webAppVersion == "1.0")
                    {
                        object lmPlantMapping = application["LMPlantMapping"];
                        if (lmPlantMapping != null && lmPlantMapping.GetType() == typeof(JValue))
                        {
                            JProperty lmPlantMappings = application.Property("LMPlantMapping");
                            if (lmPlantMappings != null)
                            {
                                lmPlantMappings.Remove();
                            }
                        }
                    }
                    else
                    {
                        // The as-cast gives null for a scalar or object, so only an array of
                        // mappings is walked. Each item in that array must be an object, or the
                        // cast on the next lines throws.
                        JArray lmPlantMappings = application["LMPlantMapping"] as JArray;
                        if (lmPlantMappings != null)
                        {
                            for (int i = 0; i < lmPlantMappings.Count; i++)
                            {
                                JObject lmPlantMapping = (JObject)lmPlantMappings[i];
                                if (lmPlantMapping != null)
                                {
                                    JProperty locationId = lmPlantMapping.Property("LocationId");
                                    JProperty locationName = lmPlantMapping.Property("LocationName");
                                    if (locationId != null && locationName != null)
                                    {
                                        string id = locationId.Value.ToString(Newtonsoft.Json.Formatting.None);
                                        // An entry is updated only when it already has both
                                        // LocationId and LocationName and its id text is in the
                                        // lookup. Entries with no match keep their existing name,
                                        // and no new LocationName property is ever added.
                                        if (!string.IsNullOrEmpty(id) && locationIdAndLocationNameDictionary != null && locationIdAndLocationNameDictionary.ContainsKey(id))
                                        {
                                            lmPlantMapping["LocationName"] = locationIdAndLocationNameDictionary[id];
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // This MessageDetail, nested in ApplicationData, loses OSType unconditionally,
                    // unlike the root-level MessageDetail handled further down.
                    JObject messageDetail = (JObject)application["MessageDetail"];
                    if (messageDetail != null)
                    {
                        JProperty isLinuxOS = messageDetail.Property("IsLinuxOS");
                        if (isLinuxOS != null)
                        {
                            isLinuxOS.Remove();
                        }

                        JProperty osType = messageDetail.Property("OSType");
                        if (osType != null)
                        {
                            osType.Remove();
                        }

                        JProperty webAppVersionProperty = messageDetail.Property("WebAppVersion");
                        if (webAppVersionProperty != null)
                        {
                            webAppVersionProperty.Remove();
                        }
                    }

                    JObject organizationConfiguration = (JObject)application["OrganizationConfiguration"];
                    // OrganizationName is dropped only for "1.0" and "1.1".
                    if (organizationConfiguration != null && webAppVersion != "1.2" && webAppVersion != "1.3")
                    {
                        JProperty organizationName = organizationConfiguration.Property("OrganizationName");
                        if (organizationName != null)
                        {
                            organizationName.Remove();
                        }
                    }

                    if (webAppVersion != "1.2" && webAppVersion != "1.3")
                    {
                        // For "1.0" and "1.1", each test type loses its four threshold and range
                        // bounds.
                        JArray testTypes = (JArray)application["TestTypes"];
                        if (testTypes != null)
                        {
                            for (int i = 0; i < testTypes.Count; i++)
                            {
                                JObject testType = (JObject)testTypes[i];
                                if (testType != null)
                                {
                                    JProperty failThresholdMin = testType.Property("FailThresholdMin");
                                    if (failThresholdMin != null)
                                    {
                                        failThresholdMin.Remove();
                                    }

                                    JProperty maxRange = testType.Property("MaxRange");
                                    if (maxRange != null)
                                    {
                                        maxRange.Remove();
                                    }

                                    JProperty minRange = testType.Property("MinRange");
                                    if (minRange != null)
                                    {
                                        minRange.Remove();
                                    }

                                    JProperty passThresholdMax = testType.Property("PassThresholdMax");
                                    if (passThresholdMax != null)
                                    {
                                        passThresholdMax.Remove();
                                    }
                                }
                            }
                        }
                    }

                    JArray userDetails = (JArray)application["UserDetails"];
                    if (userDetails != null)
                    {
                        for (int i = 0; i < userDetails.Count; i++)
                        {
                            JObject userDetail = (JObject)userDetails[i];
                            if (userDetail != null)
                            {
                                // AssignedLevelOneLocation is removed for "1.0" and "1.1", while
                                // CommentsPermission and LuminometerReset are removed for every
                                // label except "1.3". So a "1.2" user keeps the first property but
                                // loses the other two.
                                if (webAppVersion != "1.2" && webAppVersion != "1.3")
                                {
                                    JProperty assignedLevelOneLocation = userDetail.Property("AssignedLevelOneLocation");
                                    if (assignedLevelOneLocation != null)
                                    {
                                        assignedLevelOneLocation.Remove();
                                    }
                                }

                                if (webAppVersion != "1.3")
                                {
                                    JProperty commentsPermission = userDetail.Property("CommentsPermission");
                                    if (commentsPermission != null)
                                    {
                                        commentsPermission.Remove();
                                    }

                                    JProperty luminometerReset = userDetail.Property("LuminometerReset");
                                    if (luminometerReset != null)
                                    {
                                        luminometerReset.Remove();
                                    }
                                }
                            }
                        }
                    }
                }

                // The root MessageDetail is processed even when ApplicationData is missing.
                // IsLinuxOS and WebAppVersion are always removed here, but OSType only when it
                // holds JSON null.
                JObject messageDetailObj = (JObject)jObject["MessageDetail"];
                if (messageDetailObj != null)
                {
                    JProperty osType = messageDetailObj.Property("OSType");
                    // Writing the token with Formatting.None gives the bare text null only for a
                    // JSON null. A string value "null" is written with its quotes, so it is kept.
                    if (osType != null && osType.Value.ToString(Newtonsoft.Json.Formatting.None) == "null")
                    {
                        osType.Remove();
                    }

                    JProperty isLinuxOS = messageDetailObj.Property("IsLinuxOS");
                    if (isLinuxOS != null)
                    {
                        isLinuxOS.Remove();
                    }

                    JProperty webAppVersionProperty = messageDetailObj.Property("WebAppVersion");
                    if (webAppVersionProperty != null)
                    {
                        webAppVersionProperty.Remove();
                    }
                }
            }

            // Returns compact JSON with no indentation, whatever the layout of the input.
            return jObject.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Method for Get Web App Version
        /// </summary>
        /// <param name="jsonString">Json String</param>
        /// <returns>Returns Web App Version</returns>
        private static string GetWebAppVersion(string jsonString)
        {
            // Starts at "1.3", which is returned unchanged when ApplicationData is absent. Each
            // flag below counts only explicit JSON nulls, so a missing property leaves its flag
            // false.
            string webAppVersion = "1.3";
            bool isTimeZone = false;
            bool isCleaningMethodMapping = false;
            bool isAssignedLocationLevel = false;
            JObject jObject = JObject.Parse(jsonString);
            if (jObject != null)
            {
                JObject application = (JObject)jObject["ApplicationData"];
                if (application != null)
                {
                    JArray locations = (JArray)application["Locations"];
                    if (locations != null)
                    {
                        for (int i = 0; i < locations.Count; i++)
                        {
                            JObject location = (JObject)locations[i];
                            if (location != null)
                            {
                                JProperty locationTimeZone = location.Property("LocationTimeZone");
                                // A single location with a null LocationTimeZone is enough to set
                                // the flag.
                                if (locationTimeZone != null && locationTimeZone.Value.ToString(Newtonsoft.Json.Formatting.None) == "null")
                                {
                                    isTimeZone = true;
                                }
                            }
                        }
                    }

                    object lmPlantMapping = application["LMPlantMapping"];
                    // This flag is set only when LMPlantMapping is a scalar whose value is null;
                    // an array or object leaves it false.
                    if (lmPlantMapping != null && lmPlantMapping.GetType().Name == "JValue")
                    {
                        JValue lmPlantMappingObj = (JValue)lmPlantMapping;
                        if (lmPlantMappingObj != null && lmPlantMappingObj.Value == null)
                        {
                            isCleaningMethodMapping = true;
                        }
                    }

                    JArray userDetails = (JArray)application["UserDetails"];
                    if (userDetails != null)
                    {
                        for (int i = 0; i < userDetails.Count; i++)
                        {
                            JObject userDetail = (JObject)userDetails[i];
                            if (userDetail != null)
                            {
                                // As with time zones, a single user with a null
                                // AssignedLevelOneLocation is enough to set the flag.
                                object assignedLocationLevel = userDetail["AssignedLevelOneLocation"];
                                if (assignedLocationLevel != null && assignedLocationLevel.GetType().Name == "JValue")
                                {
                                    JValue assignedLocationLevelObj = (JValue)assignedLocationLevel;
                                    if (assignedLocationLevelObj != null && assignedLocationLevelObj.Value == null)
                                    {
                                        isAssignedLocationLevel = true;
                                    }
                                }
                            }
                        }
                    }

                    // The chain covers every combination of flags. For example, a null time zone
                    // and a null AssignedLevelOneLocation with an array LMPlantMapping give "1.1".
                    // A null time zone with no null AssignedLevelOneLocation gives "1.2", whatever
                    // LMPlantMapping holds. No null time zone gives "1.3", regardless of the other
                    // two flags.
                    if (isTimeZone && isCleaningMethodMapping && isAssignedLocationLevel)
                    {
                        webAppVersion = "1.0";
                    }
                    else if (isTimeZone && isAssignedLocationLevel && !isCleaningMethodMapping)
                    {
                        webAppVersion = "1.1";
                    }
                    else if (isTimeZone && !isAssignedLocationLevel)
                    {
                        webAppVersion = "1.2";
                    }
                    else if (!isTimeZone)
                    {
                        webAppVersion = "1.3";
                    }
                }
            }

            return webAppVersion;
        }
    }
}
