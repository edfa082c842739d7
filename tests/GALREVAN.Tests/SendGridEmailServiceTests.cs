using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using GALREVAN.EmailService.Business;
using GALREVAN.EmailService.Business.Configs;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GALREVAN.Tests
{
    public class SendGridEmailServiceTests
    {
        // Registers through one of the two RegisterSendgridEmailComponents calls, as an application does.
        private static ServiceProvider Register(string registration, string? host, string? key = "test-key", string? sender = "configured@example.com")
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["EmailSettings:Sender"] = sender,
                ["EmailSettings:Name"] = "Configured Name",
                ["EmailSettings:SendGridEmailServiceAPIKey"] = key,
                ["EmailSettings:SendGridEmailServiceHost"] = host,
                ["EmailServiceSettings:Provider"] = "SendGrid",
            }).Build();
            var services = new ServiceCollection();
            if (registration == "EmailProvider")
            {
                GALREVAN.EmailProvider.SendGrid.ServiceCollectionExtensions.RegisterSendgridEmailComponents(services, configuration);
            }
            else
            {
                GALREVAN.EmailService.ServiceCollectionExtensions.RegisterSendgridEmailComponents(services, configuration);
            }
            return services.BuildServiceProvider();
        }

        private static Task<bool> Send(ServiceProvider provider, string sender, EmailSettings? emailSetting = null) =>
            provider.GetRequiredService<IEmailService>().SendEmail(emailSetting ?? provider.GetRequiredService<EmailSettings>(),
                sender, "bob@example.com", "", "", "Hello", "Hi Bob", []);

        // Sends through a registration pointed at a listener on 127.0.0.1 that answers status, and
        // returns the result with the request the listener received.
        private static async Task<(bool Sent, HttpListenerRequest Request, JsonNode Mail)> SendToListener(HttpStatusCode status, Func<string, Task<bool>> send)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var host = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add(host + "/");
            listener.Start();
            var received = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var mail = await JsonNode.ParseAsync(context.Request.InputStream);
                context.Response.StatusCode = (int)status;
                context.Response.Close();
                return (context.Request, mail!);
            });
            var sent = await send(host);
            var (request, mail) = await received;
            return (sent, request, mail);
        }

        [Theory, InlineData("EmailProvider"), InlineData("EmailService")]
        public async Task WithoutKeyNothingIsSent(string registration)
        {
            Assert.False(await Send(Register(registration, host: null, key: null), ""));
        }

        [Theory, InlineData("EmailProvider"), InlineData("EmailService")]
        public async Task SendsTheMailToTheConfiguredHost(string registration)
        {
            var (sent, request, mail) = await SendToListener(HttpStatusCode.Accepted, host => Send(Register(registration, host), ""));

            Assert.True(sent);
            Assert.Equal("/v3/mail/send", request.Url!.AbsolutePath);
            Assert.Equal("Bearer test-key", request.Headers["Authorization"]);
            Assert.Equal("configured@example.com", (string?)mail["from"]!["email"]);
            Assert.Equal("Configured Name", (string?)mail["from"]!["name"]);
            Assert.Equal("bob@example.com", (string?)mail["personalizations"]![0]!["to"]![0]!["email"]);
            Assert.Equal("Hello", (string?)mail["personalizations"]![0]!["subject"]);
            Assert.Equal("Hi Bob", (string?)mail["content"]![0]!["value"]);
            Assert.Null(mail["personalizations"]![0]!["cc"]);
        }

        [Theory, InlineData("EmailProvider"), InlineData("EmailService")]
        public async Task EveryRecipientCcBccAndAttachmentGoesOut(string registration)
        {
            using var attachment = new System.Net.Mail.Attachment(new MemoryStream("note"u8.ToArray()), "note.txt", "text/plain");
            var mail = (await SendToListener(HttpStatusCode.Accepted, host => Register(registration, host).GetRequiredService<IEmailService>().SendEmail(
                new EmailSettings(), "", "bob@example.com, carol@example.com", "dave@example.com", "erin@example.com;frank@example.com", "Hello", "Hi", [attachment]))).Mail;
            string?[] Emails(string field) => mail["personalizations"]![0]![field]!.AsArray().Select(address => (string?)address!["email"]).ToArray();

            Assert.Equal(["bob@example.com", "carol@example.com"], Emails("to"));
            Assert.Equal(["dave@example.com"], Emails("cc"));
            Assert.Equal(["erin@example.com", "frank@example.com"], Emails("bcc"));
            Assert.Equal("note.txt", (string?)mail["attachments"]![0]!["filename"]);
            Assert.Equal("text/plain", (string?)mail["attachments"]![0]!["type"]);
            Assert.Equal("bm90ZQ==", (string?)mail["attachments"]![0]!["content"]);
        }

        [Theory, InlineData("EmailProvider"), InlineData("EmailService")]
        public async Task SenderIsTheArgumentThenTheSendGridSettingsThenThePassedSettings(string registration)
        {
            var passed = new EmailSettings { Sender = "passed@example.com" };
            async Task<string?> From(string sender, string? configured) =>
                (string?)(await SendToListener(HttpStatusCode.Accepted, host => Send(Register(registration, host, sender: configured), sender, passed))).Mail["from"]!["email"];

            Assert.Equal("explicit@example.com", await From("explicit@example.com", "configured@example.com"));
            Assert.Equal("configured@example.com", await From("", "configured@example.com"));
            Assert.Equal("passed@example.com", await From("", null));
        }

        [Theory, InlineData("EmailProvider"), InlineData("EmailService")]
        public async Task ARejectedRequestGivesFalse(string registration)
        {
            Assert.False((await SendToListener(HttpStatusCode.BadRequest, host => Send(Register(registration, host), ""))).Sent);
        }
    }
}
