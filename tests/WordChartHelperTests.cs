/*
 * Tests ChartCreate end to end on temporary copies of report.xml, reading each saved copy back
 * through the same XML serializer. Most tests build an expected document by editing a fresh load
 * of the template and compare the whole serialized XML. Filled supplies a four-column chart entry
 * that the chart tests vary.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Office.Interop.Word;
using Xunit;

public class WordChartHelperTests
{
    static readonly XmlSerializer serializer = new XmlSerializer(typeof(_Document));
    static readonly string template = "report.xml";
    /// <summary>
    /// Run sets this before ChartCreate runs, so after a run that throws, it still names that run's
    /// copy.
    /// </summary>
    static string word;

    // Runs ChartCreate on a copy of example/report.xml; a null json leaves the description file missing.
    static _Document Run(string json)
    {
        // Each run gets its own directory, since an opened document stays locked until it is
        // closed.
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string description = Path.Combine(dir, "description.json");
        word = Path.Combine(dir, "report.xml");
        if (json != null)
        {
            File.WriteAllText(description, json);
        }
        File.Copy(template, word);
        Assert.True(new WordChartHelper.WordChartHelper().ChartCreate(description, word));
        return Load(word);
    }

    static _Document Load(string path)
    {
        using (FileStream file = File.OpenRead(path))
        {
            return (_Document)serializer.Deserialize(file);
        }
    }

    // Compares a saved document with what is expected of it, the contents refreshed.
    static void AssertSaved(_Document expected, _Document saved)
    {
        // Every save shown here refreshes the first table of contents, so the expected document
        // gets the same flag before the serialized XML is compared.
        expected.TablesOfContents[1].Updated = true;
        StringWriter expectedXml = new StringWriter(), savedXml = new StringWriter();
        serializer.Serialize(expectedXml, expected);
        serializer.Serialize(savedXml, saved);
        Assert.Equal(expectedXml.ToString(), savedXml.ToString());
    }

    // A "chartall" entry whose datasource is a header row and three rows of four columns.
    static string Filled(string fromtext, string dataLabelCol, string tableCol, string color, string more)
    {
        return "{'fromtext':'" + fromtext + "','dataFlag':'true','datasource':[['月','A','B','注'],['1',10,20,'x'],['2',11,21,'y'],['3',12,22,'z']]," +
            "'rowStar':'2','colStar':'2','colEnd':'4','tableResize':'true','dataLabelCol':'" + dataLabelCol + "','tableCol':'" + tableCol +
            "','color':'" + color + "','colorCol':'2','colTitle':'月份','parameter':'数量','chartfile':'bar.crtx'" + more + "}";
    }

    static string[] Labels(Series series)
    {
        // null marks a point with no label, which keeps it apart from a label whose text is empty.
        return series.PointList.Select(p => p.HasDataLabel ? p.DataLabel.Text : null).ToArray();
    }

    [Fact]
    public void EmptyOrMissingDescriptionStillRefreshesContentsAndSaves()
    {
        AssertSaved(Load(template), Run(""));
        AssertSaved(Load(template), Run(null));
    }

    [Fact]
    public void TextsReachTheirBookmarks()
    {
        // Text and style are expected trimmed, a blank style leaves the style unset, and the
        // unknown bookmark changes nothing.
        _Document saved = Run("{'discription':[{'bookMark':'title','text':' 报告 ','style':'标题 1'},{'bookMark':'summary','text':'摘要二','style':' '}," +
            "{'bookMark':'nowhere','text':'丢','style':'标题 2'}],'chartall':[]}");
        _Document expected = Load(template);
        expected.Bookmarks[0].Range.Text = "报告";
        expected.Bookmarks[0].Range.Style = "标题 1";
        expected.Bookmarks[1].Range.Text = "摘要二";
        AssertSaved(expected, saved);

        // A bookmark without text fails, and the document is closed unsaved.
        Assert.ThrowsAny<System.Exception>(() => Run("{'discription':[{'bookMark':'title'}]}"));
        // The copy still matches the template byte for byte, so the failed run saved nothing.
        Assert.Equal(File.ReadAllText(template), File.ReadAllText(word));
    }

    [Fact]
    public void ChartIsFilled()
    {
        InlineShape shape = Run("{'discription':[],'chartall':[" + Filled("[图1]", "1", "3", "#4472C4", ",'chartHeight':'300'") + "]}").InlineShapes[1];
        Chart chart = shape.Chart;
        Microsoft.Office.Interop.Excel.Worksheet sheet = chart.ChartData.Workbook.Worksheets[1];
        // Cells appear in write order, row by row: the header row and three data rows, four
        // columns each, starting at B2.
        Assert.Equal("B2=月 C2=A D2=B E2=注 B3=1 C3=10 D3=20 E3=x B4=2 C4=11 D4=21 E4=y B5=3 C5=12 D5=22 E5=z",
            string.Join(" ", sheet.Cells.Select(c => c.Address + "=" + c.Value2)));
        Assert.Equal("B2:D5", sheet.ListObjects[1].Range.Address);
        Assert.Equal("月度销量", chart.ChartTitle.Text);
        Assert.Equal(300, shape.Height);
        Assert.Equal(new[] { "x", "y", "z" }, Labels(chart.SeriesList[1]));
        Assert.Equal(new string[] { null, null, null }, Labels(chart.SeriesList[2]));
        // colorCol '2' colours only series 2, where "#4472C4" becomes BGR 0xC47244; series 1 stays
        // 0.
        Assert.Equal(new[] { 0, 0xC47244 }, new[] { chart.SeriesList[1].Interior.Color, chart.SeriesList[2].Interior.Color });
        Assert.Equal("月份", chart.CategoryAxis.AxisTitle.Text);
        Assert.Equal("数量", chart.ValueAxis.AxisTitle.Text);
        Assert.True(chart.CategoryAxis.HasTitle && chart.ValueAxis.HasTitle);
        Assert.Equal("bar.crtx", chart.Template);
    }

    [Fact]
    public void ChartBranches()
    {
        // [图1]: tableCol shorter than dataLabelCol, no chartHeight, no color. [图2]: no labels.
        _Document saved = Run("{'discription':[],'chartall':[" + Filled("[图1]", "1,2", "3", "", "") + "," + Filled("[图2]", "", "", "", "") + "]}");
        Chart chart = saved.InlineShapes[1].Chart;
        // No chartHeight was given, so the template's height of 200 stays.
        Assert.Equal(200, saved.InlineShapes[1].Height);
        Assert.Equal(new[] { "x", "y", "z" }, Labels(chart.SeriesList[1]));
        // The second listed series gets labels, but their text is empty.
        Assert.Equal(new[] { "", "", "" }, Labels(chart.SeriesList[2]));
        Assert.Equal(0, chart.SeriesList[2].Interior.Color);
        // 16 = 4 rows × 4 columns: data is still written when no labels are asked for.
        Assert.Equal(16, saved.InlineShapes[2].Chart.ChartData.Workbook.Worksheets[1].Cells.Count);
        Assert.False(saved.InlineShapes[2].Chart.HasTitle);

        // A marker that no chart carries changes nothing, and the document is still saved.
        AssertSaved(Load(template), Run("{'discription':[],'chartall':[" + Filled("[图9]", "1", "3", "#4472C4", "") + "]}"));
    }

    [Fact]
    public void ChartWithoutDataIsDeleted()
    {
        _Document saved = Run("{'discription':[],'chartall':[{'fromtext':'[图2]','dataFlag':'false'}]}");
        _Document expected = Load(template);
        // Index 2 is the second shape, since Items counts from 1; this is the [图2] chart whose
        // dataFlag is false.
        expected.InlineShapes.Remove(expected.InlineShapes[2]);
        AssertSaved(expected, saved);
    }
}
