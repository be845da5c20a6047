/*
 * Checks how GetHtml fills %%Name%% placeholders: string values are HTML-encoded, a null value
 * keeps its placeholder, a list becomes a ul of encoded items, and a table puts row zero in th
 * cells only when HasHeader is set. The report page is filled the way the error window fills it
 * and must keep no placeholder. An empty template is refused when the page is constructed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Norrelix.Html2Cs;
using Xunit;

namespace Norrelix.Tests
{
    public class Html2CsTests
    {
        /// <summary>
        /// A minimal page with one property of each kind: plain string, list and table.
        /// </summary>
        private class Page : Html2CsCore
        {
            public Page(string template) : base(template)
            {
            }

            public string Text { get; set; }
            public HtmlListData List { get; set; }
            public HtmlTableData Table { get; set; }
        }

        /// <summary>
        /// The tags passed here have no regex special characters, so each match is one literal
        /// occurrence.
        /// </summary>
        private static int Count(string html, string tag) => Regex.Matches(html, tag).Count;

        [Fact]
        public void ReportPage_FilledAsTheWindowFillsIt_LeavesNoPlaceholder()
        {
            // ErrorMsg and a stack line contain <, > and &, so the test also checks encoding on
            // the real report template.
            var page = new HtmlExeptionPage
            {
                AppName = "App", AppPath = @"C:\App\App.exe", AppVersion = "1.0.0.0", CLRVersion = "v4.0.30319",
                Date = "13.12.2026 10:00:00", ErrorMsg = "Wert <null> & leer", Is64Bit = "Ja", Is64BitProcess = "Nein",
                ListStackTrace = new HtmlListData()
            };
            page.ListStackTrace.Data = new List<string> { "   at App.Main()", "   at App.Run(List<T> items)" };
            page.MachineName = "PC";
            page.Os = "Microsoft Windows NT 10.0";
            // Set after AppName, so the title reads "Fehlerbericht von App".
            page.Title = "Fehlerbericht von " + page.AppName;
            page.UserDomainName = "DOMAIN";
            page.UserName = "user";
            page.Admin = "Nein";

            string html = page.GetHtml();

            Assert.DoesNotContain("%%", html);
            Assert.Contains("<title>Fehlerbericht von App</title>", html);
            Assert.Contains("Wert &lt;null&gt; &amp; leer", html);
            Assert.Contains("App.Run(List&lt;T&gt; items)", html);
            // Two stack-trace entries give exactly two li items.
            Assert.Equal(2, Count(html, "<li>"));
        }

        [Fact]
        public void PlainValue_IsEncoded_AndNullLeavesItsPlaceholder()
        {
            // Text is encoded to "a &lt;b&gt;", while the unset List leaves %%List%% verbatim.
            Assert.Equal("<p>a &lt;b&gt;</p>%%List%%", new Page("<p>%%Text%%</p>%%List%%") { Text = "a <b>" }.GetHtml());
        }

        [Fact]
        public void List_BecomesUlOfEncodedItems()
        {
            // Even with an empty ListStyle, the output keeps a space inside the ul and p tags, as
            // the expected string shows.
            var list = new HtmlListData { Data = new List<string> { "x", "a&b" }, ListStyle = "" };

            Assert.Equal("<ul ><li><p >x</p></li><li><p >a&amp;b</p></li></ul>", new Page("%%List%%") { List = list }.GetHtml());
        }

        [Fact]
        public void Table_TakesRowZeroAsHeaderOnlyWithHasHeader()
        {
            var data = new[] { new[] { "Name", "Wert" }, new[] { "a", "<1>" } };
            string withHeader = new Page("%%Table%%") { Table = new HtmlTableData { HasHeader = true, Data = data } }.GetHtml();
            string withoutHeader = new Page("%%Table%%") { Table = new HtmlTableData { Data = data } }.GetHtml();

            // With HasHeader, row zero gives two th cells and row one gives two td cells. Without
            // it, all four cells are td.
            Assert.Equal(2, Count(withHeader, "<th>"));
            Assert.Equal(2, Count(withHeader, "<td>"));
            Assert.Contains("<th>Name</th><th>Wert</th>", withHeader);
            Assert.Contains("<td>a</td><td>&lt;1&gt;</td>", withHeader);
            Assert.Equal(0, Count(withoutHeader, "<th>"));
            Assert.Equal(4, Count(withoutHeader, "<td>"));
        }

        [Fact]
        public void EmptyTemplate_IsRefused()
        {
            // The empty template fails in the constructor, before GetHtml is called.
            Assert.Throws<ArgumentNullException>(() => new Page(""));
        }
    }
}
