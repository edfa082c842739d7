/*
 * Binds the "EmailSettings" and "EmailServiceSettings" configuration sections to settings objects.
 * Each is registered as a singleton instance, and the SendGrid email service and the setting
 * resolver are then registered so their constructor dependencies can be resolved.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using GALREVAN.EmailService.Business;
using GALREVAN.EmailService.Business.Configs;
using GALREVAN.Framework.Service.EmailSender.SendGrid;


namespace GALREVAN.EmailService
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterSendgridEmailComponents(this IServiceCollection services, IConfiguration configuration)
        {
            #region Setting
            var emailSetting = configuration.GetSection("EmailSettings").Get<EmailSettings>();
            services.AddSingleton(typeof(EmailSettings), emailSetting);

            var emailServiceSettings = configuration.GetSection("EmailServiceSettings").Get<EmailServiceSettings>();
            services.AddSingleton(typeof(EmailServiceSettings), emailServiceSettings);
            #endregion

            // The same "EmailSettings" section is bound a second time, into the subclass that adds
            // the API key and host, giving a separate instance with the same shared values.
            var sendGridEmailSettings = configuration.GetSection("EmailSettings").Get<SendGridEmailSettings>();
            services.AddSingleton(typeof(SendGridEmailSettings), sendGridEmailSettings);
            // TryAdd keeps any resolver registered earlier, while IEmailService uses plain
            // AddSingleton and is added alongside any existing registrations.
            services.TryAddSingleton<IEmailSettingResolver, EmailSettingResolver>();
            services.AddSingleton<IEmailService, SendGridEmailService>();
            return services;
        }
    }
}
