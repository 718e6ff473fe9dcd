/*
 * Covers the parts of the shared library that work without a connection. These are FSV record
 * parsing and write building, localized text and its saved language, file checks and naming, small
 * helpers, and the display-rule gadgets. Files go to the temp folder under GUID names. The
 * constant XML rule is parsed into GadgetFrames, whose visibility the tests drive with DataEntity
 * updates. The language test writes to the current user's registry and changes the thread's UI
 * culture, and later code on that thread sees both changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.XPath;
using Microsoft.Win32;
using TalbeNia.Shared;
using TalbeNia.Shared.Gadget;
using TalbeNia.Shared.IO;
using TalbeNia.Shared.NASA;
using Xunit;

namespace TalbeNia.Tests
{
    public class SharedTests
    {
        private static string TempFile(string name, string text)
        {
            // The GUID prefix keeps files from separate runs apart, and appending the name keeps
            // the extension at the end, where the file checks look for it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void FsvInfoParsesRecordsAndBuildsWrites()
        {
            FsvInfo temperature = new FsvInfo(2031);
            // Parsing this record sets used, type, step, minimum and current value in one call.
            temperature.Parse(new byte[] { 0x07, 0xEF, 1, 5, 1, 0xFF, 0xCE, 0x02, 0x58, 0x00, 0xE1, 0, 0 });
            Assert.True(temperature.Used);
            Assert.Equal(FSVDataType.Temperature, temperature.Type);
            Assert.Equal(0.5, temperature.Step);
            Assert.Equal(-5.0, temperature.Min);
            Assert.Equal("22.5", temperature.GetCurrentValueString());

            FsvInfo boolean = new FsvInfo(2093);
            // The record for 2093 is shorter, 11 bytes, and is expected to parse as Boolean.
            boolean.Parse(new byte[] { 0x08, 0x2D, 1, 1, 0, 0, 0, 0, 1, 0, 1 });
            Assert.Equal(FSVDataType.Boolean, boolean.Type);

            temperature.ChangeValue = -5.0;
            byte[] write = temperature.MakeWriteData();
            // Only bytes 0, 1 and 11 to 13 are checked; -5.0 is expected in bytes 12 and 13 as
            // 0xFF 0xCE, which is -50 as a big-endian signed 16-bit value.
            Assert.Equal(new byte[] { 0x07, 0xEF, 0x01, 0xFF, 0xCE }, new[] { write[0], write[1], write[11], write[12], write[13] });

            // The byte-array constructor is expected to parse the record just as Parse does.
            Assert.Equal(-5.0, new FsvInfo(new byte[] { 0x07, 0xEF, 1, 5, 1, 0xFF, 0xCE, 0x02, 0x58, 0x00, 0xE1, 0, 0 }).Min);

            FsvInfo tens = new FsvInfo(3052) { ChangeValue = 300 };
            // For FSV 3052, a change value of 300 is expected to write 30 at index 13.
            Assert.Equal(30, tens.MakeWriteData()[13]);
        }

        [Fact]
        public void LocalTextGivesResourceTextsAndKeepsTheLanguage()
        {
            LocalText text = LocalText.GetInstance();
            // A known key gives its text; an unknown key comes back unchanged.
            Assert.Equal("Address", text.GetAppText("Idiom_Address"));
            Assert.Equal("No_Such_Key", text.GetDomainText("No_Such_Key"));
            Assert.Equal("en", text.SupportCultureSymbols[0]);

            const string key = "Software\\S-NET pro2\\Locale";
            // Passing false avoids an exception when the key is missing, so each run starts with
            // no saved locale.
            Registry.CurrentUser.DeleteSubKeyTree(key, false);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            LocalText.SetLanguageByCurrentOption();
            // With no locale saved, the current UI culture is written to the registry.
            Assert.Equal("de-DE", ConfigurationRegistry.GetLocaleRegistry(key).Name);

            Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
            LocalText.SetLanguageByCurrentOption();
            // Once a locale has been saved it takes priority: fr-FR is replaced by the saved
            // de-DE, both on the thread and in LocalText's static field.
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
            Assert.Equal("de-DE", LocalText._currentCultureInfo.Name);
        }

        [Fact]
        public void FileControlChecksRecordAndDisplayFiles()
        {
            const string record = "ProtocolVersion=2\nModelName= EHS-16 \nStartDateStamp=2026-12-14\nRCV/12:30:45.67/32 00\n";
            string valid = TempFile(".ndvr", record);
            Assert.True(FileControl.ValidDVRFile(valid));
            // The spaces around the ModelName value are trimmed.
            Assert.Equal("EHS-16", FileControl.GetDVRModelKey(valid));
            // The same content fails under .txt, so the extension is part of the check.
            Assert.False(FileControl.ValidDVRFile(TempFile(".txt", record)));
            // The record fails when the StartDateStamp line is missing, and, on the next line,
            // when it is not written as key=value.
            Assert.False(FileControl.ValidDVRFile(TempFile(".ndvr", record.Replace("StartDateStamp=2026-12-14\n", ""))));
            Assert.False(FileControl.ValidDVRFile(TempFile(".ndvr", record.Replace("StartDateStamp=", "StartDateStamp "))));

            // An empty DisplayRule root in its namespace passes; text that is not such XML fails
            // on the next line.
            Assert.True(FileControl.ValidDisplayFile(TempFile(".xml", "<DisplayRule xmlns=\"urn:DisplayRuleSchema\"></DisplayRule>")));
            Assert.False(FileControl.ValidDisplayFile(TempFile(".dat", "Q2lwaGVyIHRleHQgb2YgYSBydWxl")));
        }

        [Fact]
        public void IOPathNamesFilesAndCreatesFolders()
        {
            // The characters '/' and ':' in the name become '_'; with false the name starts with
            // the time, and with true the date comes first.
            Assert.Matches(@"^\d\dH-\d\dM-\d\dS-AB_C_1-log\.txt$", IOPath.GenerateFileName("AB/C:1", "txt", "log", false));
            Assert.Matches(@"^\d{4}-\d\d-\d\d_\d\dH-\d\dM-\d\dS-X1-log\.txt$", IOPath.GenerateFileName("X1", "txt", "log", true));

            string basePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The directory helpers create the folders as well as naming them, and "X/1" ends up
            // as X_1.
            string records = IOPath.GenerateRecordDirectory(basePath, "X/1");
            string history = IOPath.GenerateErrorHistoryDirectory(basePath, "X1");
            Assert.True(Directory.Exists(records));
            Assert.EndsWith("S-X_1", records);
            Assert.True(Directory.Exists(history));
            Assert.EndsWith("S-X1-OutdoorHistory", history);
        }

        [Fact]
        public void SmallHelpersKeepTheirRules()
        {
            ReportOutdoorData report = new ReportOutdoorData(0);
            report.SetReportData("DipSwitch_K7", "0");
            report.SetReportData("DipSwitch_K9", "0");
            report.SetReportData("ODU_DipSwitch_K8", "0");
            // The three switch entries are expected to give this joined list, with a trailing
            // separator; keys with no entry give "-".
            Assert.Equal("-7, 8, 9, ", report.GetReportData("Switch"));
            Assert.Equal("-", report.GetReportData("Unknown"));

            // GetColor maps an index and a flag to a fixed color.
            Assert.Equal(Color.LightSeaGreen, ColorContainer.GetColor(10, false));
            Assert.Equal(Color.PaleTurquoise, ColorContainer.GetColor(2, true));

            NotificationCollection<string> collection = new NotificationCollection<string>();
            List<string> changes = new List<string>();
            collection.ItemChanged += (s, e) => changes.Add(e.ChangeType + ":" + e.ChangedItem + ":" + e.ReplacedWith);
            collection.Add("a");
            collection[0] = "b";
            collection.Remove("b");
            collection.Add("c");
            collection.Clear();
            // Replaced reports the old item and then the new one; Cleared carries no item.
            Assert.Equal(new[] { "Added:a:", "Replaced:a:b", "Removed:b:", "Added:c:", "Cleared::" }, changes);

            // With a zero start value over the ASCII digits 1 to 9, this CRC's well-known check
            // result is 0x31C3.
            Assert.Equal(0x31C3, new Crc16Ccitt(InitialCrcValue.Zeros).ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
        }

        /// <summary>
        /// One PairTable holds two columns and three rows, two of them named Tank; a UserCommand
        /// ties FSV_2031 to target 17938; and three frames use Equal, Range (1 to 2, or 9) and a DB
        /// code Value condition.
        /// </summary>
        private const string DisplayRule = @"<DisplayRule xmlns='urn:DisplayRuleSchema'>
  <UserCommand ProtocolID='FSV_2031' TargetID='17938' />
  <Frame ID='EQUAL'>
    <Condition ProtocolID='VAR_X'><Operation>Create</Operation><Equal>3</Equal></Condition>
    <PairTable>
      <Column NameWidth='80' ValueWidth='40'>
        <PairRow ProtocolID='FSV_2031'><Name>Water Law</Name></PairRow>
        <PairRow ProtocolID='VAR_IN_TEMP_WATER_TANK_F'><Name>Tank</Name></PairRow>
      </Column>
      <Column NameWidth='80' ValueWidth='40'>
        <PairRow ProtocolID='VAR_IN_TEMP_WATER_IN_F'><Name>Tank</Name></PairRow>
      </Column>
    </PairTable>
  </Frame>
  <Frame ID='RANGE'>
    <Condition ProtocolID='VAR_X'><Operation>Create</Operation><Range from='1' to='2' equal='9' /></Condition>
  </Frame>
  <Frame ID='DBCODE'>
    <Condition ProtocolID='STR_ad_dbcode_micom_main'><Operation>Create</Operation><Value>DB91-01472A</Value></Condition>
  </Frame>
</DisplayRule>";

        private static List<GadgetFrame> LoadFrames()
        {
            DisplayRuleParser parser = new DisplayRuleParser(TempFile(".xml", DisplayRule), new Metric());
            List<GadgetFrame> frames = new List<GadgetFrame>();
            foreach (XPathNavigator frame in parser.Select("./ns:Frame"))
            {
                // Clone is needed because the navigator returned by Select moves on as the loop
                // advances, and GadgetFrame reads CurrentNavigator while it is being built.
                parser.CurrentNavigator = frame.Clone();
                frames.Add(new GadgetFrame(parser));
            }
            return frames;
        }

        [Fact]
        public void PairTableGadgetLaysOutItsRows()
        {
            PairTableGadget table = (PairTableGadget)LoadFrames()[0].ChildGadgets[0];

            // The first column is Address, followed by one column per row name.
            Assert.Equal(new[] { "Address", "Water Law", "Tank" }, new[] { table.DataSourceTable.Columns[0].ColumnName, table.DataSourceTable.Columns[1].ColumnName, table.DataSourceTable.Columns[2].ColumnName });
            // Every pair row becomes a column of one data row.
            Assert.Equal(1, table.DataSourceTable.Rows.Count);
            Assert.Equal("-01", table.DataSourceTable.Rows[0][0]);
            // The cell holds the GadgetEntity itself, so the two references are the same object.
            Assert.Same(table.GadgetEntities[0], table.DataSourceTable.Rows[0][1]);
            Assert.Equal("VAR_IN_TEMP_WATER_TANK_F", ((GadgetEntity)table.DataSourceTable.Rows[0][2]).ProtocolID);
            Assert.Equal(17938, table.GadgetEntities[0].UserCommandInfo.TargetID);
            Assert.Null(table.GadgetEntities[1].UserCommandInfo);
            // A DataTable cannot hold two columns with the same name, so the second Tank is
            // checked by its Caption.
            Assert.Equal("Tank", table.DataSourceTable.Columns[3].Caption);
            Assert.Equal("VAR_IN_TEMP_WATER_IN_F", ((GadgetEntity)table.DataSourceTable.Rows[0][3]).ProtocolID);
        }

        [Fact]
        public void FrameConditionsMakeFramesVisible()
        {
            List<GadgetFrame> frames = LoadFrames();
            DataEntity value = new DataEntity { ID = "VAR_X", NumericValue = 2.5 };
            DataEntity dbCode = new DataEntity { ID = "STR_ad_dbcode_micom_main", TextValue = "DB91-01472A *59ABC" };

            // At 2.5 no frame shows: EQUAL needs 3, RANGE needs 1 to 2 or 9, and DBCODE ignores
            // VAR_X.
            foreach (GadgetFrame frame in frames)
                frame.UpdateCondition(value);
            // 0 lies outside EQUAL's bounds, and a dashboard code shorter than 11 characters matches nothing.
            value.NumericValue = 0;
            frames[0].UpdateCondition(value);
            frames[2].UpdateCondition(new DataEntity { ID = "STR_ad_dbcode_micom_main", TextValue = "DB91" });
            Assert.Equal(new[] { false, false, false }, new[] { frames[0].Visible, frames[1].Visible, frames[2].Visible });

            value.NumericValue = 3;
            frames[0].UpdateCondition(value);
            // 1.5 lies within the range 1 to 2.
            value.NumericValue = 1.5;
            frames[1].UpdateCondition(value);
            // The first 11 characters, DB91-01472A, equal the rule's Value, so the rest of the
            // code is ignored.
            frames[2].UpdateCondition(dbCode);
            Assert.Equal(new[] { true, true, true }, new[] { frames[0].Visible, frames[1].Visible, frames[2].Visible });
        }
    }
}
