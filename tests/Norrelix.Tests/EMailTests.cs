/*
 * Sends mail through NorrelixEMail and checks, on a local netDumbster server, what arrives:
 * sender, receivers, subject and content type for HTML and plain-text mail. A third test checks
 * the result when nothing accepts the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using netDumbster.smtp;
using Norrelix.Email;
using Xunit;

namespace Norrelix.Tests
{
    /// <summary>
    /// Mail goes through NorrelixEMail and the SendGrid stand-in to netDumbster on a loopback port.
    /// </summary>
    public class EMailTests
    {
        private static void PointSettingsAt(int port)
        {
            Environment.SetEnvironmentVariable("SENDGRID_SMTP_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("SENDGRID_SMTP_PORT", port.ToString());
        }

        [Fact]
        public async Task SendHtmlEMail_DeliversToEveryReceiver()
        {
            // Start without arguments is followed by reading Configuration.Port, so the test uses
            // whatever port the server actually listens on.
            using var server = SimpleSmtpServer.Start();
            PointSettingsAt(server.Configuration.Port);

            bool sent = await new NorrelixEMail().SendHtmlEMail("app@sender.example",
                new List<string> { "one@receiver.example", "two@receiver.example" }, "Bericht", "<p>Fehler</p>");

            Assert.True(sent);
            // Both receivers arrive on one message, not one message each.
            var mail = Assert.Single(server.ReceivedEmail);
            Assert.Equal("app@sender.example", mail.FromAddress.Address);
            Assert.Equal(new[] { "one@receiver.example", "two@receiver.example" }, mail.ToAddresses.Select(a => a.Address));
            Assert.Equal("Bericht", mail.Subject);
            // The text/html header, against text/plain in the test below, shows that the HTML send
            // set IsBodyHtml.
            Assert.Contains("Content-Type: text/html", mail.Data);
            Assert.Contains("<p>Fehler</p>", mail.MessageParts[0].BodyData);
        }

        [Fact]
        public async Task SendTestEMail_SendsFromNorrelixToTheReceiver()
        {
            using var server = SimpleSmtpServer.Start();
            PointSettingsAt(server.Configuration.Port);

            Assert.True(await new NorrelixEMail().SendTestEMail("me@receiver.example"));

            var mail = Assert.Single(server.ReceivedEmail);
            // The From header carries a display name containing NORRELIX; the address itself is
            // checked on the next line.
            Assert.Contains("NORRELIX", mail.Headers["From"]);
            Assert.Equal("noreply@sender.example", mail.FromAddress.Address);
            Assert.Equal("me@receiver.example", Assert.Single(mail.ToAddresses).Address);
            Assert.Equal("Test Email", mail.Subject);
            Assert.Contains("Content-Type: text/plain", mail.Data);
        }

        [Fact]
        public async Task Send_WithNoServerListening_AnswersFalse()
        {
            // Binding to port 0 lets the system pick a free port. Stopping the listener at once
            // leaves that port closed, so the send is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            PointSettingsAt(port);

            // The refused delivery throws inside DeliverAsync, and SendTextEMail must answer false
            // instead of passing the exception on.
            Assert.False(await new NorrelixEMail().SendTextEMail("app@sender.example",
                new List<string> { "one@receiver.example" }, "Bericht", "Fehler"));
        }
    }
}
