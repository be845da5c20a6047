/*
 * Fills an HTML template by reflecting over the runtime properties of a derived class and
 * replacing each "%%PropertyName%%" placeholder with that property's value. Properties of type
 * HtmlListData become a ul list and HtmlTableData properties become a table. Any other non-null
 * property is inserted as HTML-encoded text from its ToString. Null properties are skipped, so
 * their placeholders stay in the output.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;

namespace Norrelix.Html2Cs
{
    public class HtmlListData
    {
        public List<string> Data { get; set; }
        /// <summary>
        /// Inserted verbatim into the opening ul tag, so it must already be valid attribute markup;
        /// only item text gets encoded.
        /// </summary>
        public string ListStyle { get; set; } = "style = \"color: #333333; font-family: Arial, 'Helvetica Neue', Helvetica, sans-serif; font-size: 13px;\"";

    }
    public enum HtmlTableRows
    {
        Header, Data
    }
    public class HtmlTableData
    {
        public bool HasHeader { get; set; }
        /// <summary>
        /// A jagged array, so rows may differ in length; when HasHeader is true, row 0 is rendered
        /// as the header row.
        /// </summary>
        public string[][] Data { get; set; }
        public string TableStyle { get; set; } = "align=\"center\" style=\"font-size: 12px;color:#333333;font-family:Arial,'Helvetica Neue',Helvetica,sans-serif;width: 100%;border-width: 1px; border-color: #aaa;border-collapse: collapse;\"";
        public string TableHeaderStyle { get; set; } = "align=\"center\"";
        public string TableRowStyle { get; set; } = "align=\"center\"";
    }
    public abstract class Html2CsCore
    {
        /// <summary>
        /// This is a field, not a property, so the property scan in GetHtml never substitutes it.
        /// </summary>
        public Dictionary<string,string> HtmlAttributes;
        private readonly string _htmlTemplate;

        /// <summary>
        /// Rejects both null and empty templates with ArgumentNullException.
        /// </summary>
        protected Html2CsCore(string htmlTemplate)
        {
            if (string.IsNullOrEmpty(htmlTemplate))
                throw new ArgumentNullException(nameof(htmlTemplate));

            _htmlTemplate = htmlTemplate;

        }
        public string GetHtml()
        {
            string html = _htmlTemplate;

            Type type = this.GetType();
            Type listType = typeof(HtmlListData);
            Type tableType = typeof(HtmlTableData);

            // Each property is checked in turn, and every match of its placeholder is replaced,
            // since string.Replace swaps all occurrences.
            foreach (PropertyInfo prop in type.GetRuntimeProperties())
            {
                // Is Html List Property
                if (prop.PropertyType == listType && prop.GetValue(this) != null)
                {
                    var list = prop.GetValue(this) as HtmlListData;
                    string propertyName = prop.Name;

                    string listData = GenerateHtmlList(list);
                    html = html.Replace("%%" + propertyName + "%%", listData);
                }


                // Is Html Table Property
                if (prop.PropertyType == tableType && prop.GetValue(this) != null)
                {
                    var table = prop.GetValue(this) as HtmlTableData;
                    string propertyName = prop.Name;

                    string tableData = GenerateHtmlTable(table);
                    html = html.Replace("%%" + propertyName + "%%", tableData);
                }

                // If Html Text
                else if (prop.PropertyType != tableType && prop.GetValue(this) != null)
                {
                    // For example, a Title property holding "A&B" turns "%%Title%%" into
                    // "A&amp;B".
                    string html_str = WebUtility.HtmlEncode(prop.GetValue(this).ToString());
                    string propertyName = prop.Name;
                    html = html.Replace("%%" + propertyName + "%%", html_str);
                }
            }
            return html;
        }

        private string GenerateHtmlTable(HtmlTableData data)
        {

            string html = "<table " + data.TableStyle + ">";
            int i = 0;
            // The header row uses th cells and the header style, and the data loop then starts at
            // row 1 instead of row 0.
            if (data.HasHeader)
            {
                html += GetTableRow(data.Data[0], HtmlTableRows.Header, data.TableHeaderStyle);
                i = 1;
            }
            for (; i < data.Data.Length; i++)
            {
                html += GetTableRow(data.Data[i], HtmlTableRows.Data, data.TableRowStyle);
            }

            html += "</table>";
            return html;
        }

        private string GetTableRow(string[] rowData, HtmlTableRows rowType ,string htmlStyle)
        {
            string dynamicTag = "td";
            if (rowType == HtmlTableRows.Header)
                dynamicTag = "th";
            // The style string is placed raw inside the tr tag, while the cell text below is
            // HTML-encoded.
            string dynamicTrTag = "<tr "+htmlStyle+">";
            foreach (string txt in rowData)
            {

                dynamicTrTag += "<" + dynamicTag + ">" + WebUtility.HtmlEncode(txt) + "</" + dynamicTag + ">";
            }
            // Each row ends with CRLF, so the table source has one row per line.
            dynamicTrTag += "</tr>\r\n";
            return dynamicTrTag;
        }

        private string GenerateHtmlList(HtmlListData data)
        {
            string html = "<ul "+data.ListStyle+">";
            foreach (string txt in data.Data)
            {
                // Each item is wrapped in a paragraph inside its li, and the item text is
                // HTML-encoded.
                html += "<li><p >" + WebUtility.HtmlEncode(txt) + "</p></li>";
            }
            return html + "</ul>";
        }


    }
}
