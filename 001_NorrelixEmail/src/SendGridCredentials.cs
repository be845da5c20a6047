namespace Norrelix.Email
{
    /// <summary>
    /// Defaults apply until the caller assigns both properties before passing this to NorrelixEMail.
    /// </summary>
    public class SendGridCredentials
    {
        private string _sendGridUser = "SENDGRID_USER_PLACEHOLDER";
        public string SendGridUser { get { return _sendGridUser; } set { _sendGridUser = value; } }

        private string _sendGridPass = "SENDGRID_PASSWORD_PLACEHOLDER";
        public string SendGridPass { get { return _sendGridPass; } set { _sendGridPass = value; } }
    }
}
