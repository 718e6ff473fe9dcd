using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using HeatPump;
using TalbeNia.View;
using Xunit;

namespace TalbeNia.Tests
{
    public class UploadTests
    {
        /// <summary>
        /// These are the SpreadsheetML, package-relationship and office-relationship namespaces
        /// that the generated parts use.
        /// </summary>
        private const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private const string Relations = "http://schemas.openxmlformats.org/package/2006/relationships";
        private const string OfficeRelation = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        /// <summary>
        /// Writes a one-sheet .xlsx: a header row, then for each row the FSV id in column 4 and the
        /// value in column 5 (no cell where the value is null).
        /// </summary>
        private static string Spreadsheet(params object[][] rows)
        {
            // This is the header row; data rows start at row 2, so input row i becomes sheet row i
            // + 2.
            StringBuilder sheet = new StringBuilder("<worksheet xmlns='" + Main + "'><sheetData><row r='1'><c r='E1' t='inlineStr'><is><t>ID</t></is></c><c r='F1' t='inlineStr'><is><t>Value</t></is></c></row>");
            for (int i = 0; i < rows.Length; i++)
            {
                // Values are written as plain numeric v cells with no type attribute.
                sheet.Append("<row r='" + (i + 2) + "'><c r='E" + (i + 2) + "'><v>" + rows[i][0] + "</v></c>");
                if (rows[i][1] != null)
                    sheet.Append("<c r='F" + (i + 2) + "'><v>" + rows[i][1] + "</v></c>");
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");

            // The .xlsx suffix is added to a fresh temp name, and ZipFile.Open in Create mode
            // makes the new archive there.
            string path = Path.GetTempFileName() + ".xlsx";
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Add(zip, "[Content_Types].xml", "<Types xmlns='http://schemas.openxmlformats.org/package/2006/content-types'><Default Extension='rels' ContentType='application/vnd.openxmlformats-package.relationships+xml'/><Default Extension='xml' ContentType='application/xml'/><Override PartName='/xl/workbook.xml' ContentType='application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml'/><Override PartName='/xl/worksheets/sheet1.xml' ContentType='application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml'/></Types>");
                // Relationships chain the package root to the workbook and the workbook to the
                // sheet; each uses rId1 inside its own file.
                Add(zip, "_rels/.rels", "<Relationships xmlns='" + Relations + "'><Relationship Id='rId1' Type='" + OfficeRelation + "/officeDocument' Target='xl/workbook.xml'/></Relationships>");
                Add(zip, "xl/workbook.xml", "<workbook xmlns='" + Main + "' xmlns:r='" + OfficeRelation + "'><sheets><sheet name='FSV' sheetId='1' r:id='rId1'/></sheets></workbook>");
                Add(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns='" + Relations + "'><Relationship Id='rId1' Type='" + OfficeRelation + "/worksheet' Target='worksheets/sheet1.xml'/></Relationships>");
                Add(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
            }
            return path;
        }

        private static void Add(ZipArchive zip, string name, string text)
        {
            // Disposing the writer closes the entry stream before the next entry is created, which
            // ZipArchive requires in Create mode.
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
            {
                writer.Write(text);
            }
        }

        /// <summary>
        /// Rows in the order of the frame's rows: FSV 1051, FSV 2031, the water law offset, FSV
        /// 2093 and FSV 3043.
        /// </summary>
        private static bool Upload(int selectedIndex, object value2031)
        {
            // The row with ID 0 holds the water law offset of 3.5.
            string file = Spreadsheet(new object[] { 1051, 600 }, new object[] { 2031, value2031 }, new object[] { 0, 3.5 }, new object[] { 2093, 0 }, new object[] { 3043, 12 });
            EHSUploadDialog dialog = new EHSUploadDialog(EHSEvents.ImportLt);
            dialog.Show();
            ComboBox units = ProgramTests.Find<ComboBox>(dialog, "cmbbx_EHSDeviceUnits");
            // Index 0 is the all-devices entry, and index 1 is the first unit.
            Assert.Equal("ALL EHS Device", units.Items[0].ToString());
            units.SelectedIndex = selectedIndex;
            // FileName is a non-public instance field; GetField returns null if it is renamed, and
            // SetValue would then throw.
            typeof(EHSUploadDialog).GetField("FileName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, file);
            Button upload = ProgramTests.Find<Button>(dialog, "btn_Upload");
            // Enabled is forced on, because PerformClick raises Click only on an enabled button.
            upload.Enabled = true;
            upload.PerformClick();
            return dialog.IsSuccess;
        }

        private static void AssertUploaded(HeatPumpStandIn.Unit unit, short expected2031)
        {
            // The offset row has no FSV entry of its own; its 3.5 arrives as 35 in message 0x4215.
            Assert.Equal(new short[] { 600, expected2031, 0, 12 }, new[] { 1051, 2031, 2093, 3043 }.Select(id => unit.Fsv[id].Value));
            Assert.Equal(35, unit.Messages[0x4215]);
        }

        [Fact]
        public void UploadWritesTheSpreadsheetToTheUnit()
        {
            HeatPumpStandIn standIn = ProgramTests.StartProgram(121, 1);
            Assert.True(Upload(1, 225));
            AssertUploaded(standIn.Units[2], 225);
            standIn.Stop();
        }

        [Fact]
        public void EmptyValueCellIsSkippedAndTheRestLinesUp()
        {
            HeatPumpStandIn standIn = ProgramTests.StartProgram(125, 1);
            // With model 125 and an empty 2031 cell, 2031 is expected to read 250 afterwards,
            // while the other IDs still get their own values rather than shifting up.
            Assert.True(Upload(1, null));
            AssertUploaded(standIn.Units[2], 250);
            standIn.Stop();
        }

        [Fact]
        public void AllDevicesWritesEveryUnit()
        {
            HeatPumpStandIn standIn = ProgramTests.StartProgram(121, 2);
            // With two hydro units configured, index 0 is expected to write every value to both
            // Units[2] and Units[3].
            Assert.True(Upload(0, 225));
            AssertUploaded(standIn.Units[2], 225);
            AssertUploaded(standIn.Units[3], 225);
            standIn.Stop();
        }
    }
}
