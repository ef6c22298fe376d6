/*
 * Tests the UHF head RFIDInterfaceU against tags listed in a file. Each test gets its own copy of
 * sample-tags.txt, named through RFID3_TAGS, with the USER memory bank as the default. Reads and
 * writes set TagID, load TagData from ReadBank, and then call Read or Write. Continuous scans run
 * on ReadThreadU and report through its progress and completion events. xUnit builds a new
 * instance for every test, so the constructor and Dispose bracket each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using RFID;
using RFID_U;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The UHF head (RFIDU) on the stand-in reader, with a fresh copy of the sample tags.
    /// </summary>
    public class RFIDUTests : IDisposable
    {
        const string Tag1 = "30395DFA8312A4C000000101";
        /// <summary>
        /// Each test instance gets a new temp file, which Dispose deletes.
        /// </summary>
        private string mTags = Path.GetTempFileName();
        private RFIDInterfaceU mRFID;

        public RFIDUTests()
        {
            // sample-tags.txt is taken from beside the test assembly and copied, so writes never
            // change the file itself.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(RFIDUTests).Assembly.Location), "sample-tags.txt"), mTags, true);
            Environment.SetEnvironmentVariable("RFID3_TAGS", mTags);
            mRFID = new RFIDInterfaceU(new Config(), true);
            mRFID.DataHolder.MemoryBank = "USER";
        }

        public void Dispose()
        {
            File.Delete(mTags);
        }

        private static string Chars(string aHex)
        {
            // Turns hex into one char per byte, two digits at a time. For example, "4142" becomes
            // "AB". An odd last digit is dropped by the integer division.
            return new string(Enumerable.Range(0, aHex.Length / 2).Select(i => (char)Convert.ToByte(aHex.Substring(2 * i, 2), 16)).ToArray());
        }

        [Theory]
        [InlineData("USER", Tag1, 20u, "504E2D3130303432000000000000000000000019", "")]
        // EPC reads skip CRC and PC; 14 bytes pass the bank's end, so the read shrinks to the 12 there are
        [InlineData("EPC", Tag1, 14u, Tag1, "")]
        [InlineData("USER", "DEADBEEF", 20u, "", "Tag ID not present")]
        [InlineData("USER", Tag1, 0u, "", "Requested zero length for read")]
        public void ReadGivesTheTagsBytesOrTheError(string aBank, string aTagID, uint aLength, string aHex, string aError)
        {
            mRFID.DataHolder.MemoryBank = aBank;
            mRFID.TagID = aTagID;
            // TagID and bank are set first, then TagData is loaded from ReadBank, before Read is
            // called.
            mRFID.TagData = mRFID.ReadBank();
            string lData = mRFID.Read(0, aLength);
            // Trailing zero chars are trimmed on both sides, so padding in the bank does not
            // matter. In the error cases both sides are empty.
            Assert.Equal(Chars(aHex).TrimEnd('\0'), lData.TrimEnd('\0'));
            // After a successful read the error string must be empty.
            Assert.Equal(aError, mRFID.GetErrorString());
        }

        [Fact]
        public void WriteThenReadBack()
        {
            mRFID.TagID = Tag1;
            mRFID.TagData = mRFID.ReadBank();
            string lData = Chars("424F4C542D4D360000000000000000000000012C");
            Assert.True(mRFID.Write(0, lData));
            // Read may return more than 20 chars, so only the first 20 are compared.
            Assert.Equal(lData, mRFID.Read(0, 20).Substring(0, 20));
            // The write must reach the tags file: the 20 written bytes must appear there, followed
            // by the bytes that already came after them.
            Assert.Contains("424F4C542D4D360000000000000000000000012C41312D3033", File.ReadAllText(mTags));
        }

        [Fact]
        public void ContinuousReadReportsTagsWithCountsThenCompletes()
        {
            // The cast to ReadThreadU gives access to the UHF events.
            ReadThreadU lThread = (ReadThreadU)mRFID.ReadContinuous(0, 16, 2);
            string lReport = null;
            bool lComplete = false;
            ManualResetEvent lTwice = new ManualResetEvent(false), lDone = new ManualResetEvent(false);
            // The report is built once the first tag has been seen twice. Each tag is shown by its
            // ID from index 20 on, so Tag1 gives 0101, followed by its count.
            lThread.ReadDataProgressEvent += aHolder => { if (aHolder[0].Count == 2) { lReport = string.Join(" ", aHolder.Select(h => h.TagID.Substring(20) + "x" + h.Count)); lTwice.Set(); } };
            lThread.ReadUHFDataCompleteEvent += aComplete => { lComplete = aComplete; lDone.Set(); };
            Assert.True(lThread.StartReading());
            Assert.True(lTwice.WaitOne(10000));
            lThread.StopReading();
            Assert.True(lDone.WaitOne(10000));
            // This expects three tags, with IDs ending in 0101, 0102 and 0103, each counted twice.
            Assert.Equal("0101x2 0102x2 0103x2", lReport);
            Assert.True(lComplete);
            // A scan that completes leaves Reader null.
            Assert.Null(mRFID.Reader);

            // The connection drops mid-scan: the scan completes as failed.
            lThread = (ReadThreadU)mRFID.ReadContinuous(0, 16, 2);
            ManualResetEvent lSeen = new ManualResetEvent(false);
            lDone.Reset();
            lThread.ReadDataProgressEvent += aHolder => lSeen.Set();
            lThread.ReadUHFDataCompleteEvent += aComplete => { lComplete = aComplete; lDone.Set(); };
            Assert.True(lThread.StartReading());
            Assert.True(lSeen.WaitOne(10000));
            // Closing the reader while the scan runs must make the completion event report false.
            mRFID.CloseReader();
            Assert.True(lDone.WaitOne(10000));
            Assert.False(lComplete);
        }

        [Fact]
        public void ConfigIsSavedToTheReaderAndReadBackAndReportsCleared()
        {
            RFIDUConfig lConfig = new RFIDUConfig { MaxSizeMemoryBank = 32, Session = 2, TagPopulation = 30, RFModeTable = 3, HopTableIndex = 2, RadioPower = false };
            mRFID.Config = lConfig;
            // SaveConfig writes mRFID.Config to the reader, where heads built afterwards find it.
            mRFID.SaveConfig();
            try
            {
                // Built from settings, the head reads the reader's config and writes it back.
                new RFIDInterfaceU(new Config());
                // This second head must return all six saved values.
                RFIDUConfig lRead = new RFIDInterfaceU(new Config(), true).Config;
                Assert.Equal(new object[] { 32, 2, 30, 3, 2, false }, new object[] { lRead.MaxSizeMemoryBank, lRead.Session, lRead.TagPopulation, lRead.RFModeTable, lRead.HopTableIndex, lRead.RadioPower });
            }
            finally
            {
                // The reader keeps its settings: the other tests read with the radio on.
                mRFID.ResetToFactory();
            }

            // Clear reports, after other operations closed the reader, ends a running inventory.
            mRFID.Initialize();
            // An inventory is left running and then cut off by CloseReader. After ClearReports, a
            // fresh Initialize must find no tags from it.
            mRFID.StartScanTags();
            mRFID.CloseReader();
            mRFID.ClearReports();
            mRFID.Initialize();
            Assert.Empty(mRFID.Reader.Actions.GetReadTags(10));
            mRFID.CloseReader();
        }
    }
}
