// Stand-in for Excel's interop assembly: a chart's data workbook, kept in its document.
// It holds only what src/ calls.
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Office.Interop.Word;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        public Items<Worksheet> Worksheets = new Items<Worksheet>();

        // The workbook is saved with its document.
        public void Close() { }
    }

    public class Worksheet
    {
        public List<Range> Cells = new List<Range>();
        public Items<ListObject> ListObjects = new Items<ListObject>();

        // Range["B3"] is that cell; Range["B3", "E6"] is the block between two cells.
        public Worksheet Range { get { return this; } }
        public Range this[string cell1, string cell2 = null]
        {
            get
            {
                if (cell2 != null)
                {
                    return new Range { Address = cell1 + ":" + cell2 };
                }
                Range cell = Cells.Find(c => c.Address == cell1);
                if (cell == null)
                {
                    cell = new Range { Address = cell1 };
                    Cells.Add(cell);
                }
                return cell;
            }
        }
    }

    [XmlType("Cell")]
    public class Range
    {
        public string Address;
        public string Value2;
    }

    public class ListObject
    {
        public Range Range;
        public void Resize(Range range) { Range = range; }
    }
}
