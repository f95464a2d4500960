namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The mail server settings of the application.
    /// </summary>
    public class EmailSettingModel
    {
        /// <summary>
        /// Gets or sets the name of the SMTP server.
        /// </summary>
        public string SMTPServerName { get; set; }

        /// <summary>
        /// Gets or sets the port of the SMTP server.
        /// </summary>
        public string PortNumber { get; set; }

        /// <summary>
        /// Gets or sets the sender address.
        /// </summary>
        public string FromEmail { get; set; }

        /// <summary>
        /// Gets or sets the user name for the SMTP server.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the (encrypted) password for the SMTP server.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the domain of the SMTP user.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets whether the server uses SSL ("true" or "false").
        /// </summary>
        public string IsSecureMailServer { get; set; }

        /// <summary>
        /// Gets or sets whether e-mail notification is on ("true" or "false").
        /// </summary>
        public string IsEmailNotificationEnabled { get; set; }

        /// <summary>
        /// Gets or sets the address of the web application, used in mails.
        /// </summary>
        public string ApplicationUrl { get; set; }
    }
}
