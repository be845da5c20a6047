/*
 * Holds the fields of an HTML error report and renders them through the base class's GetHtml,
 * which puts each property's value in the %%Name%% placeholder of the same name in Template. As
 * the tests show, string values are HTML-encoded, ListStackTrace becomes a bulleted list, and a
 * property left null keeps its placeholder in the output.
 */
namespace Norrelix.Html2Cs
{
    /// <summary>
    /// Html Fehlerbericht, filled by ExeptionHandlerWindow.GenerateReport.
    /// </summary>
    public class HtmlExeptionPage : Html2CsCore
    {
        // A constant, not a property: GetHtml substitutes every property, non-public ones too.
        private const string Template = @"<!DOCTYPE html>
<html>
<head><meta charset=""utf-8""><title>%%Title%%</title></head>
<body>
<h1>%%Title%%</h1>
<table>
<tr><th>Anwendung</th><td>%%AppName%%</td></tr>
<tr><th>Pfad</th><td>%%AppPath%%</td></tr>
<tr><th>Version</th><td>%%AppVersion%%</td></tr>
<tr><th>CLR-Version</th><td>%%CLRVersion%%</td></tr>
<tr><th>Datum</th><td>%%Date%%</td></tr>
<tr><th>Fehlermeldung</th><td>%%ErrorMsg%%</td></tr>
<tr><th>Rechner</th><td>%%MachineName%%</td></tr>
<tr><th>Betriebssystem</th><td>%%Os%%</td></tr>
<tr><th>64-Bit-System</th><td>%%Is64Bit%%</td></tr>
<tr><th>64-Bit-Prozess</th><td>%%Is64BitProcess%%</td></tr>
<tr><th>Domäne</th><td>%%UserDomainName%%</td></tr>
<tr><th>Benutzer</th><td>%%UserName%%</td></tr>
<tr><th>Administrator</th><td>%%Admin%%</td></tr>
</table>
<h2>Stacktrace</h2>
%%ListStackTrace%%
</body>
</html>";

        /// <summary>
        /// The base refuses an empty template with ArgumentNullException, so Template must not be
        /// empty.
        /// </summary>
        public HtmlExeptionPage() : base(Template)
        {
        }

        /// <summary>
        /// Values are plain text: GetHtml encodes &lt;, &gt; and &amp;, so a value such as
        /// "List&lt;T&gt;" shows literally and adds no markup.
        /// </summary>
        public string AppName { get; set; }
        public string AppPath { get; set; }
        public string AppVersion { get; set; }
        public string CLRVersion { get; set; }
        public string Date { get; set; }
        public string ErrorMsg { get; set; }
        public string Is64Bit { get; set; }
        public string Is64BitProcess { get; set; }
        /// <summary>
        /// Renders as a ul with one li per Data entry, each entry encoded; if left null,
        /// %%ListStackTrace%% stays in the page.
        /// </summary>
        public HtmlListData ListStackTrace { get; set; }
        public string MachineName { get; set; }
        public string Os { get; set; }
        /// <summary>
        /// Fills two placeholders, the title element and the h1, so both show the same text.
        /// </summary>
        public string Title { get; set; }
        public string UserDomainName { get; set; }
        public string UserName { get; set; }
        public string Admin { get; set; }
    }
}
