/*
 * Sends mail through a SendGrid Web transport and reports the outcome as a boolean. Each
 * constructor stores credentials and then builds the transport once from them. The text, HTML and
 * test helpers each build a SendGridMessage and hand it to Send.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using SendGrid;

namespace Norrelix.Email
{
    public class NorrelixEMail
    {
        private readonly SendGridCredentials _credentials;
        private Web _transportWeb;

        public NorrelixEMail()
        {
            _credentials = new SendGridCredentials();
            Initialize();
        }

        public NorrelixEMail(SendGridCredentials credentials)
        {
            _credentials = credentials;
            Initialize();
        }

        /// <summary>
        /// The user name and password are read into the NetworkCredential here, so reassigning the
        /// credentials object's properties later does not change this instance's transport.
        /// </summary>
        private void Initialize()
        {
            var credentials = new NetworkCredential(_credentials.SendGridUser, _credentials.SendGridPass);
            _transportWeb = new Web(credentials);
        }

        /// <summary>
        /// Any exception thrown by delivery, of any type, becomes false instead of reaching the
        /// caller; true only means DeliverAsync finished without throwing.
        /// </summary>
        public async Task<bool> Send(SendGridMessage message)
        {
            try
            {
                await _transportWeb.DeliverAsync(message);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public async Task<bool> SendTextEMail(string from, List<string> to, string subject, string text)
        {
            SendGridMessage message = new SendGridMessage();
            message.AddTo(to);
            // A malformed or empty sender address makes MailAddress throw here, before Send, so
            // that exception reaches the caller rather than becoming false.
            message.From = new MailAddress(from);
            message.Subject = subject;
            message.Text = text;
            return await Send(message);
        }

        public async Task<bool> SendHtmlEMail(string from, List<string> to, string subject, string html)
        {
            SendGridMessage message = new SendGridMessage();
            message.AddTo(to);
            message.From = new MailAddress(from);
            message.Subject = subject;
            message.Html = html;
            return await Send(message);
        }

        public async Task<bool> SendTestEMail(string receiver)
        {
            SendGridMessage message = new SendGridMessage();
            message.AddTo(receiver);
            message.From = new MailAddress("noreply@sender.example", "NORRELIX");
            message.Subject = "Test Email";
            // Local time is formatted with the invariant culture, so the text does not change with
            // the thread's culture settings.
            message.Text = "Email generated at " + DateTime.Now.ToString(CultureInfo.InvariantCulture);
            return await Send(message);
        }
    }
}
