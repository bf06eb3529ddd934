using System.Collections.Generic;
using Applications.Examine;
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

public class ValueComputeTests
{
    [Fact]
    public void E1_ValueCompute_compiles_the_model_expression_and_applies_it()
    {
        var compute = new ValueCompute();
        var method = compute.GetMethod("value * 2 - 1");
        Assert.Equal(9.0, compute.Compute(method, 5));
        Assert.Null(compute.GetMethod("value *"));
    }
}
