/*
 * Checks the shared Common types through their public calls. Config values are written, then read
 * back from a new instance, with defaults when a key is absent. RFIDUConfig is checked for its
 * defaults and its save and reload. DataHolder packing and parsing is covered for each field code,
 * length, sign and byte order, along with absolute offsets and short data. The SQL text that
 * DataItem builds is checked as well. Each test gets its own temporary XML file name, and Dispose
 * deletes that file afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common;
using Xunit;

namespace Tests
{
    public class CommonTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test writes its own file and Dispose
        /// removes only that one.
        /// </summary>
        private string mFile = Path.Combine(Path.GetTempPath(), "common" + Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            File.Delete(mFile);
        }

        [Fact]
        public void ConfigValuesAreSetSavedAndReadBack()
        {
            Config lConfig = new Config(mFile);
            lConfig.setAppSettingValue("count", "12");
            lConfig.setAppSettingValue("flag", "true");
            // The second write replaces count, and the new value exceeds int range, so it has to
            // come back through getAppSettingLong.
            lConfig.setAppSettingValue("count", "40000000000");
            Config lAgain = new Config(mFile);
            Assert.Equal(40000000000L, lAgain.getAppSettingLong("count"));
            Assert.True(lAgain.getAppSettingBool("flag"));
            Assert.Equal("true", lAgain.getAppSettingValue("flag"));
            // A key never set reads as an empty string, zero or false rather than throwing.
            Assert.Equal("", lAgain.getAppSettingValue("missing"));
            Assert.Equal(0, lAgain.getAppSettingInt("missing"));
            Assert.False(lAgain.getAppSettingBool("missing"));
        }

        [Fact]
        public void ConfigWithARelativeNameIsSavedBesideTheProgram()
        {
            string lName = Path.GetFileName(mFile);
            // mFile is pointed at the program folder so that Dispose deletes the file the relative
            // name created there.
            mFile = Path.Combine(Path.GetDirectoryName(typeof(Config).Assembly.Location), lName);
            new Config(lName).setAppSettingValue("count", "12");
            Assert.Equal(12, new Config(mFile).getAppSettingInt("count"));
        }

        [Fact]
        public void RFIDUConfigKeepsDefaultsWithoutFileAndReadsBackItsFile()
        {
            RFIDUConfig lConfig = new RFIDUConfig(mFile);
            // No file exists yet at mFile, so these are the built-in defaults.
            Assert.Equal(4096, lConfig.MaximumTagCount);
            Assert.Equal(2700, lConfig.TransmitPower);
            Assert.Equal("STATE A", lConfig.InventoryState);
            Assert.True(lConfig.TurnOffBeep);
            lConfig.TransmitPower = 1500;
            lConfig.StateAware = true;
            lConfig.TurnOffBeep = false;
            lConfig.SLFlag = "DEASSERTED";
            Assert.True(lConfig.SaveConfig(mFile));
            RFIDUConfig lAgain = new RFIDUConfig(mFile);
            Assert.Equal(1500, lAgain.TransmitPower);
            // MaximumTagCount was never changed, so the saved file still carries 4096.
            Assert.Equal(4096, lAgain.MaximumTagCount);
            Assert.True(lAgain.StateAware);
            Assert.False(lAgain.TurnOffBeep);
            Assert.Equal("DEASSERTED", lAgain.SLFlag);
        }

        /// <summary>
        /// Builds a holder from template XML the way AppLogic.ReadXML does: header tags set the
        /// holder, each field child is stored as text under its lower-cased name.
        /// </summary>
        private static DataHolder Template(string aOrder, int aOffset, params string[] aFields)
        {
            XElement lRoot = XElement.Parse("<template><header><dataoffset>" + aOffset + "</dataoffset><byteorder>" + aOrder
                + "</byteorder></header><fields>" + string.Concat(aFields) + "</fields></template>");
            DataHolder lHolder = new DataHolder();
            // Convert.ToUInt16 limits the offset to 0..65535; a negative or larger value throws
            // here.
            lHolder.DataOffset = (int)Convert.ToUInt16(lRoot.Element("header").Element("dataoffset").Value);
            // Parsing ignores case, so the order names in the test data only need to match
            // ByteOrder members up to case.
            lHolder.ByteOrder = (ByteOrder)Enum.Parse(typeof(ByteOrder), lRoot.Element("header").Element("byteorder").Value, true);
            foreach (XElement lField in lRoot.Element("fields").Elements("field"))
            {
                DataItem lItem = new DataItem();
                foreach (XElement lEntry in lField.Elements())
                    lItem.SetItem(lEntry.Name.LocalName.ToLower(), lEntry.Value);
                lHolder.Data.Add(lItem);
            }
            return lHolder;
        }

        private static string Field(string aName, string aCode, int aLength, string aValue, string aMore = "")
        {
            // Every field is visible; aMore goes in just before value, which lets a test add
            // signed or absoluteoffset.
            return "<field><name>" + aName + "</name><code>" + aCode + "</code><length>" + aLength + "</length><visible>true</visible>"
                + aMore + "<value>" + aValue + "</value></field>";
        }

        private static string Hex(string aData)
        {
            // Each char is taken as one byte, so the tag string shows as spaced upper-case hex,
            // e.g. "AB" becomes "41 42".
            return string.Join(" ", aData.Select(c => ((int)c).ToString("X2")));
        }

        /// <summary>
        /// A tag is written with PackData, then read into a copy of the template with ParseData,
        /// as the write and read jobs do.
        /// </summary>
        [Theory]
        [InlineData("ascii", 4, false, "LittleEndian", "AB", "41 42 00 00", "AB")]
        [InlineData("byte", 1, false, "LittleEndian", "200", "C8", "200")]
        [InlineData("binary", 1, false, "LittleEndian", "00000101", "05", "00000101")]
        [InlineData("binary", 2, false, "BigEndian", "00000101", "00 05", "00000101")]
        [InlineData("byte", 2, false, "LittleEndian", "200", "C8 00", "200")]
        [InlineData("hex", 2, false, "LittleEndian", "0x12, 0x34", "12 34", "12 34")]
        [InlineData("hex", 2, false, "LittleEndian", "123", "00 00", "00 00")]
        [InlineData("hex", 2, false, "BigEndian", "12 34", "34 12", "12 34")]
        [InlineData("int", 1, true, "LittleEndian", "-5", "FB", "-5")]
        [InlineData("int", 1, false, "LittleEndian", "251", "FB", "251")]
        [InlineData("long", 2, true, "LittleEndian", "-300", "FE D4", "-300")]
        [InlineData("int", 2, false, "LittleEndian", "60000", "EA 60", "60000")]
        [InlineData("int", 2, false, "BigEndian", "258", "02 01", "258")]
        [InlineData("int", 3, true, "LittleEndian", "-1000000", "BD C0 F0", "-1000000")]
        [InlineData("int", 3, false, "LittleEndian", "5640756", "12 34 56", "5640756")]
        [InlineData("long", 4, true, "LittleEndian", "-2", "FF FF FF FE", "-2")]
        [InlineData("bcd", 2, false, "LittleEndian", "1234", "12 34", "1234")]
        [InlineData("bcd", 3, false, "BigEndian", "-12.50", "50 2E D1", "-12.50")]
        [InlineData("bcd", 3, false, "BigEndian", "-12.5", "50 2E D1", "-12.50")]
        [InlineData("float", 4, false, "LittleEndian", "3.14159", "40 49 0F D0", "3.1416")]
        [InlineData("float", 4, false, "BigEndian", "3.14159", "D0 0F 49 40", "3.1416")]
        [InlineData("double", 8, false, "LittleEndian", "2.5", "40 04 00 00 00 00 00 00", "2.5")]
        [InlineData("double", 8, false, "BigEndian", "-0.125", "00 00 00 00 00 00 C0 BF", "-0.125")]
        public void FieldIsPackedAndParsedBack(string aCode, int aLength, bool aSigned, string aOrder, string aValue, string aStored, string aParsed)
        {
            // bool.ToString gives True or False, so the flag is lower-cased to match the other tag
            // text.
            string lSigned = "<signed>" + aSigned.ToString().ToLower() + "</signed>";
            // The write template carries the value, and PackData returns one char per byte, which
            // is the form Hex expects.
            string lTag = Template(aOrder, 0, Field("F", aCode, aLength, aValue, lSigned)).PackData("u");
            Assert.Equal(aStored, Hex(lTag));
            // The read copy starts with an empty value, so whatever is parsed can only come from
            // the tag.
            DataHolder lRead = new DataHolder(Template(aOrder, 0, Field("F", aCode, aLength, "", lSigned)));
            Assert.True(lRead.ParseData(lTag), lRead.LastError);
            // From the data: a signed one-byte int stores FB and reads -5, while unsigned FB reads
            // 251; hex input "123" packs as 00 00; float 3.14159 reads back rounded to 3.1416.
            Assert.Equal(aParsed, lRead.GetField("F").GetItemString("value"));
        }

        [Fact]
        public void AbsoluteOffsetPlacesFieldOnTheTagAndIsReadBack()
        {
            // B is pinned by absoluteoffset, while A and C follow in turn from the data offset of
            // 2.
            string[] lFields = { Field("A", "int", 1, "7"), Field("B", "ascii", 2, "OK", "<absoluteoffset>6</absoluteoffset>"), Field("C", "byte", 1, "9") };
            DataHolder lWrite = Template("LittleEndian", 2, lFields);
            string lTag = lWrite.PackData("u");
            // A sits at tag index 0, and B's absolute offset 6 less the data offset 2 puts it at
            // index 4, with zeros filling the gap; C follows B at index 6.
            Assert.Equal("07 00 00 00 4F 4B 09", Hex(lTag));
            DataHolder lRead = Template("LittleEndian", 2, lFields);
            // Clearing every value makes the read depend on the tag alone.
            lRead.Data.ForEach(i => i.SetItem("value", ""));
            Assert.True(lRead.ParseData(lTag), lRead.LastError);
            Assert.Equal(new[] { "7", "OK", "9" }, lRead.Data.Select(i => i.GetItemString("value")));
        }

        [Theory]
        [InlineData("\x01\x02", "Not enough data provided to parse field B")]
        [InlineData("\x01\x02" + "AB", "DataHolder ParseData:")]
        public void TooLittleDataFailsAfterTheFieldsThatFit(string aData, string aError)
        {
            // A needs two bytes and B four, so both inputs fill A and leave B short: by all four
            // bytes in the first case and by two in the second.
            DataHolder lRead = Template("LittleEndian", 0, Field("A", "int", 2, ""), Field("B", "ascii", 4, ""));
            Assert.False(lRead.ParseData(aData));
            Assert.Contains(aError, lRead.LastError);
            // Under LittleEndian the first byte is the high one, as the packing cases show (60000
            // stored as EA 60), so 01 02 gives 0x0102 = 258.
            Assert.Equal(258, lRead.GetField("A").GetItemInt("value"));
        }

        [Fact]
        public void StatementsSkipNullFieldsAndNeedAKey()
        {
            DataItem lItem = new DataItem();
            lItem.SetItem("id", "7");
            lItem.SetItem("name", "Bolt");
            // With no code field there is no key value, so update and remove both return an empty
            // string.
            Assert.Equal("", lItem.GetUpdateStatement("parts", "code"));
            Assert.Equal("", lItem.GetRemoveStatement("parts", "code"));
            Assert.Equal("DELETE FROM parts WHERE id = '7'", lItem.GetRemoveStatement("parts", "id"));
            // A null value is left out of insert, select and update alike; the key goes into WHERE
            // and not into SET.
            lItem.SetItem("note", null);
            Assert.Equal("INSERT INTO parts (id, name) VALUES ('7', 'Bolt')", lItem.GetInsertStatement("parts"));
            Assert.Equal("SELECT * FROM parts WHERE id = '7' AND name = 'Bolt'", lItem.GetSelectStatement("parts"));
            Assert.Equal("UPDATE parts SET name = 'Bolt' WHERE id = '7'", lItem.GetUpdateStatement("parts", "id"));
        }

        [Fact]
        public void NumbersAreReadAsDecimals()
        {
            DataItem lItem = new DataItem();
            lItem.SetItem("qty", 5);
            lItem.SetItem("weight", 2.5);
            lItem.SetItem("step", "3");
            // Int, double and string values all convert to decimal; a missing key returns the
            // given default, 1 here.
            Assert.Equal(5m, lItem.GetItemDecimal("qty"));
            Assert.Equal(2.5m, lItem.GetItemDecimal("weight", 1));
            Assert.Equal(3m, lItem.GetItemDecimal("step", 1));
            Assert.Equal(1m, lItem.GetItemDecimal("missing", 1));
        }
    }
}
