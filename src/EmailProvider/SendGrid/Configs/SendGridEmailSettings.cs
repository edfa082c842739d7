using GALREVAN.EmailService.Business.Configs;

namespace GALREVAN.EmailProvider.SendGrid.Configs
{
    /// <summary>
    /// Extends the shared settings so one configuration section carries the key.
    /// </summary>
    public class SendGridEmailSettings : EmailSettings
    {
        public string? SendGridEmailServiceAPIKey { get; set; }

        /// <summary>
        /// Base URL of the SendGrid API; SendGrid's own host when unset.
        /// </summary>
        public string? SendGridEmailServiceHost { get; set; }
    }
}
