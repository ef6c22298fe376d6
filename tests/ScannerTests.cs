/*
 * Checks that one line written to the barcode FIFO reaches every listener. An ImagerInterface and
 * two BarcodeInterface objects each subscribe to BarcodeReadEvent, are initialized, and then each
 * receive the line as a single code. The static constructor creates a unique directory and points
 * BARCODE_FIFO and TRIGGER_DIR at it before any interface is made.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Barcode;
using Imager;
using Xunit;

namespace Tests
{
    public class ScannerTests
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "scan" + Guid.NewGuid());

        static ScannerTests()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("BARCODE_FIFO", Path.Combine(Dir, "barcode"));
            Environment.SetEnvironmentVariable("TRIGGER_DIR", Dir);
        }

        static string Take(BlockingCollection<string> aItems)
        {
            string lItem;
            // TryTake waits up to five seconds and leaves lItem null on timeout, so a missing
            // event shows up as a null entry in the comparison.
            aItems.TryTake(out lItem, 5000);
            return lItem;
        }

        [Fact]
        public void ScannedLineReachesImagerAndScanners()
        {
            BlockingCollection<string> codes = new BlockingCollection<string>();
            ImagerInterface imager = new ImagerInterface();
            BarcodeInterface scanner = new BarcodeInterface(), scanner2 = new BarcodeInterface();
            imager.BarcodeReadEvent += c => codes.Add("imager " + string.Join(",", c));
            scanner.BarcodeReadEvent += c => codes.Add("scanner " + string.Join(",", c));
            scanner2.BarcodeReadEvent += c => codes.Add("scanner2 " + string.Join(",", c));
            Assert.True(imager.Initialize());
            Assert.True(scanner.Initialize());
            Assert.True(scanner2.Initialize());
            Assert.True(scanner2.IsInitialized());
            File.WriteAllText(Path.Combine(Dir, "barcode"), "12345\n");
            // The test does not assert the order in which the three events arrive, so the results
            // are sorted before the comparison.
            Assert.Equal(new[] { "imager 12345", "scanner 12345", "scanner2 12345" }, new[] { Take(codes), Take(codes), Take(codes) }.OrderBy(s => s));
            imager.CloseReader();
            scanner.CloseReader();
            scanner2.CloseReader();
        }
    }
}
