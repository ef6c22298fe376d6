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
            aItems.TryTake(out lItem, 5000);
            return lItem;
        }

        [Fact]
        public void ScannedLineReachesImagerAndScanner()
        {
            BlockingCollection<string> codes = new BlockingCollection<string>();
            ImagerInterface imager = new ImagerInterface();
            BarcodeInterface scanner = new BarcodeInterface();
            imager.BarcodeReadEvent += c => codes.Add("imager " + string.Join(",", c));
            scanner.BarcodeReadEvent += c => codes.Add("scanner " + string.Join(",", c));
            Assert.True(imager.Initialize());
            Assert.True(scanner.Initialize());
            File.WriteAllText(Path.Combine(Dir, "barcode"), "12345\n");
            Assert.Equal(new[] { "imager 12345", "scanner 12345" }, new[] { Take(codes), Take(codes) }.OrderBy(s => s));
            imager.CloseReader();
            scanner.CloseReader();
        }
    }
}
