using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Common;
using TelteLor;
using Xunit;

// Program's state is static and the stand-ins read environment variables: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The program as Program.Main joins it, on a copy of the shipped device folder, behind the
    /// licence check (Licensed set by the test), with head C on the stand-in carrier.
    /// </summary>
    public class ProgramTests
    {
        public static readonly string Device = Path.Combine(Path.GetTempPath(), "teltelor" + Guid.NewGuid());
        static string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location), "../../../.."));

        /// <summary>
        /// Loads the template lists and the first template as Main does, and opens the main window.
        /// </summary>
        public static frmHome Home()
        {
            if (!Directory.Exists(Device))
            {
                foreach (string lFile in Directory.GetFiles(Path.Combine(Root, "006_TelteLor/FlashDisk/TelteLor"), "*", SearchOption.AllDirectories))
                {
                    string lCopy = Device + lFile.Substring(Path.Combine(Root, "006_TelteLor/FlashDisk/TelteLor").Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(lCopy));
                    File.Copy(lFile, lCopy);
                }
                File.Copy(Path.Combine(Root, "stubs/Balluff.RFID/sample-tag.txt"), Path.Combine(Device, "tag.txt"));
                Program.AppConfig.setAppSettingValue("rfidtype", "c");
                Program.SavePath = Device;
                typeof(Program).GetField("mUserConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Config(Path.Combine(Device, "userSettings.xml")));
                foreach (string lName in new string[] { "Part", "Stock" })
                    Program.Templates[lName] = new FileInfo(Path.Combine(Device, "Templates/" + lName + ".xml"));
                Program.Databases["Parts"] = new FileInfo(Path.Combine(Device, "Database/Parts.csv"));
                Program.CurrentTemplate = Path.Combine(Device, "Templates/Part.xml");
                Program.Licensed = true;
            }
            Environment.SetEnvironmentVariable("BIS_TAG_FILE", Path.Combine(Device, "tag.txt"));
            Program.Logic.SetTemplate(Path.Combine(Device, "Templates/Part.xml"));
            return Program.MainForm;
        }

        public static T Get<T>(object aObject, string aName)
        {
            return (T)aObject.GetType().GetField(aName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aObject);
        }

        public static void Call(object aObject, string aName)
        {
            aObject.GetType().GetMethod(aName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(aObject, new object[] { aObject, EventArgs.Empty });
        }

        static string Value(DataHolder aHolder, string aField)
        {
            return aHolder.GetField(aField).GetItemString("value");
        }

        [Fact]
        public void ChoosingATemplateShowsItsFieldsAndOptionsAndIsRemembered()
        {
            frmHome lHome = Home();
            ComboBox lTemplates = Get<ComboBox>(lHome, "cmbTemplate");
            lTemplates.SelectedItem = "Stock";
            Panel lPanel = lHome.pnlDataPanel;
            Assert.Equal(7, lPanel.Controls.OfType<Control>().Count(x => x.Name.StartsWith("optb")));
            Assert.Equal(new[] { "In stock", "Reserved", "Shipped" }, Program.FieldOptionList.List.Single(x => x.FieldName == "Status").Options.Select(x => x.Name));
            Assert.Equal(Path.Combine(Device, "Templates/Stock.xml"), Program.AppConfig.getAppSettingValue("LastTemplate"));
            lTemplates.SelectedItem = "Part";
            Assert.IsType<ValidateIncrementbox>(lPanel.Controls["optbBatch"]);
            Assert.Equal("1000", lPanel.Controls["optbBatch"].Text);
            Assert.IsType<ValidateComboBox>(lPanel.Controls["optbRevision"]);
        }

        [Fact]
        public void ReadButtonShowsTheTagInTheFields()
        {
            frmHome lHome = Home();
            Call(lHome, "btnReadData_Click");
            Panel lPanel = lHome.pnlDataPanel;
            Assert.Equal("PN-100245", lPanel.Controls["optbPartNumber"].Text);
            Assert.Equal("250", lPanel.Controls["optbQuantity"].Text);
            Assert.Equal("Rev 3", lPanel.Controls["optbRevision"].Text);
            Assert.Equal(System.Drawing.Color.Green, Get<PictureBox>(lHome, "picStatus").BackColor);
        }

        [Theory]
        [InlineData("Quantity", "100 - 300", "", "", "", "", "", "", "PN-100245 PN-100246")]
        [InlineData("Quantity", ">700", "", "", "", "", "", "", "PN-200310")]
        [InlineData("Quantity", "<100", "", "", "", "", "", "", "PN-300001")]
        [InlineData("Part Number", "pn-2*", "", "", "", "", "", "", "PN-200310 PN-200311")]
        [InlineData("Part Number", "PN-10024#", "", "", "", "", "", "", "PN-100245 PN-100246")]
        [InlineData("Quantity", ">100", "Revision", "2", "AND", "", "", "", "PN-200310 PN-200311")]
        [InlineData("Part Number", "PN-300001", "Revision", "3", "OR", "", "", "", "PN-100245 PN-300001")]
        [InlineData("Quantity", ">100", "Revision", "1", "AND", "Revision", "3", "OR", "PN-100245 PN-100246")]
        [InlineData("Quantity", ">100", "Revision", "7", "AND", "", "", "", "")]
        public void DatabaseQueryCombinesItsConditions(string aField1, string aParam1, string aField2, string aParam2, string aLogic1, string aField3, string aParam3, string aLogic2, string aExpected)
        {
            Home();
            AppLogic lLogic = Program.Logic;
            ArrayList lDatabase = lLogic.ReadDBCSV(lLogic.TemplateHolder, Program.GetDatabaseFromName("Parts"), false);
            Assert.Equal(5, lDatabase.Count);
            ArrayList lFound = lLogic.performQuery(lDatabase, aField1, aParam1, aField2, aParam2, aLogic1, aField3, aParam3, aLogic2);
            Assert.Equal(aExpected, string.Join(" ", lFound.Cast<DataHolder>().Select(x => Value(x, "Part Number")).OrderBy(x => x)));
        }

        [Fact]
        public void ADatabaseOfAnotherTemplateIsRefused()
        {
            Home();
            AppLogic lLogic = Program.Logic;
            DataHolder lStock = lLogic.SetTemplate(Path.Combine(Device, "Templates/Stock.xml"));
            Assert.Empty(lLogic.ReadDBCSV(lStock, Program.GetDatabaseFromName("Parts"), false));
            Assert.Equal(TelteLor.Properties.Resources.DatabaseTemplateNotMatch, lLogic.ReadErrorMsg);
        }

        [Theory]
        [InlineData(".csv")]
        [InlineData(".xml")]
        public void ARecordIsSavedAndOpenedAgainAndAnotherTemplatesFileIsRefused(string aType)
        {
            Home();
            AppLogic lLogic = Program.Logic;
            string lFile = Path.Combine(Device, "record" + Guid.NewGuid() + aType);
            lLogic.DataHolder.GetField("Part Number").SetItem("value", "PN-777");
            lLogic.DataHolder.GetField("Quantity").SetItem("value", "42");
            Assert.True(aType == ".csv" ? lLogic.SaveCSVFile(lFile, false) : lLogic.SaveFile(lFile));
            lLogic.SetTemplate(Path.Combine(Device, "Templates/Part.xml"));
            Assert.True(aType == ".csv" ? lLogic.OpenCSVFile(lFile) : lLogic.OpenFile(lFile));
            Assert.Equal("PN-777", Value(lLogic.DataHolder, "Part Number"));
            Assert.Equal("42", Value(lLogic.DataHolder, "Quantity"));

            lLogic.SetTemplate(Path.Combine(Device, "Templates/Stock.xml"));
            Assert.False(aType == ".csv" ? lLogic.OpenCSVFile(lFile) : lLogic.OpenFile(lFile));
            Assert.NotEqual("", lLogic.ReadErrorMsg);
        }
    }
}
