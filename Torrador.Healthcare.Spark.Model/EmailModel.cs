namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;
    using System.Net.Mail;

    /// <summary>
    /// An e-mail to send: recipients, subject, body and attachments.
    /// </summary>
    public class EmailModel
    {
        /// <summary>
        /// Gets or sets the sender address.
        /// </summary>
        public string MailFrom { get; set; }

        /// <summary>
        /// Gets or sets the recipient addresses.
        /// </summary>
        public List<string> Mailto { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the blind copy addresses.
        /// </summary>
        public List<string> MailBCC { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the subject.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the body.
        /// </summary>
        public string MessageBody { get; set; }

        /// <summary>
        /// Gets or sets the attachments.
        /// </summary>
        public List<Attachment> Attachments { get; set; } = new List<Attachment>();
    }
}
