using GALREVAN.EmailService.Business.Configs;

namespace GALREVAN.EmailProvider.SendGrid.Configs
{
    /// <summary>
    /// Extends the shared settings so one configuration section carries the key.
    /// </summary>
    public class SendGridEmailSettings : EmailSettings
    {
        public string? SendGridEmailServiceAPIKey { get; set; }
    }
}
