using System.IO;
using Common;
using Xunit;

namespace Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ValuesAreSavedAndReadBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "cfg" + System.Guid.NewGuid() + ".xml");
            Config config = new Config(file);
            config.setAppSettingValue("count", "12");
            config.setAppSettingValue("flag", "true");
            Config again = new Config(file);
            Assert.Equal(12, again.getAppSettingInt("count"));
            Assert.True(again.getAppSettingBool("flag"));
            Assert.Equal("", again.getAppSettingValue("missing"));
            File.Delete(file);
        }
    }
}
