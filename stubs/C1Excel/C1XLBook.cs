// Stand-in for the C1Excel spreadsheet component, which is not served: only the members that
// EHSUploadDialog calls. The reading of the .xlsx file is handed to the ExcelDataReader package.
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace C1.C1Excel
{
    public enum FileFormat
    {
        OpenXml
    }

    public class C1XLBook
    {
        public List<XLSheet> Sheets { get; private set; }

        public C1XLBook()
        {
            Sheets = new List<XLSheet>();
        }

        public void Load(string fileName, FileFormat format)
        {
            Sheets.Clear();
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateOpenXmlReader(stream))
            {
                do
                {
                    XLSheet sheet = new XLSheet();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int column = 0; column < row.Length; column++)
                            row[column] = reader.GetValue(column);
                        sheet.Rows.Add(row);
                    }
                    Sheets.Add(sheet);
                } while (reader.NextResult());
            }
        }
    }

    public class XLSheet
    {
        public List<object[]> Rows { get; private set; }

        public XLSheet()
        {
            Rows = new List<object[]>();
        }

        /// <summary>
        /// A cell outside the sheet's rows or columns is empty: its Value is null.
        /// </summary>
        public XLCell GetCell(int row, int column)
        {
            XLCell cell = new XLCell();
            if (row < Rows.Count && column < Rows[row].Length)
                cell.Value = Rows[row][column];
            return cell;
        }
    }

    public class XLCell
    {
        public object Value { get; set; }
    }
}
