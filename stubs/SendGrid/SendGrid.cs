// Stand-in for the SendGrid C# client's old Web transport, which NuGet no longer serves: only the
// members that Norrelix.Email calls. DeliverAsync delivers over SMTP with System.Net.Mail to the host
// and port of the settings SENDGRID_SMTP_HOST and SENDGRID_SMTP_PORT (default localhost and 25).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;

namespace SendGrid
{
    public class SendGridMessage
    {
        internal readonly List<string> To = new List<string>();
        public MailAddress From { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string Html { get; set; }

        public void AddTo(string address) { To.Add(address); }
        public void AddTo(IEnumerable<string> addresses) { To.AddRange(addresses); }
    }

    public class Web
    {
        private readonly NetworkCredential _credentials;

        public Web(NetworkCredential credentials)
        {
            _credentials = credentials;
        }

        /// <summary>
        /// Sends the HTML body when Html is set, else Text; a failed delivery throws.
        /// </summary>
        public async Task DeliverAsync(SendGridMessage message)
        {
            string host = Environment.GetEnvironmentVariable("SENDGRID_SMTP_HOST") ?? "localhost";
            int port = int.Parse(Environment.GetEnvironmentVariable("SENDGRID_SMTP_PORT") ?? "25");
            using (var mail = new MailMessage { From = message.From, Subject = message.Subject })
            using (var client = new SmtpClient(host, port) { Credentials = _credentials })
            {
                message.To.ForEach(mail.To.Add);
                mail.IsBodyHtml = message.Html != null;
                mail.Body = message.Html ?? message.Text;
                await client.SendMailAsync(mail);
            }
        }
    }
}
