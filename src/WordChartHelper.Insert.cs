/*
 * Writes report content into the open Word document: text into named bookmarks, and data, labels,
 * colours, axis titles and a template into an existing chart. InsertValue and InsertChart each
 * return without changing anything when their bookmark or chart is absent. InsertChart fills the
 * first worksheet of the chart's data workbook between ChartData.Activate and workbook.Close.
 * Numeric settings arrive as text and are parsed here, so they must be whole numbers.
 */
using System.Data;
using Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;

namespace WordChartHelper
{
    public partial class WordChartHelper
    {
        #region 插入
        /// <summary>
        /// 在书签处写入文字，样式不为空时设置样式
        /// </summary>
        private void InsertValue(string bookMark, string text, string style, string extra)
        {
            // A bookmark the document lacks is skipped, as DeleteChart skips a missing chart.
            if (!wordDoc.Bookmarks.Exists(bookMark))
            {
                return;
            }
            object name = bookMark;
            Range range = wordDoc.Bookmarks.get_Item(ref name).Range;
            range.Text = text;
            // An empty style leaves the bookmark's style as it was and replaces only the text.
            if (style != "")
            {
                object styleName = style;
                range.set_Style(ref styleName);
            }
        }

        /// <summary>
        /// 填充标题含有 fromtext 的图表
        /// </summary>
        private void InsertChart(string fromtext, float chartheight, int count, DataTable dt, string rowStart, string colStart,
            string tableResize, string colTitle, string[] dataLabelCol, DataTable dtnew, string parameter,
            string color, string colorCol, string chartfile, string colEnd)
        {
            // Used as a 1-based index into InlineShapes, with 0 meaning that no chart matched
            // fromtext.
            int wc = FindChart(fromtext);
            if (wc == 0)
            {
                return;
            }
            InlineShape shape = wordApp.ActiveDocument.InlineShapes[wc];
            Chart chart = shape.Chart;
            if (chartheight > 0)
            {
                shape.Height = chartheight;
            }
            //数据表
            chart.ChartData.Activate();
            Excel.Workbook workbook = (Excel.Workbook)chart.ChartData.Workbook;
            Excel.Worksheet sheet = (Excel.Worksheet)workbook.Worksheets[1];
            int row = int.Parse(rowStart);
            int col = int.Parse(colStart);
            for (int r = 0; r < dt.Rows.Count; r++)
            {
                for (int i = 0; i < count; i++)
                {
                    // dt is written with its header row, count columns wide, each value as its
                    // ToString text. With rowStart 2, colStart 2, count 4 and four rows, 64 + 2 =
                    // 66 gives column B, so cells B2 to E5 are filled.
                    sheet.Range[NumToChar(64 + col + i) + (row + r)].Value2 = dt.Rows[r][i].ToString();
                }
            }
            // Only the exact text "true" resizes. The first table then spans from the start cell
            // to column colEnd on the last written row, so colEnd 4 gives B2:D5 for the rows
            // above.
            if (tableResize == "true")
            {
                sheet.ListObjects[1].Resize(sheet.Range[NumToChar(64 + col) + row, NumToChar(64 + int.Parse(colEnd)) + (row + dt.Rows.Count - 1)]);
            }
            //数据标签
            for (int c = 0; c < dataLabelCol.Length; c++)
            {
                // Each dataLabelCol entry is a 1-based series number, and the dtnew row at the
                // same position gives one label per point. dtnew therefore needs a row for every
                // entry, and its column count sets how many points are labelled.
                Series series = (Series)chart.SeriesCollection(int.Parse(dataLabelCol[c]));
                for (int p = 1; p <= dtnew.Columns.Count; p++)
                {
                    Point point = (Point)series.Points(p);
                    point.HasDataLabel = true;
                    point.DataLabel.Text = dtnew.Rows[c][p - 1].ToString();
                }
            }
            //颜色
            if (color != "")
            {
                // Colours pair with colorCol entries by position, so colorCol needs at least as
                // many entries. ToOle reorders RGB to BGR, so "#4472C4" becomes 0xC47244.
                string[] colors = color.Split(',');
                string[] colorCols = colorCol.Split(',');
                for (int k = 0; k < colors.Length; k++)
                {
                    Series series = (Series)chart.SeriesCollection(int.Parse(colorCols[k]));
                    series.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(colors[k].Trim()));
                }
            }
            //坐标轴标题
            if (colTitle != "")
            {
                Axis axis = (Axis)chart.Axes(XlAxisType.xlCategory);
                axis.HasTitle = true;
                axis.AxisTitle.Text = colTitle;
            }
            if (parameter != "")
            {
                Axis axis = (Axis)chart.Axes(XlAxisType.xlValue);
                axis.HasTitle = true;
                axis.AxisTitle.Text = parameter;
            }
            if (chartfile != "")
            {
                chart.ApplyChartTemplate(chartfile);
            }
            workbook.Close();
        }
        #endregion
    }
}
