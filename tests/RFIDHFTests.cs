/*
 * Exercises the HF heads C and M through the RFIDInterface they share. Each test writes a fresh
 * carrier file, points BIS_TAG_FILE at it, builds a head through Head, and then reads, writes or
 * polls that head. Carrier has to run before a head reads, because the head finds its carrier only
 * through the environment variable, and a missing file counts as no carrier present. Continuous
 * reads go through the ReadThread the head returns, and the tests wait on its events with
 * timeouts. The last two tests check the head's Config and how each ErrorCodes value maps to a
 * resource text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Balluff.RFID;
using Common;
using RFID;
using Xunit;

namespace Tests
{
    /// <summary>
    /// HF heads C and M on the stand-in reader; the carrier is a temp file named by BIS_TAG_FILE.
    /// One class, so these never run in parallel over the shared variable.
    /// </summary>
    public class RFIDHFTests
    {
        // Built as AppLogic.initializeInterface builds the head, with the settings the head
        // controls save.
        private static RFIDInterface Head(string aType)
        {
            // Head C gets code tag type _04_05 and head M gets iso15693. Both get usecrccheck
            // false, because the tests compare the carrier's bytes directly with what the heads
            // read.
            Config lConfig = new Config();
            lConfig.setAppSettingValue("codetagtype", aType == "c" ? "_04_05" : "iso15693");
            lConfig.setAppSettingValue("usecrccheck", "false");
            if (aType == "c")
                return new RFIDInterfaceC(lConfig, true);
            return new RFIDInterfaceM(lConfig, true);
        }

        // A 64-byte carrier holding bytes 0, 4, 8, ... 252; returns them one char per byte.
        private static string Carrier()
        {
            // The Guid in the name gives each call its own file, so a carrier from an earlier test
            // is never reused.
            string lFile = Path.Combine(Path.GetTempPath(), "tag" + Guid.NewGuid() + ".txt");
            StringBuilder lHex = new StringBuilder(), lData = new StringBuilder();
            for (int i = 0; i < 64; i++)
            {
                // Each byte is written as two uppercase hex digits and a space. For example, i = 3
                // writes "0C ", and lData gets char 12.
                lHex.Append((i * 4).ToString("X2")).Append(' ');
                lData.Append((char)(i * 4));
            }
            File.WriteAllText(lFile, lHex.ToString());
            // From here on, every head that reads uses this file as its carrier.
            Environment.SetEnvironmentVariable("BIS_TAG_FILE", lFile);
            return lData.ToString();
        }

        [Theory]
        [InlineData("c")]
        [InlineData("m")]
        public void WriteIsReadBackByteForByte(string aType)
        {
            string lTag = Carrier();
            RFIDInterface lHead = Head(aType);
            // The five bytes written at address 10 include 0, 0x80 and 0xFF, which checks that
            // bytes outside ASCII pass through unchanged.
            Assert.True(lHead.Write(10, "\0\u0080\u00FFAz"));
            // Bytes 10 to 14 are replaced and the rest are kept. Substring(15) resumes right after
            // the five written bytes, so the expected read is still 64 chars.
            string lExpected = lTag.Substring(0, 10) + "\0\u0080\u00FFAz" + lTag.Substring(15);
            Assert.Equal(lExpected, lHead.Read(0, 64));
        }

        [Theory]
        [InlineData("c")]
        [InlineData("m")]
        public void ReadWithoutCarrierGivesNoDCPresentUntilOneIsThere(string aType)
        {
            // This unique path is never created, so there is no carrier file.
            Environment.SetEnvironmentVariable("BIS_TAG_FILE", Path.Combine(Path.GetTempPath(), "none" + Guid.NewGuid()));
            RFIDInterface lHead = Head(aType);
            // With no carrier, the read returns an empty string and sets the error to NoDCPresent.
            Assert.Equal("", lHead.Read(0, 16));
            Assert.Equal(RFID.Properties.Resources.NoDCPresent, lHead.GetErrorString());
            // The head was built before the file existed, yet it reads the new carrier here.
            string lTag = Carrier();
            Assert.Equal(lTag.Substring(0, 16), lHead.Read(0, 16));
            Assert.NotEqual(RFID.Properties.Resources.NoDCPresent, lHead.GetErrorString());
        }

        [Theory]
        [InlineData("c")]
        [InlineData("m")]
        public void ContinuousReadReportsFullReadsUntilStoppedOrFailed(string aType)
        {
            string lTag = Carrier();
            // This worker reads 8 bytes from address 16. The expected report is bytes 16 to 23,
            // which hold chars 64, 68 and so on up to 92.
            ReadThread lThread = Head(aType).ReadContinuous(16, 8, 0);
            List<string> lReads = new List<string>();
            ManualResetEvent lRead = new ManualResetEvent(false);
            lThread.ReadCompleteEvent += delegate(string aData)
            {
                // The handler runs on the worker thread, so the list is locked while it adds.
                lock (lReads)
                    lReads.Add(aData);
                lRead.Set();
            };
            Assert.True(lThread.StartReading());
            Assert.True(lRead.WaitOne(5000));
            lThread.StopReading();
            // Unstopped, the worker would read again 1250 ms after the first report.
            Thread.Sleep(2000);
            // A single report shows that StopReading ended the worker before its next poll.
            Assert.Equal(new[] { lTag.Substring(16, 8) }, lReads);

            // A carrier the reader cannot make sense of makes the poll throw: the read ends with
            // an error.
            File.WriteAllText(Environment.GetEnvironmentVariable("BIS_TAG_FILE"), "ZZ");
            // A new head and thread read the same file, which can no longer be parsed. The error
            // event must fire within five seconds.
            lThread = Head(aType).ReadContinuous(16, 8, 0);
            ManualResetEvent lError = new ManualResetEvent(false);
            lThread.ReadErrorEvent += delegate(int aCode, string aMessage) { lError.Set(); };
            Assert.True(lThread.StartReading());
            Assert.True(lError.WaitOne(5000));
        }

        [Fact]
        public void LoadSettingsTakesTheSettingsFile()
        {
            // The file's code tag type differs from the _04_05 that Head sets, so the assert can
            // only pass if LoadSettings took the file.
            File.WriteAllText("settings.xml", "<appSettings><add key=\"codetagtype\" value=\"_11_32\" /></appSettings>");
            try
            {
                RFIDInterfaceC lHead = (RFIDInterfaceC)Head("c");
                Assert.True(lHead.LoadSettings());
                Assert.Equal("_11_32", lHead.GetSettings().getAppSettingValue("codetagtype"));
            }
            finally
            {
                // Deleting in finally keeps the file out of later tests even when an assert fails.
                File.Delete("settings.xml");
            }
        }

        [Fact]
        public void ErrorCodesGiveTheirResourceTexts()
        {
            RFIDInterface[] lHeads = { Head("c"), Head("m") };
            foreach (RFIDInterface lHead in lHeads)
            {
                foreach (ErrorCodes lCode in Enum.GetValues(typeof(ErrorCodes)))
                {
                    // Each ErrorCodes member is looked up in the resources by its name. A missing
                    // or empty text fails before ConvertErrorCode is compared.
                    string lText = RFID.Properties.Resources.ResourceManager.GetString(lCode.ToString());
                    Assert.False(string.IsNullOrEmpty(lText));
                    Assert.Equal(lText, lHead.ConvertErrorCode((int)lCode));
                }
                // A code the enum does not map to, here 17, must give the ErrorCodeNotInList text.
                Assert.Equal(RFID.Properties.Resources.ErrorCodeNotInList, lHead.ConvertErrorCode(17));
            }
        }
    }
}
