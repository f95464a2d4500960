/*
 * Reads and writes an organization's configuration for the service layer. The write paths (Add,
 * Update, DeleteLogo) convert the incoming model to an entity and store it through
 * OrganizationConfigurationManager. They then push the temperature unit, organization name and
 * logo, and rewrite the email entries of an XML file named in app settings while auditing the
 * changed values. The read paths resolve the organization from the workflow id in the request's
 * Source, and on failure turn the request message into an HTTP 400 reply carrying a status code.
 * NotifyAdminForDeviceNotSync checks each organization for devices returned by GetUnSyncDevices
 * and emails its admins and supervisors, setting the UI culture per recipient. The methods that
 * report failures share the exceptionMessage field: a catch block fills it and a following check
 * turns it into a fault.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;

using System.Threading;
using System.Net;
using System.ServiceModel;
using System.Data;

using System.Xml;

using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System.ServiceModel.Web;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Business
{
    public class OrganizationConfigurationService : IOrganizationConfigurationService
    {
        /// <summary>
        /// Shared by every method of one instance that reports failures; a catch block sets it and
        /// the check after the try reads it.
        /// </summary>
        private string exceptionMessage = string.Empty;

        #region Update
        
        /// <summary>
        /// This method would insert organization configuration to database.
        /// </summary>
        /// <param name="inputData">organization configuration information</param>
        /// <param name="userId">user id information</param>
        /// <param name="parameters">parameter collection</param>
        public void Add(OrganizationConfigurationModel inputData, int userId, Dictionary<string, string> parameters)
        {
            //By default if configuration is update, object deletion will be disabled
            //Only on ADD (From setup wizard end) and UPDATE of preference value on configuration page from is will be enabled
            inputData.DeleteObjects = true;
            // The DeleteObjects assignment above runs outside the try, so a null inputData
            // surfaces as a NullReferenceException rather than a FaultException. The name declared
            // here stays empty in the log entry if parameter extraction fails.
            string organizationName = string.Empty;

            try
            {
                //Setting up locale information form parameter collection
                //Extracting organizationname from parameter collection               
                KeyValueExtractor.SetLocaleInformation(parameters);
                // The organization name only tags the log entry in the catch block; the stored
                // data is keyed by inputData.OrganizationId.
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                OrganizationConfigurationManager dataService = new OrganizationConfigurationManager();

                OrganizationConfiguration organizationConfigurationEntity = ConvertOrganizationConfigurationModel(inputData);
                // The configuration row is written first. The temperature unit step below reads
                // OrganizationId and TemperatureUnit from the same converted entity. Each later
                // step runs only when the earlier ones did not throw, because any exception jumps
                // straight to the catch.
                dataService.Add(organizationConfigurationEntity, userId);
                //method to update the Temperature Unit for LCProfile, ATPTestType , OFATestType, UrinalysisTestType and UrineProfile
                dataService.UpdateTemperatureUnitForTestType(organizationConfigurationEntity.OrganizationId, organizationConfigurationEntity.TemperatureUnit);
               
                // Update the organization name.
                dataService.UpdateOrganizationName(inputData.OrganizationId, inputData.OrganizationName);

                // A null logo leaves the stored logo as it is. Unlike Update, Add sends no
                // LogoFileName with the image.
                if (inputData.OrganizationLogo != null)
                {
                    // Update the Organization logo                    
                    dataService.UpdateLogo(new Entities.OrganizationImageMaster() { Logo = inputData.OrganizationLogo, OrganizationId = inputData.OrganizationId });
                }
                // Email settings are optional. When present they are written to the XML settings
                // file and audited, and an exception there is reported through the same catch as
                // the database steps.
                if (inputData.EmailSettings != null)
                {
                    UpdateEmailConfiguration(inputData.EmailSettings, inputData.OrganizationId, userId);
                }
                
            }
            catch (Exception ex)
            {
                // When the logger returns nothing, the OrgConfg_Add resource text is used so that
                // the check below has text to throw.
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "OrgConfgService.Add");
                if (string.IsNullOrEmpty(exceptionMessage))
                    exceptionMessage = Resources.Messages.OrgConfg_Add;
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
        }

        /// <summary>
        /// convert to entity object
        /// </summary>
        private OrganizationConfiguration ConvertOrganizationConfigurationModel(OrganizationConfigurationModel inputData)
        {
            // A null model gives a null entity. Property names differ slightly between the two
            // shapes; for example, RequirePasswordforDevice maps to RequirePasswordForDevice.
            if (inputData == null)
                return null;
            // The ATP pass and fail thresholds are written as 0 instead of being copied.
            // ConvertOrganizationConfiguration maps the stored ATP values back into PassThreshold
            // and FailThreshold on reads.
            return new OrganizationConfiguration
            {
                ChangeTestPointThreshold = inputData.ChangeTestPointThreshold,
                CreatedBy = inputData.CreatedBy,
                LastEditDate = inputData.LastEditDate,
                LastEditedBy = inputData.LastEditedBy,
                MobileDataStoragePeriod = inputData.MobileDataStoragePeriod,
                OrganizationId = inputData.OrganizationId,
                TimezoneName = inputData.TimezoneName,
                RequireStrongPassword = inputData.RequireStrongPassword,
                RequirePasswordForDevice = inputData.RequirePasswordforDevice,
                DateFormat = inputData.DateFormat,
                IsMilitaryTime = inputData.IsMilitaryTime,
                NumberFormat = inputData.NumberFormat,
                ATPPassThreshold = 0,
                ATPFailThreshold = 0,
                SyncType = inputData.SyncType,
                TemperatureUnit = inputData.TemperatureUnit,
                DeleteObjects = inputData.DeleteObjects,
                SessionTimeout = inputData.SessionTimeout,
                CountryName = inputData.CountryName
            };
        }
        #endregion

        #region Get
        
        /// <summary>
        /// This method would get delete Objects preference value.
        /// </summary>
        /// <param name="messageDetails">MessageDetails</param>
        /// <param name="language">Language</param>
        /// <returns>Delete Objects value</returns>
        public bool GetOrganizationConfigurationDeleteObjectValue(Model.MessageDetail messageDetails, string language)
        {
            // Stays empty until the workflow is resolved, so failures before that point are logged
            // without an organization name.
            string organizationName = string.Empty;
            // Returned from inside the try on success. The final return is reached only when a
            // failure left no message, and the value there is still false.
            bool result = false;

            //Declaring Local Variables

            short ReqNewHttpStatusCode = 0;
            WorkFlowMaster objworkflowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                //To Check Work Flow ID Authenticate or not.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref ReqNewHttpStatusCode);

                // messageDetails.Source carries the workflow id. It is first checked with the
                // status code passed by ref, so the check can record a code for the reply, and it
                // is then used to look up the workflow, whose OrganizationId scopes the query.
                WorkflowManager workflowmanager = new WorkflowManager();

                // To get workflow details.
                objworkflowMaster = workflowmanager.GetWorkflowDetail(messageDetails.Source);
                // A missing workflow records ProvidedWorkFlowIdNotexistcode and raises a
                // FaultException. The first catch below handles it, so that code reaches the
                // reply.
                if (objworkflowMaster == null)
                {
                    ReqNewHttpStatusCode = (short)Model.ErrorCode.ProvidedWorkFlowIdNotexistcode;
                    throw new FaultException("Provided workflow id not exist.");
                }

                //To get Organization name.
                organizationName=objworkflowMaster.OrganizationName;
                OrganizationConfigurationManager dataService = new OrganizationConfigurationManager();
                // The preference is read for the workflow's organization, not for an id taken from
                // the caller.
                result = dataService.GetOrganizationdeletedobjectValue((int)objworkflowMaster.OrganizationId);
                return result;

            }
            catch (FaultException faultex)
            {
                    exceptionMessage = faultex.Message;
                
                exceptionMessage = ExceptionManager.LogException(faultex, organizationName, "OrgConfg.GetOrganizationConfigurationDeleteObjectValue");
            }
            catch (Exception ex)
            {
                // Other exceptions are logged the same way, with the
                // OrgConfg_GetOrganizationConfiguration resource text as the fallback when the
                // logger returns nothing.
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "OrgConfg.GetOrganizationConfigurationDeleteObjectValue");
                if (string.IsNullOrEmpty(exceptionMessage))
                    exceptionMessage = Resources.Messages.OrgConfg_GetOrganizationConfiguration;
            }

            //Check Exception Message 

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
               
                // The reply reuses the request object. Destination becomes the original Source,
                // which is the workflow id, and Source becomes the fixed literal. The whole object
                // is then carried to the client inside a WebFaultException with HTTP 400.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";

                // A nonzero code recorded by CheckWorkflowIdAuthenticated or by the
                // missing-workflow branch takes priority. Zero means no specific code was
                // recorded, so the generic Otherexceptionsstatuscode is sent. For example, an
                // unknown workflow id sends ProvidedWorkFlowIdNotexistcode, while a database error
                // after a successful lookup sends the generic code.
                if (ReqNewHttpStatusCode == 0)
                {
                    messageDetails.StatusCode = (short)ErrorCode.Otherexceptionsstatuscode;
                }
                else
                {
                    messageDetails.StatusCode = ReqNewHttpStatusCode;
                }

                messageDetails.ErrorMessage = exceptionMessage;
            
                throw new WebFaultException<Model.MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
             
            }
            return result;
        }
        /// <summary>
        /// This method would get organization configuration information
        /// </summary>
        /// <param name="messageDetails">MessageDetails</param>
        /// <param name="language">Language</param>
        /// <returns>returns organization configuration information</returns>
     
        public OrganizationConfigurationModel GetOrganizationConfiguration(Model.MessageDetail messageDetails, string language)
        {
            string organizationName = string.Empty;

            //Declaring Local Variables

            short ReqNewHttpStatusCode = 0;
            WorkFlowMaster objworkflowMaster = null;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                //To Check Work Flow ID Authenticate or not.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref ReqNewHttpStatusCode);

                WorkflowManager workflowmanager = new WorkflowManager();

                // To get workflow details.
                objworkflowMaster = workflowmanager.GetWorkflowDetail(messageDetails.Source);
                if (objworkflowMaster == null)
                {
                    ReqNewHttpStatusCode = (short)Model.ErrorCode.ProvidedWorkFlowIdNotexistcode;
                    throw new FaultException("Provided workflow id not exist.");
                }

                //To get Organization name.
                organizationName=objworkflowMaster.OrganizationName;

                OrganizationConfigurationManager dataService = new OrganizationConfigurationManager();
                // ConvertOrganizationConfiguration returns null when GetConfiguration returns
                // null. In that case the extra fields below are skipped and null is returned to
                // the caller without an error.
                OrganizationConfigurationModel organizationConfigurationModel =
                    ConvertOrganizationConfiguration(dataService.GetConfiguration((int)objworkflowMaster.OrganizationId));

                OrganizationImageMaster organizationImageModel = dataService.GetOrganizationLogo((int)objworkflowMaster.OrganizationId);
                Organization dataOrgService = new Organization();


                if (organizationConfigurationModel != null)
                {
                    // The organization details are needed whenever a configuration exists. A null
                    // result would throw on the next line and be reported through the general
                    // catch.
                    OrganizationMaster objOrganizationInfo = dataOrgService.GetOrganizationDetails((int)objworkflowMaster.OrganizationId);
                    organizationConfigurationModel.OrganizationName = objOrganizationInfo.OrganizationName;
                    // Logo and LogoFileName are copied only when an image row exists and its Logo
                    // is not null. Otherwise both stay null, so a row with a file name but no
                    // image yields no file name.
                    organizationConfigurationModel.OrganizationLogo = (organizationImageModel != null && organizationImageModel.Logo != null) ? organizationImageModel.Logo : null;
                    organizationConfigurationModel.LogoFileName = (organizationImageModel != null && organizationImageModel.Logo != null) ? organizationImageModel.LogoFileName : null;
                    // A null ConfigurationComplete is treated as false.
                    organizationConfigurationModel.IsConfigurationComplete = objOrganizationInfo.ConfigurationComplete.HasValue ? objOrganizationInfo.ConfigurationComplete.Value : false;
                    // Email settings come from the XML settings file through EmailService, looked
                    // up by the workflow's organization name rather than by the database
                    // configuration row.
                    organizationConfigurationModel.EmailSettings = ReadEmailConfiguration(organizationName);
                }

                return organizationConfigurationModel;
            }
            catch (FaultException faultex)
            {
                exceptionMessage = faultex.Message;
               
                exceptionMessage = ExceptionManager.LogException(faultex, organizationName, "OrgConfg.GetOrganizationConfiguration");
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "OrgConfg.GetOrganizationConfiguration");
                if (string.IsNullOrEmpty(exceptionMessage))
                    exceptionMessage = Resources.Messages.OrgConfg_GetOrganizationConfiguration;
            }

            //Check Exception Message 

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
               
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";

                if (ReqNewHttpStatusCode == 0)
                {
                    messageDetails.StatusCode = (short)ErrorCode.Otherexceptionsstatuscode;
                }
                else
                {
                    messageDetails.StatusCode = ReqNewHttpStatusCode;
                }

                messageDetails.ErrorMessage = exceptionMessage;
             
                throw new WebFaultException<Model.MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
             
            }
            // Reached only when a failure left no message; the caller then gets null, the same
            // result as an organization without a configuration.
            return null;
        }

        /// <summary>
        /// convert to model object
        /// </summary>
        private OrganizationConfigurationModel ConvertOrganizationConfiguration(OrganizationConfiguration inputData)
        {
            // A null entity gives a null model, which GetOrganizationConfiguration returns as is.
            // SessionTimeout is cast to int here, while the organization name, logo and email
            // settings are filled in by the caller.
            if (inputData == null)
                return null;
            return new OrganizationConfigurationModel()
            {
                ChangeTestPointThreshold = inputData.ChangeTestPointThreshold,
                CreatedBy = inputData.CreatedBy,
                LastEditDate = inputData.LastEditDate,
                LastEditedBy = inputData.LastEditedBy,
                MobileDataStoragePeriod = inputData.MobileDataStoragePeriod,
                OrganizationId = inputData.OrganizationId,
                TimezoneName = inputData.TimezoneName,
                RequireStrongPassword = inputData.RequireStrongPassword,
                DateFormat = inputData.DateFormat,
                IsMilitaryTime = inputData.IsMilitaryTime,
                NumberFormat = inputData.NumberFormat,
                FailThreshold = inputData.ATPFailThreshold,
                PassThreshold = inputData.ATPPassThreshold,
                RequirePasswordforDevice = inputData.RequirePasswordForDevice,
                SyncType = inputData.SyncType,
                TemperatureUnit = inputData.TemperatureUnit,
                DeleteObjects = inputData.DeleteObjects,
                SessionTimeout = (int)inputData.SessionTimeout,
                CountryName = inputData.CountryName
            };
        }
        #endregion

        #region Update
        
        /// <summary>
        /// This method would update organization configuration to database.
        /// </summary>
        /// <param name="inputData">organization configuration information</param>
        /// <param name="userId">user id information</param>
        /// <param name="parameters">parameter collection</param>
        public void Update(OrganizationConfigurationModel inputData, int userId, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;

            try
            {
                //Setting up locale information form parameter collection
                //Extracting organizationname from parameter collection

                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                OrganizationConfigurationManager dataService = new OrganizationConfigurationManager();

                // DeleteObjects is taken from the caller as sent, whereas Add forces it to true
                // before converting.
                OrganizationConfiguration organizationConfigurationEntity = ConvertOrganizationConfigurationModel(inputData);
                // Update runs the same chain as Add, with one extra step: the temperature unit is
                // also pushed into users' location preferences.
                dataService.Update(organizationConfigurationEntity, userId);
                //method to update the Temperature Unit for LCProfile, ATPTestType , OFATestType, UrinalysisTestType and UrineProfile

                dataService.UpdateTemperatureUnitForTestType(organizationConfigurationEntity.OrganizationId, organizationConfigurationEntity.TemperatureUnit);

                //method to update temperature unit for user's location preference which has user's preferred unit 
                dataService.UpdateLocationPrefrenceTemperatureUnit(organizationConfigurationEntity.OrganizationId, organizationConfigurationEntity.TemperatureUnit);

                // Update the organization name.
                dataService.UpdateOrganizationName(inputData.OrganizationId, inputData.OrganizationName);

                // There are three logo outcomes. A logo that is not flagged as deleted replaces
                // the stored one together with its file name. A deletion flag calls DeleteLogo. No
                // logo and no flag leaves the stored logo as it is. DeleteLogo removes the image
                // only when OrganizationLogo is still set, so a delete request has to carry the
                // logo bytes.
                if (inputData.OrganizationLogo != null && !inputData.IsLogoDeleted)
                {
                    // Update the Organization logo                    
                    dataService.UpdateLogo(new OrganizationImageMaster() { Logo = inputData.OrganizationLogo, OrganizationId = inputData.OrganizationId, LogoFileName = inputData.LogoFileName });
                }else if(inputData.IsLogoDeleted)
                {
                    // If logo has been deleted.
                    DeleteLogo(inputData, userId, parameters);
                }
                if (inputData.EmailSettings != null)
                {
                    UpdateEmailConfiguration(inputData.EmailSettings, inputData.OrganizationId, userId);
                }
            }
            catch (Exception ex)
            {
                // A FaultException thrown by DeleteLogo arrives here as well and is logged a
                // second time under this method's tag.
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "OrgConfgService.Update");
                if (string.IsNullOrEmpty(exceptionMessage))
                    exceptionMessage = Resources.Messages.OrgConfg_Update;
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
        }
        #endregion

        #region Organization Logo Methods

        /// <summary>
        /// This method is for getting the logo from orgainzationLogoMaster.
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public OrganizationImageMasterModel GetOrganizationLogo(int organizationId)
        {
            // No name is resolved in this method, so a failure is logged with an empty
            // organization name.
            string organizationName = string.Empty;
            try
            {
                OrganizationImageMaster objOrganizationDefaultImage = new OrganizationImageMaster();                
                // Only OrganizationId and Logo are copied into the returned model; LogoFileName is
                // left unset.
                objOrganizationDefaultImage = new OrganizationConfigurationManager().GetOrganizationLogo(organizationId);
                if (objOrganizationDefaultImage != null)
                {
                    return new OrganizationImageMasterModel()
                    {
                        OrganizationId = objOrganizationDefaultImage.OrganizationId,
                        Logo = objOrganizationDefaultImage.Logo
                    };
                }

            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "OrganizationConfigurationService.GetOrganizationLogo");
                if (string.IsNullOrEmpty(exceptionMessage))
                    exceptionMessage = Resources.Messages.OrganizationLogo_Error;
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            // Null is returned when no image row exists for the organization, or when a failure
            // left no message.
            return null;
        }
        #endregion
        /// <summary>
        /// Exceptions are logged and not rethrown. A failure for one organization therefore ends
        /// the run for the remaining ones, and the run log entry at the end is not written.
        /// </summary>
        public void NotifyAdminForDeviceNotSync()
        {
            try
            {
               
                Organization organization = new Organization();
                List<int> orgIdList = organization.GetOrganizationIds();

                User user = new User();
                List<string> adminEmailIdList = new List<string>();
                List<string> supervisorEmailIdList = new List<string>();
                OrganizationConfigurationManager organizationConfigurationManager = new OrganizationConfigurationManager();
                foreach (int orgId in orgIdList)
                {
                    // Each pair holds a device serial number as Key and a device name as Value,
                    // matching how the notification email lays them out.
                    List<KeyValuePair<string, string>> devices = organizationConfigurationManager.GetUnSyncDevices(orgId);
                     if (devices.Count > 0)
                    {
                        // non-sync devices found for organization.

                        adminEmailIdList = user.GetAdminEmailList(orgId);
                        // AddRange does not remove duplicates, so an address on both lists appears
                        // twice and receives two emails. The list returned for admins is itself
                        // extended.
                        supervisorEmailIdList = user.GetSupervisorEmailList(orgId);

                        // Combining supervisor and admin lists
                        adminEmailIdList.AddRange(supervisorEmailIdList);

                        //sending email notification for sync missed devices.
                        SendUnSyncNotificationToAdmin(adminEmailIdList, devices);
                    }
                }
                // The run is recorded only after every organization id has been processed without
                // an exception.
                organization.UpdateServiceRunLog("NotifyAdminForDeviceNotSync");
            }
            catch (Exception ex)
            {
                // The fixed literal is passed where the other methods pass an organization name.
                ExceptionManager.LogException(ex, "PELDERIO", "OrganizationConfigurationService.NotifyAdminForDeviceNotSync");
            }
        }

        /// <summary>
        /// This method will handle sending email for sync missed device list to admin.
        /// </summary>
        /// <param name="emails">Admin email list</param>
        /// <param name="devices">Missed device for sysnc</param>
        /// <returns>ReturnType:Boleen</returns>
        private bool SendUnSyncNotificationToAdmin(List<string> emails, List<KeyValuePair<string, string>> devices)
        {
            // Becomes true once any single send succeeds, so a partial delivery still reports
            // true. An empty recipient list returns false.
            bool sendEmail = false;
            EmailModel emailModel = new EmailModel();

            string messageBody = string.Empty;
            string url = string.Empty;
            string subject = string.Empty;
            EmailService emailService = new EmailService();
            // Settings are read with the flag false, whereas ReadEmailConfiguration passes true.
            // Both go through EmailService.GetEmailSetting, here with the same fixed literal used
            // when logging.
            EmailSettingModel emailConfiguration = emailService.GetEmailSetting("PELDERIO", false);
            User userService = new User();

            // checking web.config email settings
            if (string.IsNullOrEmpty(emailConfiguration.FromEmail) || string.IsNullOrEmpty(emailConfiguration.PortNumber) ||
                string.IsNullOrEmpty(emailConfiguration.SMTPServerName))
            {
                // Without a sender address, port or SMTP server nothing is sent and false is
                // returned.
                return false;
            }

            foreach (string email in emails)
            {
                // The same EmailModel is reused, so Mailto is replaced on each pass. This sends
                // one message per recipient instead of collecting addresses.
                emailModel.Mailto = new List<string>();
                emailModel.Mailto.Add(email);

                // The culture has to be set before the subject and placeholder texts are read from
                // Resources.Messages. Each recipient then gets text in their preferred locale or,
                // failing that, their organization's.
                string loginName = userService.GetUserLoginNameByEmail(email);
                // Set Thread
                this.SetCurrentThreadCulture(loginName);

                // The template is read from the application base directory once per recipient. A
                // missing file makes ReadAllText throw, which propagates to
                // NotifyAdminForDeviceNotSync's catch.
                string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UnSyncDeviceTemplate.txt");
                subject = Resources.Messages.Email_MissedDeviceSynchronization;
                messageBody = System.IO.File.ReadAllText(filePath);


                string devicenames = string.Empty;
                string deviceSerialNumber = string.Empty;
                // Names and serial numbers are built as two separate columns with one block per
                // device, appended in the same order so the nth name lines up with the nth serial.
                // For example, pairs (S1, Pump) and (S2, Meter) give names Pump then Meter and
                // serials S1 then S2.
                foreach (var item in devices)
                {
                    devicenames = devicenames + "<div><table><tr><td>" + item.Value + "<td></tr></table></div>";
                    deviceSerialNumber = deviceSerialNumber + "<div><table><tr><td>" + item.Key + "<td></tr></table></div>";
                }
                //changes made to read resource file                
                messageBody = messageBody.Replace("{DeviceNameHeader}", Resources.Messages.DeviceHeaderName);
                // Replace fills every occurrence of a placeholder; a placeholder that is absent
                // from the template simply leaves that text out.
                messageBody = messageBody.Replace("{DeviceName}", devicenames);
                messageBody = messageBody.Replace("{DeviceSerialNumberHeader}", Resources.Messages.DeviceSerialNumberHeader);
                messageBody = messageBody.Replace("{DeviceSerialNumber}", deviceSerialNumber);
                messageBody = messageBody.Replace("{ThanksText}", Resources.Messages.ThanksText);
                messageBody = messageBody.Replace("{ThreeMSignOffText}", Resources.Messages.ThreeMSignOffText);
                messageBody = messageBody.Replace("{UnSyncDeviceText}", Resources.Messages.UnSyncDeviceText);
                messageBody = messageBody.Replace("{HelloText}", Resources.Messages.HelloText);
                emailModel.Subject = subject;
                emailModel.MessageBody = messageBody;
                // A failed send does not stop the loop; the remaining recipients are still tried.
                if (emailService.SendMail(emailModel))
                    sendEmail = true;
            }

            return sendEmail;
        }
       

        /// <summary>
        /// This method sets the current thread UI culture from the user's preferred locale, or the organization locale.
        /// </summary>
        public void SetCurrentThreadCulture(string loginName)
        {
            UserPref objUserPreferenceManager = new UserPref();
            UserPreferences objUserPreferences;

            // Get Login Name from Org User table to fetch UserPreferences against Aduser table
            objUserPreferences = objUserPreferenceManager.GetUserPreferencesByLoginName(loginName);
            // Preferences found by login name supply PreferredLocale; otherwise the organization
            // locale for that login is used. Only the UI culture changes, so resource lookups
            // follow it while date and number formatting keep the thread's CurrentCulture. A null
            // or unknown locale name makes the CultureInfo constructor throw, and the culture set
            // here stays on the thread after the method returns.
            if (objUserPreferences != null)
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(objUserPreferences.PreferredLocale);
            }
            else if (objUserPreferences == null)
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(objUserPreferenceManager.GetOrganizationLocale(loginName));
            }
        }

        #region Email Configuration
        /// <summary>
        /// Reads the organization's email settings through EmailService with the flag set to true.
        /// GetOrganizationConfiguration attaches the result to the model it returns.
        /// </summary>
        private EmailSettingModel ReadEmailConfiguration(string organizationName)
        {
            EmailService objEmailService = new EmailService();
            return objEmailService.GetEmailSetting(organizationName,true);
        }

        /// <summary>
        /// Writes the values in emailSettings into the email entries of the XML file named by the
        /// EmailConfigPath app setting. It builds one audit row per changed setting and saves those
        /// rows through the data layer. A missing app setting or a missing file throws, which the
        /// calling Add or Update turns into a FaultException.
        /// </summary>
        private void UpdateEmailConfiguration(EmailSettingModel emailSettings, int organizationId, int userId)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["EmailConfigPath"] != null)
            {
                string fileName = System.Configuration.ConfigurationManager.AppSettings["EmailConfigPath"];
                if (!System.IO.File.Exists(fileName))
                    throw new Exception("Email configuration file not found.");

                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);

                // Creating Data Table for Audit
                DataTable emailAuditDataTable = new DataTable("AuditModel");
                // The seven columns are filled per setting and handed to
                // AuditEntryForEmailSetting. Every row created here gets Display true and an empty
                // PrimaryField.
                emailAuditDataTable.Columns.Add(new DataColumn("TableName", typeof(string)));
                emailAuditDataTable.Columns.Add(new DataColumn("FieldName", typeof(string)));
                emailAuditDataTable.Columns.Add(new DataColumn("OperationType", typeof(string)));
                emailAuditDataTable.Columns.Add(new DataColumn("OldValue", typeof(string)));
                emailAuditDataTable.Columns.Add(new DataColumn("NewValue", typeof(string)));
                emailAuditDataTable.Columns.Add(new DataColumn("Display", typeof(bool)));
                emailAuditDataTable.Columns.Add(new DataColumn("PrimaryField", typeof(string)));
                
                foreach (XmlElement elem in doc.DocumentElement)
                {
                    // Only the appSettings element is processed. Each child is read as an entry
                    // whose first attribute is the key and whose second is the value, so every
                    // child must be an element with at least two attributes in that order.
                    if (elem.Name.Equals("appSettings"))
                    {
                        foreach (XmlNode node in elem.ChildNodes)
                        {
                            DataRow newRow = null;
                            // Seven keys get an audit row; the UserPa entry is written below but
                            // never audited. OperationType is Modified when the file already held
                            // a value and Added when that value was empty.
                            if (node.Attributes[0].Value.Equals("IsEmailNotificationEnabled") || node.Attributes[0].Value.Equals("UserId") || node.Attributes[0].Value.Equals("FromEmail") || node.Attributes[0].Value.Equals("SMTPServerName") || node.Attributes[0].Value.Equals("PortNumber") || node.Attributes[0].Value.Equals("Domain") || node.Attributes[0].Value.Equals("IsSecureMailServer"))
                            {
                                newRow = emailAuditDataTable.NewRow();
                                newRow["TableName"] = "OrganizationConfiguration";
                                newRow["Display"] = true;
                                newRow["PrimaryField"] = "";
                                if (!string.IsNullOrEmpty(node.Attributes[1].Value))
                                {
                                    newRow["OperationType"] = "Modified";
                                }
                                else
                                {
                                    newRow["OperationType"] = "Added";
                                }

                            }
                            if (node.Attributes[0].Value.Equals("IsEmailNotificationEnabled"))
                            {
                                if (newRow != null)
                                {
                                    newRow["FieldName"] = "Email Notification";
                                    // A stored value of 1 displays as Yes and any other value as
                                    // No; the new value is judged the same way.
                                    newRow["OldValue"] = node.Attributes[1].Value == "1" ? "Yes" : "No";
                                    newRow["NewValue"] = emailSettings.IsEmailNotificationEnabled == "1" ? "Yes" : "No";
                                }

                                // The new value is written only into the in-memory document;
                                // nothing reaches the disk until the Save after the loop.
                                node.Attributes[1].Value = emailSettings.IsEmailNotificationEnabled;
                            }

                            if (node.Attributes[0].Value.Equals("UserId"))
                            {
                                if (newRow != null)
                                {
                                    newRow["FieldName"] = "User Name";
                                    newRow["OldValue"] = node.Attributes[1].Value;
                                    newRow["NewValue"] = emailSettings.UserId;
                                }
                                node.Attributes[1].Value = emailSettings.UserId;
                            }

                            if (node.Attributes[0].Value.Equals("UserPa"))
                            {                                
                                // The UserPa entry takes the new password and is left out of the
                                // audit.
                                node.Attributes[1].Value = emailSettings.Password;
                            }

                            if (node.Attributes[0].Value.Equals("FromEmail"))
                            {
                                if (newRow != null)
                                {
                                    newRow["FieldName"] = "FromEmail";
                                    newRow["OldValue"] = node.Attributes[1].Value;
                                    newRow["NewValue"] = emailSettings.FromEmail;
                                }
                                node.Attributes[1].Value = emailSettings.FromEmail;
                            }
                            if (node.Attributes[0].Value.Equals("SMTPServerName"))
                            {
                                if (newRow != null)
                                {
                                    newRow["FieldName"] = "SMTPServerName";
                                    newRow["OldValue"] = node.Attributes[1].Value;
                                    newRow["NewValue"] = emailSettings.SMTPServerName;
                                }
                                node.Attributes[1].Value = emailSettings.SMTPServerName;
                            }
                            if (node.Attributes[0].Value.Equals("PortNumber"))
                            {
                                if (newRow != null)
                                {
                                    newRow["FieldName"] = "PortNumber";
                                    newRow["OldValue"] = node.Attributes[1].Value;
                                    newRow["NewValue"] = emailSettings.PortNumber;
                                }
                                node.Attributes[1].Value = emailSettings.PortNumber;
                            }
                            if (node.Attributes[0].Value.Equals("Domain"))
                            {
                                if (newRow != null)
                                {
                                    newRow["FieldName"] = "Domain";
                                    newRow["OldValue"] = node.Attributes[1].Value;
                                    newRow["NewValue"] = emailSettings.Domain;
                                }
                                node.Attributes[1].Value = emailSettings.Domain;
                            }
                            if (node.Attributes[0].Value.Equals("IsSecureMailServer"))
                            {
                                if (newRow != null)
                                {
                                    newRow["FieldName"] = "IsSecureMailServer";
                                    newRow["OldValue"] = node.Attributes[1].Value == "1" ? "Yes" : "No";
                                    // IsSecureMailServer arrives as the text True or some other
                                    // value, but is stored as 1 or 0. For example, input True over
                                    // a stored 0 gives OldValue No and NewValue Yes, and writes 1.
                                    newRow["NewValue"] = emailSettings.IsSecureMailServer == "True" ? "Yes" : "No";
                                }
                                node.Attributes[1].Value = emailSettings.IsSecureMailServer == "True" ? "1" : "0";
                            }

                            if (newRow != null)
                            {
                                //Save Audit Data for this Organization
                                emailAuditDataTable.Rows.Add(newRow);
                            }
                        }
                    }
                }
                // The file is saved before the audit rows are trimmed, so the settings change even
                // if auditing fails afterwards. The checks that follow index the Email
                // Notification row directly, so the file must contain an
                // IsEmailNotificationEnabled entry.
                doc.Save(System.Configuration.ConfigurationManager.AppSettings["EmailConfigPath"]);
                // Save Audit Data for this Organization
                if (emailAuditDataTable.Select("FieldName = 'Email Notification'")[0]["OldValue"].ToString() == "No")
                {
                    // When notifications were off before, every other row is recast as Added with
                    // an empty old value, so all settings are audited as new. For example, an
                    // unchanged FromEmail now differs from the empty old value and is kept.
                    foreach (DataRow row in emailAuditDataTable.Rows)
                    {
                        if (row["FieldName"].ToString() != "Email Notification")
                        {
                            row["OldValue"] = String.Empty;
                            row["OperationType"] = "Added";
                        }
                    }
                }

                if (emailAuditDataTable.Select("FieldName = 'Email Notification'")[0]["NewValue"].ToString() == "No")
                {
                    // When notifications are being turned off, only the notification row is kept.
                    // The loop runs backwards because these rows were added and never accepted, so
                    // Delete removes them from the collection at once and shifts the later
                    // indexes.
                    for (int i = emailAuditDataTable.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow row = emailAuditDataTable.Rows[i];
                        if (row["FieldName"].ToString() != "Email Notification")
                        {
                            row.Delete();
                        }
                    }
                }
                // Rows whose old and new text match are dropped, including the notification row
                // when it did not change. For example, notification Yes to Yes with port 25 to 587
                // leaves only the port row.
                for (int i = emailAuditDataTable.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow row = emailAuditDataTable.Rows[i];
                    if (row["OldValue"].ToString() == row["NewValue"].ToString())
                    {
                        row.Delete();
                    }
                }
                // No audit call is made when nothing changed.
                if (emailAuditDataTable.Rows.Count > 0)
                {
                    OrganizationConfigurationManager objDataService = new OrganizationConfigurationManager();
                    objDataService.AuditEntryForEmailSetting(emailAuditDataTable, organizationId, userId);
                }
            }
            else
            {
                throw new Exception("Email configuration file path not found in service configuration file.");
            }
        }
        #endregion

        #region Organization Configuration Delete Logo Methods

        /// <summary>
        /// This method is for deleting the organization logo.
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="userId"></param>
        /// <param name="parameters"></param>
        public void DeleteLogo(OrganizationConfigurationModel inputData, int userId, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;

            try
            {
                //Setting up locale information form parameter collection
                //Extracting organizationname from parameter collection

                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                OrganizationConfigurationManager dataService = new OrganizationConfigurationManager();

                // Locale and organization name are read again from parameters, even when Update
                // calls this. Nothing is deleted when OrganizationLogo is null. Failures are
                // logged under the Update tag with the OrgConfg_Update resource text.
                if (inputData.OrganizationLogo != null)
                {
                    dataService.DeleteLogo(new Entities.OrganizationImageMaster() { Logo = inputData.OrganizationLogo, OrganizationId = inputData.OrganizationId });
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "OrgConfgService.Update");
                if (string.IsNullOrEmpty(exceptionMessage))
                    exceptionMessage = Resources.Messages.OrgConfg_Update;
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
        }

        #endregion
    }
}
