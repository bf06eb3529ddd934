/*
 * Checks that HtmlControl renders nested tags indented by one tab per level, with CRLF line ends,
 * and closes a tag with no content as a self-closing tag.
 */
using System.Collections.Generic;
using ProgBuilder;
using Xunit;

public class GeneratorTests
{
    [Fact]
    public void H2_ProgBuilder_writes_nested_tags_with_indent_and_empty_tags_closed()
    {
        var table = new HtmlControl("table", new Dictionary<string, string> { { "id", "t1" } });
        var cell = new HtmlControl("td");
        cell.Segments.Add(new Literal("x"));
        table.Segments.Add(cell);
        table.Indent = "";
        Assert.Equal("<table id=\"t1\">\r\n\t<td>\r\n\t\tx\r\n\t</td>\r\n</table>\r\n", table.ToString());
        Assert.Equal("<input />\r\n", new HtmlControl("input").ToString());
    }
}
