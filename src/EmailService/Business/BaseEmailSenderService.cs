using GALREVAN.EmailService.Business.Configs;

namespace GALREVAN.EmailService.Business
{
    /// <summary>
    /// Base of the provider-specific email senders.
    /// </summary>
    public abstract class BaseEmailSenderService
    {
        protected BaseEmailSenderService(EmailSettings emailSetting, EmailServiceSettings emailServiceSettings, IEmailSettingResolver emailSettingResolver)
        {
        }

        public abstract Task<bool> SendEmail(EmailSettings emailSetting, string sender, string recipients, string ccRecipients, string bccRecipients, string subject, string body, System.Net.Mail.Attachment[] attachments);
    }
}
