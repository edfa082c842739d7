using GALREVAN.EmailService.Business.Configs;

namespace GALREVAN.EmailService.Business
{
    public interface IEmailService
    {
        /// <summary>
        /// Sends one mail; true when the provider accepted it.
        /// </summary>
        Task<bool> SendEmail(EmailSettings emailSetting, string sender, string recipients, string ccRecipients, string bccRecipients, string subject, string body, System.Net.Mail.Attachment[] attachments);
    }
}
