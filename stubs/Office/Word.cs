// Stand-in for Word's interop assembly, which needs COM and Word: only what src/ calls.
// A document is an XML file of this stand-in's own layout.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Office.Interop.Excel;

namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel { wdAlertsNone }
    public enum WdSaveFormat { wdFormatXMLDocument }
    public enum WdSaveOptions { wdSaveChanges, wdDoNotSaveChanges }
    public enum WdOriginalFormat { wdWordDocument }
    public enum WdInlineShapeType { wdInlineShapeChart }
    public enum XlAxisType { xlCategory, xlValue }

    // Counted from 1, as Office collections are.
    public class Items<T> : IEnumerable<T>
    {
        List<T> list = new List<T>();
        public int Count { get { return list.Count; } }
        public T this[int index] { get { return list[index - 1]; } }
        public void Add(T item) { list.Add(item); }
        public void Remove(T item) { list.Remove(item); }
        public IEnumerator<T> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class _Application
    {
        public WdAlertLevel DisplayAlerts;
        public bool Visible;
        public Documents Documents = new Documents();
        public _Document ActiveDocument { get { return Documents.Active; } }

        // No Word process runs.
        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument) { }
    }

    public class Application : _Application { }

    public class Documents
    {
        internal _Document Active;

        /// <summary>
        /// Every argument but fileName is ignored here, unlike Word, which honours options such as
        /// ReadOnly.
        /// </summary>
        public _Document Open(ref object fileName, ref object unused2, ref object unused3, ref object unused4,
            ref object unused5, ref object unused6, ref object unused7, ref object unused8, ref object unused9,
            ref object unused10, ref object unused11, ref object unused12, ref object unused13,
            ref object unused14, ref object unused15, ref object unused16)
        {
            FileStream file = new FileStream((string)fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            _Document document = Active = (_Document)_Document.Serializer.Deserialize(file);
            document.Opened = file;
            foreach (InlineShape shape in document.InlineShapes)
            {
                shape.Chart.Deleting = () => document.InlineShapes.Remove(shape);
            }
            return document;
        }
    }

    [XmlRoot("Document")]
    public class _Document
    {
        internal static XmlSerializer Serializer = new XmlSerializer(typeof(_Document));
        internal FileStream Opened; // held, and so locked, until Close
        public Bookmarks Bookmarks = new Bookmarks();
        public Items<InlineShape> InlineShapes = new Items<InlineShape>();
        public Items<TableOfContents> TablesOfContents = new Items<TableOfContents>();

        /// <summary>
        /// fileName and fileFormat are ignored and the XML is rewritten into the opened file,
        /// unlike Word, which saves under the given name and format.
        /// </summary>
        public void SaveAs(ref object fileName, ref object fileFormat, ref object unused3, ref object unused4,
            ref object unused5, ref object unused6, ref object unused7, ref object unused8, ref object unused9,
            ref object unused10, ref object unused11, ref object unused12, ref object unused13,
            ref object unused14, ref object unused15, ref object unused16)
        {
            // src/ saves where it opened.
            Opened.SetLength(0);
            Serializer.Serialize(Opened, this);
        }

        /// <summary>
        /// saveChanges is ignored and nothing is written, whereas Word saves first when asked to.
        /// </summary>
        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument) { Opened.Close(); }
    }

    public class Bookmarks : List<Bookmark>
    {
        public bool Exists(string name) { return Find(b => b.Name == name) != null; }
        /// <summary>
        /// A missing name gives null in this stub, unlike Word, which raises an error.
        /// </summary>
        public Bookmark get_Item(ref object index) { string name = (string)index; return Find(b => b.Name == name); }
    }

    public class Bookmark
    {
        public string Name;
        public Range Range = new Range();
    }

    public class Range
    {
        public string Text;
        public string Style;
        public void set_Style(ref object style) { Style = (string)style; }
    }

    public class TableOfContents
    {
        public bool Updated;
        public void UpdatePageNumbers() { Updated = true; }
    }

    public class InlineShape
    {
        public WdInlineShapeType Type;
        public float Height;
        public Chart Chart;
    }

    public class Chart
    {
        internal System.Action Deleting;
        public bool HasTitle;
        public ChartTitle ChartTitle = new ChartTitle();
        public ChartData ChartData = new ChartData();
        public Items<Series> SeriesList = new Items<Series>();
        public Axis CategoryAxis = new Axis();
        public Axis ValueAxis = new Axis();
        public string Template;

        public object SeriesCollection(object index) { return SeriesList[(int)index]; }
        public object Axes(object type) { return (XlAxisType)type == XlAxisType.xlCategory ? CategoryAxis : ValueAxis; }
        public void ApplyChartTemplate(string fileName) { Template = fileName; }
        public void Delete() { Deleting(); }
    }

    public class ChartTitle
    {
        public string Text;
    }

    public class ChartData
    {
        public Workbook Workbook;

        /// <summary>
        /// Does nothing here; in Word it opens the chart data in Excel before Workbook can be used.
        /// </summary>
        public void Activate() { }
    }

    public class Series
    {
        public Items<Point> PointList = new Items<Point>();
        public Interior Interior = new Interior();
        public object Points(object index) { return PointList[(int)index]; }
    }

    public class Point
    {
        public bool HasDataLabel;
        public DataLabel DataLabel = new DataLabel();
    }

    public class DataLabel
    {
        public string Text;
    }

    public class Interior
    {
        public int Color;
    }

    public class Axis
    {
        public bool HasTitle;
        public AxisTitle AxisTitle = new AxisTitle();
    }

    public class AxisTitle
    {
        public string Text;
    }
}
