/*
 * Reads SMTP and notification settings from a separate configuration file, whose location comes
 * from the application's own appSettings, and sends HTML mail through SmtpClient using those
 * settings. SendMail asks GetEmailSetting for all settings, decrypts the stored password, and
 * builds a MailMessage from the EmailModel's recipient, BCC and attachment lists. It then sends
 * synchronously and writes to a file-based Logger. Neither method throws: failures go to
 * ExceptionManager, and GetEmailSetting returns a partly filled model while SendMail returns
 * false. A static completion handler prints the send status to the console.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Model;

using System;

using Torrador.Healthcare.Spark.Services.Interfaces;
using System.Net;
using System.Net.Mail;
using System.ComponentModel;
using System.Configuration;


namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Represents EmailService
    /// </summary>
    public class EmailService : Torrador.Healthcare.Spark.Services.Interfaces.IEmailService
    {
        /// <summary>
        /// Returns SSI Email Setting. 
        /// </summary>
        /// <param name="organizationName">organizationName</param>
        /// <param name="requiredAllSettings"></param>
        /// <returns></returns>
        public EmailSettingModel GetEmailSetting(string organizationName, bool requiredAllSettings)
        {
            EmailSettingModel emailSettingModel = new EmailSettingModel();

            try
            {
                // Without the EmailConfigPath app setting nothing is read, and an empty model is
                // returned.
                if (ConfigurationManager.AppSettings["EmailConfigPath"] != null)
                {
                    ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
                    string Path = ConfigurationManager.AppSettings["EmailConfigPath"];

                    // The mapped file name is built one character at a time. Each character is
                    // passed through CommonHelper.CommonCleanPathString and appended, and
                    // appending to the initially null ExeConfigFilename simply yields the first
                    // piece.
                    for (int i = 0; i < Path.Length; i++)
                    {

                        configFile.ExeConfigFilename += CommonHelper.CommonCleanPathString(Path[i]);

                    }

                    // ConfigurationUserLevel.None opens the mapped file without any per-user
                    // configuration layered on top.
                    Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);

                    if (config.AppSettings.Settings["IsEmailNotificationEnabled"] != null)
                    {
                        emailSettingModel.IsEmailNotificationEnabled = config.AppSettings.Settings["IsEmailNotificationEnabled"].Value;
                    }
                    // This reduces to: the flag equals "1", or requiredAllSettings is true. For
                    // example, flag "0" with requiredAllSettings false leaves only
                    // IsEmailNotificationEnabled filled.
                    if (emailSettingModel.IsEmailNotificationEnabled == "1" || ((emailSettingModel.IsEmailNotificationEnabled != "1") && requiredAllSettings))
                    {
                        // Each key is copied only when present, so a missing key leaves that model
                        // property at its default.
                        if (config.AppSettings.Settings["ApplicationURL"] != null)
                        {
                            emailSettingModel.ApplicationUrl = config.AppSettings.Settings["ApplicationURL"].Value;
                        }

                        if (config.AppSettings.Settings["UserId"] != null)
                        {
                            emailSettingModel.UserId = config.AppSettings.Settings["UserId"].Value;
                        }
                        if (config.AppSettings.Settings["UserPa"] != null)
                        {
                            emailSettingModel.Password = config.AppSettings.Settings["UserPa"].Value;
                        }

                        if (config.AppSettings.Settings["FromEmail"] != null)
                        {
                            emailSettingModel.FromEmail = config.AppSettings.Settings["FromEmail"].Value;
                        }

                        if (config.AppSettings.Settings["SMTPServerName"] != null)
                        {
                            emailSettingModel.SMTPServerName = config.AppSettings.Settings["SMTPServerName"].Value;
                        }

                        if (config.AppSettings.Settings["PortNumber"] != null)
                        {
                            emailSettingModel.PortNumber = config.AppSettings.Settings["PortNumber"].Value;

                        }

                        if (config.AppSettings.Settings["Domain"] != null)
                        {
                            emailSettingModel.Domain = config.AppSettings.Settings["Domain"].Value;
                        }

                        if (config.AppSettings.Settings["IsSecureMailServer"] != null)
                        {
                            emailSettingModel.IsSecureMailServer = config.AppSettings.Settings["IsSecureMailServer"].Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed, and the caller receives whatever was filled in
                // before the failure.
                ExceptionManager.LogException(ex, organizationName, "EmailService.GetEmailSetting");
            }

            return emailSettingModel;
        }

        /// <summary>
        /// Sends the mail.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns></returns>
        public bool SendMail(EmailModel email)
        {
            string organizationName = string.Empty;
                        string logfileBasePath = ConfigurationManager.AppSettings[Constants.LogFileBasePathKey];
            string logfileName = ConfigurationManager.AppSettings[Constants.LogFileNameKey];

            Logger logger = new Logger(logfileBasePath, organizationName, logfileName);
            try
            {
                 // All settings are requested, so the notification flag in the config does not
                 // stop a send made through this method.
                 EmailSettingModel emailSettings = GetEmailSetting("SampleOrganization", true);

                // Decrypt Password
                if (!string.IsNullOrEmpty(emailSettings.Password))
                {
                    // The config holds the password in encrypted form; the model's value is
                    // overwritten in place with the decrypted text before it goes into the
                    // credentials.
                    emailSettings.Password = EncryptionHelper.Decrypt(emailSettings.Password);
                } 
                logger.Log(Category.Info, string.Format("Email Logs - {0} emailSettings loaded", "EmailService Logs"));

                MailMessage mailMessage = new MailMessage();
                // MailAddress throws on a null or malformed address, and that exception ends in
                // the catch block, returning false.
                mailMessage.From = new MailAddress(emailSettings.FromEmail);
                // Mailto, MailBCC and Attachments are iterated directly, so each must be non-null;
                // an empty list adds nothing.
                email.Mailto.ForEach(x => { mailMessage.To.Add(new MailAddress(x)); });
                email.MailBCC.ForEach(x => { mailMessage.Bcc.Add(new MailAddress(x)); });
                email.Attachments.ForEach(x => { mailMessage.Attachments.Add(x); });
                mailMessage.Subject = email.Subject;
                mailMessage.Body = email.MessageBody;
                mailMessage.IsBodyHtml = true;
                mailMessage.Priority = MailPriority.Normal;

                // The port string is converted with Convert.ToInt16: "587" gives 587 and null
                // gives 0, while text above 32767 or non-numeric text throws and returns false.
                SmtpClient smtp = new SmtpClient(emailSettings.SMTPServerName, Convert.ToInt16(emailSettings.PortNumber));
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = (new NetworkCredential(emailSettings.UserId, emailSettings.Password, emailSettings.Domain));
                // The static SendCompletedCallback is attached to this client's completion event.
                smtp.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);
                // SSL is enabled only for the exact string "1"; any other value, including "true",
                // leaves it off.
                if (!string.IsNullOrEmpty(emailSettings.IsSecureMailServer) && emailSettings.IsSecureMailServer == "1")
                {
                    smtp.EnableSsl = true;
                }

                // Send blocks until the server accepts the message or an exception is raised.
                smtp.Send(mailMessage);
                 
                logger.Log(Category.Info, string.Format("Email Logs - {0} mailMessage - {1}", "EmailService Logs", mailMessage));
                return true;
            }
            catch (Exception ex)
            {
                // Errors are recorded under the fixed organization name, and the message and stack
                // trace are also written at Info level.
                ExceptionManager.LogException(ex, "SampleOrganization", "EmailService.SendMail");
                logger.Log(Category.Info, string.Format("Email Logs - {0} mailMessage - {1}", "EmailService Logs", ex.Message + ex.StackTrace));
                return false;
            }
        }
         
        /// <summary>
        /// Added as per security review. This will help use to 
        /// inform user if the email has been sent by calling us 
        /// a code at event. Defined a call back method to return any data. 
        /// </summary>
        private static void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            // Get the unique identifier for this asynchronous operation.
            string token = (string)e.UserState;

            // The cancellation check is independent of the error or success branch that follows.
            if (e.Cancelled)
            {
                Console.WriteLine("[{0}] Send canceled.", token);
            }
            // Exactly one of the error line or the "Message sent." line is printed, depending only
            // on whether Error is set.
            if (e.Error != null)
            {
                Console.WriteLine("[{0}] {1}", token, e.Error.ToString());
            }
            else
            {
                Console.WriteLine("Message sent.");
            }
        }
    }
}
