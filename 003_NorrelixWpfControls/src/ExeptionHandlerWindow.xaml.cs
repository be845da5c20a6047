/*
 * Shows an HTML error report for an exception in a window and lets the user email it. The
 * constructor builds the report from the exception and the calling assembly, writes it to
 * report.htm in the current directory and points the embedded browser at that file. Closing the
 * window without the button shuts the application down. The button sends the stored report to the
 * support address plus any extra receivers, reports the outcome, sets the close flag and then
 * shuts down as well.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Norrelix.Email;
using Norrelix.Html2Cs;

namespace Norrelix.Wpf.Controls
{
    /// <summary>
    /// Interaktionslogik für ExeptionHandlerWindow.xaml
    /// </summary>
    public partial class ExeptionHandlerWindow
    {
        /// <summary>
        /// Appended after the fixed support address when sending; null means the mail goes only to
        /// the support address.
        /// </summary>
        private readonly List<string> _additionalEmailReceiver;
        /// <summary>
        /// Supplies the name, path, version and runtime version in the report, and the name in the
        /// mail subject.
        /// </summary>
        private readonly Assembly _callingAssembly;
        private readonly string _filename;
        private readonly string _sender;
        /// <summary>
        /// Set only by the button handler just before its own Shutdown call, so that the Closed
        /// handler skips its Shutdown.
        /// </summary>
        private bool close;

        public ExeptionHandlerWindow(Exception e, string sender = "wpferror@reports.example", List<string> additionalEmailReceiver = null)
        {
            _sender = sender;
            _additionalEmailReceiver = additionalEmailReceiver;
            InitializeComponent();
            Exception = e;
            Closed += ExeptionHandlerWindow_Closed;
            // GetCallingAssembly yields the assembly whose code called this constructor, so the
            // report describes the application rather than this library.
            _callingAssembly = Assembly.GetCallingAssembly();
            // The report must be generated after Exception and _callingAssembly are set, because
            // GenerateReport reads both.
            HtmlErrorReport = GenerateReport();

            var currentDirectory = Directory.GetCurrentDirectory();
            _filename = currentDirectory + "\\report.htm";
            // A report left from an earlier run is deleted first, so the browser always shows the
            // current one.
            if (File.Exists(_filename)) File.Delete(_filename);
            File.WriteAllText(_filename, HtmlErrorReport);
            // The URI is built from the directory and file name separately rather than from
            // _filename, joined with a forward slash.
            WebBrowserViewer.Source = new Uri(string.Format("file:///{0}/{1}", currentDirectory, "report.htm"));
        }

        public string HtmlErrorReport { get; set; }
        public Exception Exception { get; set; }

        /// <summary>
        /// Generiert den Html Fehlerbericht
        /// </summary>
        /// <returns>Html Fehlerbericht</returns>
        public string GenerateReport()
        {
            var html = new HtmlExeptionPage
            {
                AppName = _callingAssembly.GetName().Name,
                AppPath = _callingAssembly.Location,
                AppVersion = _callingAssembly.GetName().Version.ToString(),
                CLRVersion = _callingAssembly.ImageRuntimeVersion,
                Date = DateTime.Now.ToString(CultureInfo.CurrentCulture),
                ErrorMsg = Exception.Message,
                Is64Bit = Environment.Is64BitOperatingSystem ? "Ja" : "Nein",
                Is64BitProcess = Environment.Is64BitProcess ? "Ja" : "Nein",
                ListStackTrace = new HtmlListData()
            };
            // With no outer stack trace, the list holds a single placeholder line and inner
            // exceptions are not listed at all.
            if (string.IsNullOrEmpty(Exception.StackTrace))
            {
                html.ListStackTrace.Data = new List<String>() { "Kein Stacktrace in Exeption!" };
            }
            else
            {
                // Removing "\n" and splitting on '\r' turns each CRLF into a list entry: "at A\r\n
                // at B" becomes "at A" and "    at B".
                html.ListStackTrace.Data = Exception.StackTrace.Replace("\n", " ").Split('\r').ToList();

                Exception inner = this.Exception.InnerException;
                // Walks the whole inner chain, adding for each level a header, its message if
                // present, and its stack lines or the placeholder.
                while (inner != null)
                {
                    html.ListStackTrace.Data.Add("Inner Exception");
                    if (!string.IsNullOrEmpty(inner.Message))
                        html.ListStackTrace.Data.Add("Message: " + inner.Message);
                    if (!string.IsNullOrEmpty(inner.StackTrace))
                    {
                        html.ListStackTrace.Data.AddRange(inner.StackTrace.Replace("\n", " ").Split('\r'));
                    }
                    else
                        html.ListStackTrace.Data.Add("Kein Stacktrace in Exeption!");
                    inner = inner.InnerException;
                }
            }
            html.MachineName = Environment.MachineName;
            html.Os = Environment.OSVersion.ToString();
            html.Title = "Fehlerbericht von " + html.AppName;
            html.UserDomainName = Environment.UserDomainName;
            html.UserName = Environment.UserName;
            html.Admin = IsRunningWithAdminRights() ? "Ja" : "Nein";

            return html.GetHtml();
        }

        /// <summary>
        /// True when the current Windows identity belongs to the built-in Administrators role.
        /// </summary>
        private bool IsRunningWithAdminRights()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private void ExeptionHandlerWindow_Closed(object sender, EventArgs e)
        {
            // Any close that does not come through the button ends the whole application.
            if (!close)
            {
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// The wait cursor covers the send, and the application shuts down afterwards whether or
        /// not the mail was sent.
        /// </summary>
        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            bool result = await SendEMail();
            Mouse.OverrideCursor = null;
            if (result)
            {
                MessageBox.Show("Fehlerbericht wurde erfolgreich gesendet.", "Senden erfolgreich!",
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                MessageBox.Show(
                    "Leider konnte der Fehlerbericht nicht gesendet werden.\r\nDer Bericht wurde unter " + _filename +
                    " gesichert.\r\nBitte übermitteln sie diesen an support@reports.example.", "Senden nicht erfolgreich!",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            close = true;
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The support address always comes first; the subject is "Fehler von " followed by the
        /// calling assembly's name.
        /// </summary>
        private async Task<bool> SendEMail()
        {
            var norrelix = new NorrelixEMail();
            var receiver = new List<string>() { "support@reports.example" };
            if (_additionalEmailReceiver != null)
                receiver.AddRange(_additionalEmailReceiver);
            return await norrelix.SendHtmlEMail(_sender, receiver, "Fehler von " + _callingAssembly.GetName().Name,
                HtmlErrorReport);
        }
    }
}
