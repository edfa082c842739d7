using GALREVAN.EmailService.Business.Configs;
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.Framework.Service.EmailSender.SendGrid
{
    /// <summary>
    /// Configuration Class for SendGrid
    /// </summary>
    public class SendGridEmailSettings : EmailSettings
    {
        /// <summary>
        /// Read from the "EmailSettings" section; when empty, sending returns false without
        /// contacting the service.
        /// </summary>
        public string SendGridEmailServiceAPIKey { get; set; }

        /// <summary>
        /// Base URL of the SendGrid API; SendGrid's own host when unset.
        /// </summary>
        public string? SendGridEmailServiceHost { get; set; }
    }
}
