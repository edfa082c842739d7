/*
 * Sends an email through the SendGrid API as the base sender's SendEmail override. The constructor
 * hands the shared settings to the base class and keeps the SendGrid settings for the key, host
 * and default sender. When no key is configured, a send returns false without any network call.
 * Otherwise it creates a client per call, leaves message building to a helper and reports success
 * from the HTTP status.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using GALREVAN.EmailService.Business;
using GALREVAN.EmailService.Business.Configs;
using SendGrid;
using SendGrid.Helpers.Mail;

namespace GALREVAN.Framework.Service.EmailSender.SendGrid
{
    public class SendGridEmailService : BaseEmailSenderService, IEmailService
    {
        private readonly SendGridEmailSettings _sendGridEmailSettings;

        public SendGridEmailService(SendGridEmailSettings sendGridEmailSettings, EmailSettings emailSetting, EmailServiceSettings emailServiceSettings, IEmailSettingResolver emailSettingResolver) : base(emailSetting, emailServiceSettings, emailSettingResolver)
        {
            _sendGridEmailSettings = sendGridEmailSettings;
        }

        public override async Task<bool> SendEmail(EmailSettings emailSetting,string sender, string recipients, string ccRecipients, string bccRecipients, string subject, string body, System.Net.Mail.Attachment[] attachments)
        {
           
            var apiKey = _sendGridEmailSettings.SendGridEmailServiceAPIKey;
            if (string.IsNullOrEmpty(apiKey)) {
               return false;
            }
            // The sender falls back in order: the argument, then the SendGrid Sender, then
            // emailSetting.Sender. For example, an empty argument and an empty SendGrid Sender end
            // up using emailSetting.Sender.
            if (string.IsNullOrEmpty(sender))
            {
                sender = _sendGridEmailSettings.Sender;
            }
            if (string.IsNullOrEmpty(sender))
            {
                sender = emailSetting.Sender;
            }

            if (string.IsNullOrEmpty(apiKey))
            {
                return false;
            }

            var client = new SendGridClient(apiKey, _sendGridEmailSettings.SendGridEmailServiceHost);
            // The display name always comes from emailSetting.Name, whichever source supplied the
            // address.
            var from = new EmailAddress(sender, emailSetting.Name);
            var msg = await EmailProvider.SendGrid.SendGridEmailService.CreateMessage(from, recipients, ccRecipients, bccRecipients, subject, body, attachments);
            var response = await client.SendEmailAsync(msg);
            // A failing status yields false rather than an exception.
            return response.IsSuccessStatusCode;
           
        }

       
    }


}
