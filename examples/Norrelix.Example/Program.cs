/*
 * Renders the command-line items as a bulleted list and as a numbered table on one page, prints
 * the HTML, mails it to the comma-separated receivers and prints whether sending succeeded.
 */
using System;
using System.Linq;
using Norrelix.Email;
using Norrelix.Html2Cs;

// Usage: Norrelix.Example SENDER RECEIVER[,RECEIVER...] TITLE ITEM...
var items = args.Skip(3).ToList();
// For the items a and b, the table rows are {Nr, Eintrag}, {1, a}, {2, b}, and HasHeader makes row
// zero the header.
var page = new ItemsPage
{
    Title = args[2],
    Items = new HtmlListData { Data = items },
    Table = new HtmlTableData
    {
        HasHeader = true,
        Data = items.Select((item, i) => new[] { (i + 1).ToString(), item }).Prepend(new[] { "Nr", "Eintrag" }).ToArray()
    }
};
string html = page.GetHtml();
Console.WriteLine(html);
// args[2] serves as both the page title and the mail subject.
bool sent = await new NorrelixEMail().SendHtmlEMail(args[0], args[1].Split(',').ToList(), args[2], html);
Console.WriteLine("sent: " + sent);

class ItemsPage : Html2CsCore
{
    public ItemsPage() : base("<h1>%%Title%%</h1>\n%%Items%%\n%%Table%%")
    {
    }

    public string Title { get; set; }
    public HtmlListData Items { get; set; }
    public HtmlTableData Table { get; set; }
}
