/*
 * Registers the SendGrid email service and its settings with dependency injection. Each settings
 * object is bound from configuration once, at registration, and added as a singleton instance.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using GALREVAN.EmailService.Business;
using SendGrid;
using GALREVAN.EmailService.Business.Configs;
using GALREVAN.EmailProvider.SendGrid.Configs;

namespace GALREVAN.EmailProvider.SendGrid
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterSendgridEmailComponents(
            this IServiceCollection services, IConfiguration configuration)
        {
            var emailSetting = configuration.GetSection("EmailSettings").Get<EmailSettings>();
            services.AddSingleton(typeof(EmailSettings), emailSetting);
            var emailServiceSettings = configuration.GetSection("EmailServiceSettings").Get<EmailServiceSettings>();
            services.AddSingleton(typeof(EmailServiceSettings), emailServiceSettings);
            // Binds the same "EmailSettings" section a second time, so the SendGrid key and host
            // are read from that section alongside the general email settings.
            var sendGridEmailSettings = configuration.GetSection("EmailSettings").Get<SendGridEmailSettings>();
            services.AddSingleton(typeof(SendGridEmailSettings), sendGridEmailSettings);
            services.AddSingleton<IEmailSettingResolver, EmailSettingResolver>();
            // SendGridEmailService is built from the three settings singletons and the resolver
            // registered above.
            services.AddSingleton<IEmailService, SendGridEmailService>();
            return services;
        }
    }
}
