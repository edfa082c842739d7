/*
 * Sends email through SendGrid as the IEmailService implementation, on top of
 * BaseEmailSenderService. SendEmail returns false when no API key is configured and resolves the
 * sender address. It then builds a client for the configured host and passes the parts to
 * CreateMessage, which turns the address lists and attachments into one SendGridMessage. The
 * caller gets true only when SendGrid answers with a success status code.
 */
using Microsoft.Extensions.DependencyInjection;
using SendGrid.Helpers.Mail;
using GALREVAN.EmailService.Business;
using GALREVAN.EmailService.Business.Configs;
using GALREVAN.EmailProvider.SendGrid.Configs;
using System.Net.Mail;
using Microsoft.Extensions.Configuration;

namespace GALREVAN.EmailProvider.SendGrid
{
    public class SendGridEmailService : BaseEmailSenderService, IEmailService
    {
        /// <summary>
        /// SendGrid-specific settings injected at construction; the API key, host and first-choice
        /// sender come from here, not from the per-call emailSetting.
        /// </summary>
        private readonly SendGridEmailSettings _sendGridEmailSettings;

        public SendGridEmailService(SendGridEmailSettings sendGridEmailSettings, EmailSettings emailSetting, EmailServiceSettings emailServiceSettings, IEmailSettingResolver emailSettingResolver) : base(emailSetting, emailServiceSettings, emailSettingResolver)
        {
            _sendGridEmailSettings = sendGridEmailSettings;
        }

        public override async Task<bool> SendEmail(EmailSettings emailSetting, string sender, string recipients, string ccRecipients, string bccRecipients, string subject, string body, System.Net.Mail.Attachment[] attachments)
        {
            var key = _sendGridEmailSettings.SendGridEmailServiceAPIKey;
            if (String.IsNullOrEmpty(key))
            {
                return false;
            }
            // An empty sender argument falls back first to the SendGrid settings' Sender, then to
            // the per-call emailSetting.Sender, so the injected settings win over the call's own.
            if (string.IsNullOrEmpty(sender))
            {
                sender = _sendGridEmailSettings.Sender;
            }
            if (string.IsNullOrEmpty(sender))
            {
                sender = emailSetting.Sender;
            }
            if (String.IsNullOrEmpty(key))
            {
                return false;
            }
            var client = new global::SendGrid.SendGridClient(key, _sendGridEmailSettings.SendGridEmailServiceHost);

            // The display name always comes from the per-call emailSetting, even when the address
            // came from the SendGrid settings.
            var from = new EmailAddress(sender, emailSetting.Name);
            var sgMessage = await CreateMessage(from, recipients, ccRecipients, bccRecipients, subject, body, attachments);
            var result = await client.SendEmailAsync(sgMessage);
            return result.IsSuccessStatusCode;
        }

        /// <summary>
        /// One message to all recipients, cc and bcc, separated by commas or semicolons; the same body
        /// goes out as both the plain-text and the HTML content. With no address, SendGrid rejects
        /// the recipients string as it is.
        /// </summary>
        internal static async Task<SendGridMessage> CreateMessage(EmailAddress from, string recipients, string ccRecipients, string bccRecipients, string subject, string body, System.Net.Mail.Attachment[] attachments)
        {
            List<EmailAddress> Addresses(string addresses) =>
                addresses.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(address => new EmailAddress(address)).ToList();
            var to = Addresses(recipients);
            var sgMessage = MailHelper.CreateSingleEmail(from, to.FirstOrDefault() ?? new EmailAddress(recipients), subject, body, body);
            // The first recipient already went into CreateSingleEmail, so it is skipped here to
            // avoid listing it twice.
            to.Skip(1).ToList().ForEach(address => sgMessage.AddTo(address));
            Addresses(ccRecipients).ForEach(cc => sgMessage.AddCc(cc));
            Addresses(bccRecipients).ForEach(bcc => sgMessage.AddBcc(bcc));
            foreach (var attachment in attachments)
            {
                // Each attachment is added under its Name with the media type of its ContentType,
                // read from its ContentStream.
                await sgMessage.AddAttachmentAsync(attachment.Name, attachment.ContentStream, attachment.ContentType.MediaType);
            }
            return sgMessage;
        }
    }
}
