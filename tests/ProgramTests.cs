/*
 * Drives the whole program through its forms without a user. Home copies the shipped device folder
 * once, sets Program's private statics by reflection and selects head C, and each test then calls
 * private click handlers by name. A call that opens modal windows blocks until they close, so they
 * are answered by a timer that Answer starts beforehand. Tests share Program's static state, so
 * each one restores what it changes in finally, often by calling Home again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Common;
using RFID;
using TelteLor;
using Timer = System.Windows.Forms.Timer;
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
        /// <summary>
        /// There is one folder per run; Home fills it only if it does not yet exist, so later Home
        /// calls reuse the copied files along with any changes made to them.
        /// </summary>
        public static readonly string Device = Path.Combine(Path.GetTempPath(), "teltelor" + Guid.NewGuid());
        /// <summary>
        /// Four levels up from the test assembly's folder is taken as the root that holds TelteLor
        /// and stubs.
        /// </summary>
        static string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location), "../../../.."));

        /// <summary>
        /// Prepares Program as Main does (device folder, its userSettings.xml and help, template and
        /// database lists, head C) and opens the main window on the first template.
        /// </summary>
        public static frmHome Home()
        {
            // The copy and the static set-up run once per run; everything after the if runs on
            // each call and resets the head, the template and the combo box.
            if (!Directory.Exists(Device))
            {
                foreach (string lFile in Directory.GetFiles(Path.Combine(Root, "TelteLor/FlashDisk/TelteLor"), "*", SearchOption.AllDirectories))
                {
                    string lCopy = Device + lFile.Substring(Path.Combine(Root, "TelteLor/FlashDisk/TelteLor").Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(lCopy));
                    File.Copy(lFile, lCopy);
                }
                // These sample files seed the tags that the test readers use; their paths are
                // handed over through BIS_TAG_FILE and RFID3_TAGS below.
                File.Copy(Path.Combine(Root, "stubs/Balluff.RFID/sample-tag.txt"), Path.Combine(Device, "tag.txt"));
                File.Copy(Path.Combine(Root, "stubs/Symbol.RFID3/sample-tags.txt"), Path.Combine(Device, "tags.txt"));
                // DataPath is written to the file before mUserConfig is loaded, so the new Config
                // reads it back.
                new Config(Path.Combine(Device, "userSettings.xml")).setAppSettingValue("DataPath", Device);
                Static("mConfigFiles", Device);
                Static("mUserConfig", new Config(Path.Combine(Device, "userSettings.xml")));
                Static("mHelpPath", Path.Combine(Device, "Help"));
                Program.SavePath = Device;
                foreach (string lName in new string[] { "Part", "Stock" })
                    Program.Templates[lName] = new FileInfo(Path.Combine(Device, "Templates/" + lName + ".xml"));
                Program.Databases["Parts"] = new FileInfo(Path.Combine(Device, "Database/Parts.csv"));
                Program.CurrentTemplate = Path.Combine(Device, "Templates/Part.xml");
                Program.Licensed = true;
            }
            // Set on every call so the readers find the copied tag files, even after another test
            // changed the variables.
            Environment.SetEnvironmentVariable("BIS_TAG_FILE", Path.Combine(Device, "tag.txt"));
            Environment.SetEnvironmentVariable("RFID3_TAGS", Path.Combine(Device, "tags.txt"));
            Program.AppConfig.setAppSettingValue("rfidtype", "c");
            // A new interface is selected only when the current one is not head C, so a test that
            // switched to U or M is put back.
            if (!(Program.Logic.RFID is RFIDInterfaceC))
                Program.Logic.selectRFIDInterface("", false, true);
            Program.Logic.SetTemplate(Path.Combine(Device, "Templates/Part.xml"));
            ComboBox lTemplates = Get<ComboBox>(Program.MainForm, "cmbTemplate");
            // Clearing the selection first makes the next assignment a real change, so the form's
            // selection handler runs even when Part was already selected.
            lTemplates.SelectedIndex = -1;
            lTemplates.SelectedItem = "Part";
            return Program.MainForm;
        }

        static void Static(string aName, object aValue)
        {
            // Looks up a private static field of Program by name; a wrong name gives a null
            // FieldInfo and the call throws.
            typeof(Program).GetField(aName, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, aValue);
        }

        /// <summary>
        /// Answers the windows the next call opens: a timer on this thread hands each open form to
        /// the steps in turn; a step returns true once it has dealt with the form. A modal window
        /// still open after 30 s is closed, so no test hangs.
        /// </summary>
        static void Answer(params Func<Form, bool>[] aSteps)
        {
            // A Windows Forms timer ticks on the UI thread, and the modal loop of a shown dialog
            // keeps pumping its messages, so the steps run while the tested call waits.
            Timer lTimer = new Timer { Interval = 200 };
            int lStep = 0, lTicks = 0;
            lTimer.Tick += delegate
            {
                // 150 ticks of 200 ms give the 30 seconds after which modal windows are closed.
                bool lLate = ++lTicks > 150;
                // Open forms are copied to an array before any step closes one, and reversed so
                // the newest form is offered first.
                foreach (Form lForm in Application.OpenForms.Cast<Form>().Where(x => x.Visible).Reverse().ToArray())
                {
                    if (lLate && lForm.Modal)
                        lForm.Close();
                    else if (lStep < aSteps.Length && aSteps[lStep](lForm))
                        lStep++;
                }
                // The timer stops once every step has succeeded or time is up; a step that never
                // matches keeps it ticking until then.
                if (lStep == aSteps.Length || lLate)
                    lTimer.Stop();
            };
            lTimer.Start();
        }

        /// <summary>
        /// A step for a window of type T.
        /// </summary>
        static Func<Form, bool> On<T>(Func<T, bool> aStep) where T : Form
        {
            // A form of another type is refused, so the step waits for a later form or tick.
            return x => x is T && aStep((T)x);
        }

        /// <summary>
        /// A step that sets up a window of type T and clicks its button aButton.
        /// </summary>
        static Func<Form, bool> Click<T>(string aButton, Action<T> aSetUp) where T : Form
        {
            return On<T>(x =>
            {
                aSetUp(x);
                Get<Button>(x, aButton).PerformClick();
                // Returning true at once marks the step done even if the click leaves the window
                // open.
                return true;
            });
        }

        /// <summary>
        /// A step that notes the title of a message box and closes it.
        /// </summary>
        static Func<Form, bool> Message(List<string> aTitles)
        {
            return x =>
            {
                // Any form whose type is not named MessageBoxForm is left for a later step.
                if (x.GetType().Name != "MessageBoxForm")
                    return false;
                aTitles.Add(x.Text);
                x.Close();
                return true;
            };
        }

        public static T Get<T>(object aObject, string aName)
        {
            // Reads a private instance field by name, such as a form's control; the field must be
            // declared on the object's own type.
            return (T)aObject.GetType().GetField(aName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aObject);
        }

        public static void Call(object aObject, string aName, params object[] aArguments)
        {
            // With no arguments the handler gets the object itself as sender and EventArgs.Empty,
            // the usual event handler pair.
            aObject.GetType().GetMethod(aName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(aObject, aArguments.Length > 0 ? aArguments : new object[] { aObject, EventArgs.Empty });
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
            // Selecting Stock makes the form rebuild the panel and the option lists and store
            // LastTemplate.
            lTemplates.SelectedItem = "Stock";
            Panel lPanel = lHome.pnlDataPanel;
            // Field controls are named optb plus the field name, so counting that prefix gives the
            // fields shown, 7 for Stock.
            Assert.Equal(7, lPanel.Controls.OfType<Control>().Count(x => x.Name.StartsWith("optb")));
            Assert.Equal(new[] { "In stock", "Reserved", "Shipped" }, Program.FieldOptionList.List.Single(x => x.FieldName == "Status").Options.Select(x => x.Name));
            Assert.Equal(Path.Combine(Device, "Templates/Stock.xml"), Program.AppConfig.getAppSettingValue("LastTemplate"));
            lTemplates.SelectedItem = "Part";
            // Back on Part, Batch is shown as an increment box starting at 1000 and Revision as a
            // combo box.
            Assert.IsType<ValidateIncrementbox>(lPanel.Controls["optbBatch"]);
            Assert.Equal("1000", lPanel.Controls["optbBatch"].Text);
            Assert.IsType<ValidateComboBox>(lPanel.Controls["optbRevision"]);
        }

        [Fact]
        public void AnOptionListIsSavedAndOpenedAgainWithItsCommasAndQuotes()
        {
            FieldOptionList lList = new FieldOptionList();
            Assert.True(lList.Initialize(Path.Combine(Device, "Templates/Stock.csv")));
            // The new name holds a comma and quotes and the value holds a comma, so the save and
            // reopen check that both survive the CSV text.
            lList.List[0].Options.Add(new FieldOptionDict("Back, \"held\"", "3,4"));
            string lFile = Path.Combine(Device, "options" + Guid.NewGuid() + ".csv");
            Assert.True(lList.Save(lFile));
            Assert.True(lList.Open(lFile));
            Assert.Equal(new[] { "In stock 0", "Reserved 1", "Shipped 2", "Back, \"held\" 3,4" }, lList.List.Single().Options.Select(x => x.Name + " " + x.Value));
        }

        [Fact]
        public void ReadButtonShowsTheTagInTheFields()
        {
            frmHome lHome = Home();
            // Reads the tag through head C and fills the panel; a green status marks a good read.
            Call(lHome, "btnReadData_Click");
            Panel lPanel = lHome.pnlDataPanel;
            Assert.Equal("PN-100245", lPanel.Controls["optbPartNumber"].Text);
            Assert.Equal("250", lPanel.Controls["optbQuantity"].Text);
            Assert.Equal("Rev 3", lPanel.Controls["optbRevision"].Text);
            Assert.Equal(System.Drawing.Color.Green, Get<PictureBox>(lHome, "picStatus").BackColor);
        }

        [Fact]
        public void WriteAsksThenPutsTheScreenValuesOnTheTagOrRefusesAWrongPassword()
        {
            frmHome lHome = Home();
            // The tag file text is kept so finally can restore it for later tests.
            string lTag = Path.Combine(Device, "tag.txt"), lBefore = File.ReadAllText(lTag);
            Panel lPanel = lHome.pnlDataPanel;
            try
            {
                lPanel.Controls["optbPartNumber"].Text = "PN-999";
                lPanel.Controls["optbQuantity"].Text = "77";
                // The step accepts only the confirmation titled WriteData, and answers Yes by
                // setting its DialogResult.
                Answer(x => x.Text == TelteLor.Properties.Resources.WriteData && (x.DialogResult = DialogResult.Yes) == DialogResult.Yes);
                Call(lHome, "btnWriteData_Click");
                // Whitespace is dropped so offsets count hex digits: PN-999 appears as
                // 504E2D393939 followed by zero padding, and the eight digits from position 64,
                // byte 32, hold 0000004D, which is 77.
                string lWritten = Regex.Replace(File.ReadAllText(lTag), @"\s", "");
                Assert.StartsWith("504E2D393939000000", lWritten);
                Assert.Equal("0000004D", lWritten.Substring(64, 8));
                Assert.Equal(Color.Green, Get<PictureBox>(lHome, "picStatus").BackColor);

                Program.UserConfig.setAppSettingValue("WritePassword", "pw");
                lPanel.Controls["optbQuantity"].Text = "88";
                // With a write password set, the password window is given a wrong entry; the only
                // message is InvalidPassword and the tag file stays as written above.
                Answer(Click<frmPassword>("btnOK", x => Get<TextBox>(x, "tbPassword").Text = "xx"));
                Assert.Equal(TelteLor.Properties.Resources.InvalidPassword + "\n", ViewTests.Messages(() => Call(lHome, "btnWriteData_Click")));
                Assert.Equal(lWritten, Regex.Replace(File.ReadAllText(lTag), @"\s", ""));
            }
            finally
            {
                // The empty password and the saved tag text are put back for later tests.
                Program.UserConfig.setAppSettingValue("WritePassword", "");
                File.WriteAllText(lTag, lBefore);
            }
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
            // The Parts database is read against the Part template, and the file holds five
            // records.
            ArrayList lDatabase = lLogic.ReadDBCSV(lLogic.TemplateHolder, Program.GetDatabaseFromName("Parts"), false);
            Assert.Equal(5, lDatabase.Count);
            // A condition may be a range such as 100 - 300, a comparison, or a pattern; PN-10024#
            // finds PN-100245 and PN-100246, and pn-2* matches in spite of case.
            ArrayList lFound = lLogic.performQuery(lDatabase, aField1, aParam1, aField2, aParam2, aLogic1, aField3, aParam3, aLogic2);
            // Part numbers are sorted so the result does not depend on record order.
            Assert.Equal(aExpected, string.Join(" ", lFound.Cast<DataHolder>().Select(x => Value(x, "Part Number")).OrderBy(x => x)));
        }

        [Fact]
        public void ADatabaseOfAnotherTemplateIsRefused()
        {
            Home();
            AppLogic lLogic = Program.Logic;
            DataHolder lStock = lLogic.SetTemplate(Path.Combine(Device, "Templates/Stock.xml"));
            // The Parts file does not fit the Stock template, so nothing is returned and
            // ReadErrorMsg gives the reason.
            Assert.Empty(lLogic.ReadDBCSV(lStock, Program.GetDatabaseFromName("Parts"), false));
            Assert.Equal(TelteLor.Properties.Resources.DatabaseTemplateNotMatch, lLogic.ReadErrorMsg);
        }

        [Theory]
        [InlineData(".csv")]
        [InlineData(".xml")]
        public void ARecordIsSavedAndOpenedAgainAndAnotherTemplatesFileIsRefused(string aType)
        {
            frmHome lHome = Home();
            AppLogic lLogic = Program.Logic;
            int lFiles = Directory.GetFiles(Device).Length;
            // The first titled modal window that is not a message box, the file dialog, is
            // cancelled, so no file may appear.
            Answer(x => x.Modal && x.GetType().Name != "MessageBoxForm" && x.Text.Length > 0 && (x.DialogResult = DialogResult.Cancel) == DialogResult.Cancel);
            Call(lHome, aType == ".csv" ? "btnFilesSave_Click" : "bntFilesExport_Click");
            Assert.Equal(lFiles, Directory.GetFiles(Device).Length);

            string lFile = Path.Combine(Device, "record" + Guid.NewGuid() + aType);
            lLogic.DataHolder.GetField("Part Number").SetItem("value", "PN-777");
            lLogic.DataHolder.GetField("Quantity").SetItem("value", "42");
            Assert.True(aType == ".csv" ? lLogic.SaveCSVFile(lFile, false) : lLogic.SaveFile(lFile));
            lLogic.SetTemplate(Path.Combine(Device, "Templates/Part.xml"));
            Assert.True(aType == ".csv" ? lLogic.OpenCSVFile(lFile) : lLogic.OpenFile(lFile));
            Assert.Equal("PN-777", Value(lLogic.DataHolder, "Part Number"));
            Assert.Equal("42", Value(lLogic.DataHolder, "Quantity"));
            // Saving to a folder path fails and returns false.
            Assert.False(aType == ".csv" ? lLogic.SaveCSVFile(Device, false) : lLogic.SaveFile(Device));
            if (aType == ".csv")
            {
                // Renaming the Quantity column and changing 42 to 43 gives a file the template
                // refuses, and the loaded value stays 42.
                File.WriteAllText(lFile, File.ReadAllText(lFile).Replace("Quantity", "Count").Replace(",42,", ",43,"));
                Assert.False(lLogic.OpenCSVFile(lFile));
                Assert.Equal("42", Value(lLogic.DataHolder, "Quantity"));
            }

            lLogic.SetTemplate(Path.Combine(Device, "Templates/Stock.xml"));
            // A record of the Part template is refused once Stock is the template.
            Assert.False(aType == ".csv" ? lLogic.OpenCSVFile(lFile) : lLogic.OpenFile(lFile));
            Assert.NotEqual("", lLogic.ReadErrorMsg);
        }

        [Fact]
        public void TheHeadIsChosenAtFirstStartAndChangedFromAbout()
        {
            Home();
            string lAppConfig = Path.Combine(Program.AppPath, "AppConfig.xml");
            // An empty rfidtype makes the new AppLogic ask for a head, and the first step picks M.
            Program.AppConfig.setAppSettingValue("rfidtype", "");
            try
            {
                Answer(Click<frmSelectType>("btnOK", x => Get<RadioButton>(x, "radM").Checked = true));
                AppLogic lLogic = new AppLogic(Program.CurrentTemplate);
                Assert.IsType<RFIDInterfaceM>(lLogic.RFID);
                Assert.Equal("Part", lLogic.TemplateHolder.Name);
                Assert.Equal("m", new Config(lAppConfig).getAppSettingValue("rfidtype"));

                List<string> lTitles = new List<string>();
                // Changing the head from About asks again and then shows exactly one message box.
                Answer(Click<frmSelectType>("btnOK", x => Get<RadioButton>(x, "radU").Checked = true), Message(lTitles));
                Call(new About(), "btnChangeHead_Click");
                Assert.Equal("u", new Config(lAppConfig).getAppSettingValue("rfidtype"));
                Assert.Single(lTitles);
            }
            finally
            {
                // Home puts head C back for later tests.
                Home();
            }
        }

        [Fact]
        public void OnHeadUAReadWithoutEPCScansAndThePickedTagIsReadNext()
        {
            frmHome lHome = Home();
            List<string> lScanned = new List<string>();
            try
            {
                Program.AppConfig.setAppSettingValue("rfidtype", "u");
                // This switches to head U with Stock; an empty EPC number makes the read button
                // open the scan window.
                Program.Logic.selectRFIDInterface(Path.Combine(Device, "Templates/Stock.xml"), false, true);
                Program.Logic.EPCNumber = "";
                lHome.LoadDataHolder(Program.Logic.DataHolder, true);
                Answer(Click<frmUHFScan>("btnReadData", x => { }),
                    On<frmUHFScan>(x =>
                    {
                        DataTable lTable = Get<DataGrid>(x, "dgScanData").DataSource as DataTable;
                        // Waits until at least three tags are listed and the first has been seen
                        // twice, so the scan has run more than once.
                        if (lTable == null || lTable.Rows.Count < 3 || (int)lTable.Rows[0]["Count"] < 2)
                            return false;
                        // The characters from index 20 on are the last four of the 24-digit tag
                        // ID, e.g. 0102.
                        lScanned.AddRange(lTable.Rows.Cast<DataRow>().Select(r => r["TagID"].ToString().Substring(20)));
                        Get<Button>(x, "btnStopScan").PerformClick();
                        return true;
                    }),
                    On<frmUHFScan>(x =>
                    {
                        // The pick is made only once the scan thread field is null, that is after
                        // the stop has taken effect.
                        if (Get<object>(x, "mReadThread") != null)
                            return false;
                        Get<DataGrid>(x, "dgScanData").CurrentRowIndex = 1;
                        Call(x, "dgScanData_Click");
                        return true;
                    }));
                Call(lHome, "btnReadData_Click");
                Panel lPanel = lHome.pnlDataPanel;
                Assert.Equal(new[] { "0101", "0102", "0103" }, lScanned);
                // Row 1 was picked, so its tag ID became the EPC number, and the second read then
                // reads that tag's data.
                Assert.Equal("30395DFA8312A4C000000102", lPanel.Controls["optbEPCNum"].Text);
                Call(lHome, "btnReadData_Click");
                Assert.Equal("BOLT-M8X30", lPanel.Controls["optbPartNumber"].Text);
                Assert.Equal("500", lPanel.Controls["optbQuantity"].Text);
                Assert.Equal("B2-11", lPanel.Controls["optbLocation"].Text);
            }
            finally
            {
                Home();
            }
        }

        [Fact]
        public void AScannedBarcodeFillsTheFocusedFieldAndThoseAfterItOrWarns()
        {
            frmHome lHome = Home();
            Panel lPanel = lHome.pnlDataPanel;
            List<string> lTitles = new List<string>();
            // The form is shown so that Focus can take effect.
            lHome.Show();
            try
            {
                lPanel.Controls["optbDate"].Focus();
                // The scan fills the focused field and then the fields after it: the text splits
                // into 20240315 for Date and the rest for Location.
                Call(lHome, "BarcodeReadEvent", (object)new[] { "20240315Bay 12 Shelf C" });
                Assert.Equal("20240315", lPanel.Controls["optbDate"].Text);
                Assert.Equal("Bay 12 Shelf C", lPanel.Controls["optbLocation"].Text);
                Answer(Message(lTitles));
                lPanel.Controls["optbLocation"].Focus();
                Call(lHome, "BarcodeReadEvent", (object)new[] { "Bay 3 Shelf A, row 2" });
                // Location keeps its first 16 characters, and one BarcodeRead message warns that
                // the rest did not fit.
                Assert.Equal("Bay 3 Shelf A, r", lPanel.Controls["optbLocation"].Text);
                Assert.Equal(new[] { TelteLor.Properties.Resources.BarcodeRead }, lTitles);
            }
            finally
            {
                lHome.Hide();
            }
        }

        [Fact]
        public void PartQueryReadsTheTagAndListsTheMatchingFields()
        {
            frmHome lHome = Home();
            Get<ComboBox>(lHome, "cmbPQueryField1").SelectedItem = "Part Number";
            Get<ComboBox>(lHome, "cmbPQueryField2").SelectedItem = "Quantity";
            Get<TextBox>(lHome, "txtPQueryField1").Text = "PN-10024#";
            // The query reads the tag and lists the named fields only when both conditions match;
            // the tag's Quantity of 250 is above 100.
            Get<TextBox>(lHome, "txtPQueryField2").Text = ">100";
            Call(lHome, "btnPQueryRead_Click");
            Assert.Equal(new object[] { "Part Number: PN-100245", "Quantity: 250" }, Get<ListBox>(lHome, "lstPQueryResults").Items.Cast<object>());
            Assert.Equal(Color.Green, Get<PictureBox>(lHome, "picPQueryStatus").BackColor);
            // With <100 the tag no longer matches, so the list is empty and the status turns red.
            Get<TextBox>(lHome, "txtPQueryField2").Text = "<100";
            Call(lHome, "btnPQueryRead_Click");
            Assert.Empty(Get<ListBox>(lHome, "lstPQueryResults").Items);
            Assert.Equal(Color.Red, Get<PictureBox>(lHome, "picPQueryStatus").BackColor);
        }

        [Fact]
        public void DatabaseSearchAsksItsPasswordListsTheMatchesAndLoadsOne()
        {
            frmHome lHome = Home();
            ListBox lResults = Get<ListBox>(lHome, "lstDBResults");
            List<string> lTitles = new List<string>();
            Program.UserConfig.setAppSettingValue("DBPassword", "db");
            try
            {
                Get<ComboBox>(lHome, "cmbDBQueryDatabase").SelectedItem = "Parts";
                Get<ComboBox>(lHome, "cmbDBQueryField1").SelectedItem = "Quantity";
                Get<TextBox>(lHome, "txtDBQueryField1").Text = ">600";
                // A wrong database password shows one DBQuery message and lists nothing.
                Answer(Click<frmPassword>("btnOK", x => Get<TextBox>(x, "tbPassword").Text = "xx"), Message(lTitles));
                Call(lHome, "btnDBQuerySearch_Click");
                Assert.Equal(new[] { TelteLor.Properties.Resources.DBQuery }, lTitles);
                Assert.Empty(lResults.Items);

                Answer(Click<frmPassword>("btnOK", x => Get<TextBox>(x, "tbPassword").Text = "db"));
                Call(lHome, "btnDBQuerySearch_Click");
                // Each hit shows the first query field and its value; >600 matches 800 and 640.
                Assert.Equal(new object[] { "Quantity: 800", "Quantity: 640" }, lResults.Items.Cast<object>());
                Assert.Equal("2 Results found", Get<Label>(lHome, "lblDBQueryNumFound").Text);
                lResults.SelectedIndex = 1;
                // Loading the second hit switches to the first tab and shows that record in the
                // fields.
                Call(lHome, "btnDBQueryLoad_Click");
                Assert.Equal(0, Get<TabControl>(lHome, "tabMain").SelectedIndex);
                Assert.Equal("PN-200311", lHome.pnlDataPanel.Controls["optbPartNumber"].Text);
                Assert.Equal("Bay 3 Shelf B", lHome.pnlDataPanel.Controls["optbLocation"].Text);

                // With mReadBeforeQuery set, the same search on Part Number returns only the
                // record of the tag just read, PN-100245.
                Static("mReadBeforeQuery", true);
                Get<ComboBox>(lHome, "cmbDBQueryField1").SelectedItem = "Part Number";
                Answer(Click<frmPassword>("btnOK", x => Get<TextBox>(x, "tbPassword").Text = "db"));
                Call(lHome, "btnDBQuerySearch_Click");
                Assert.Equal(new object[] { "Part Number: PN-100245" }, lResults.Items.Cast<object>());
            }
            finally
            {
                // Both settings are put back as Home expects them.
                Static("mReadBeforeQuery", false);
                Program.UserConfig.setAppSettingValue("DBPassword", "");
            }
        }

        [Fact]
        public void OnHeadUEPCInTheFirstDatabaseFieldTakesTheTagID()
        {
            frmHome lHome = Home();
            try
            {
                Program.AppConfig.setAppSettingValue("rfidtype", "u");
                Program.Logic.selectRFIDInterface(Path.Combine(Device, "Templates/Part.xml"), false, true);
                Program.Logic.EPCNumber = "30395DFA8312A4C000000102";
                lHome.LoadDataHolder(Program.Logic.DataHolder, true);
                ComboBox lDatabases = Get<ComboBox>(lHome, "cmbDBQueryDatabase"), lField1 = Get<ComboBox>(lHome, "cmbDBQueryField1");
                // Clearing and reselecting Parts makes the form refill its field lists under head
                // U.
                lDatabases.SelectedIndex = -1;
                lDatabases.SelectedItem = "Parts";
                lField1.SelectedIndex = 1;
                Assert.Equal(1, lField1.SelectedIndex);
                // Choosing the first database field fills its text box with the current EPC
                // number.
                Assert.Equal("30395DFA8312A4C000000102", Get<TextBox>(lHome, "txtDBQueryField1").Text);
            }
            finally
            {
                Home();
            }
        }

        [Fact]
        public void DataLoggingAppendsEachReadToOneFileAndSingleTagLoggingWritesOneFileEach()
        {
            frmHome lHome = Home();
            string lLogs = Path.Combine(Device, "logs");
            Program.SavePath = lLogs;
            try
            {
                // With data logging on, both reads go to one file: a header line plus one line per
                // read, three in all.
                Get<CheckBox>(lHome, "chkDataLogging").CheckState = CheckState.Checked;
                Call(lHome, "btnReadData_Click");
                Call(lHome, "btnReadData_Click");
                string lLog = Directory.GetFiles(lLogs).Single();
                Assert.Equal(3, File.ReadAllLines(lLog).Length);
                Assert.StartsWith("Timestamp,Part Number,", File.ReadAllLines(lLog)[0]);

                Get<CheckBox>(lHome, "chkSingleTagLoggin").CheckState = CheckState.Checked;
                // The two logging modes exclude each other, so checking single-tag logging
                // unchecks data logging.
                Assert.False(Get<CheckBox>(lHome, "chkDataLogging").Checked);
                Call(lHome, "btnReadData_Click");
                // The one second pause keeps the two single-tag files apart; each holds a header
                // and one read.
                Thread.Sleep(1000);
                Call(lHome, "btnReadData_Click");
                // The data log sorts first with its three lines, followed by the two single-tag
                // files of two lines each.
                Assert.Equal(new[] { 3, 2, 2 }, Directory.GetFiles(lLogs).OrderBy(x => x == lLog ? 0 : 1).Select(x => File.ReadAllLines(x).Length));
            }
            finally
            {
                Get<CheckBox>(lHome, "chkSingleTagLoggin").CheckState = CheckState.Unchecked;
                Program.SavePath = Device;
            }
        }

        [Fact]
        public void StartChecksTheLicenceAndShowsTheLastTemplate()
        {
            Home();
            Form lOld = Program.MainForm;
            // Every non-constant static of Program is saved so that finally can put back whatever
            // Main changes.
            FieldInfo[] lStatics = typeof(Program).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Where(x => !x.IsLiteral).ToArray();
            object[] lSaved = lStatics.Select(x => x.GetValue(null)).ToArray();
            List<string> lSeen = new List<string>();
            Program.AppConfig.setAppSettingValue("LastTemplate", Path.Combine(Device, "Templates/Stock.xml"));
            try
            {
                // Main's windows are answered in order: the registration window is closed, the
                // message box that follows is noted, and then the new main window's template and
                // field count are recorded before it is closed.
                Answer(On<frmRegistration>(x => { x.Close(); return true; }), Message(lSeen), On<frmHome>(x =>
                {
                    // The main window left over from Home is skipped, so only the one Main opens
                    // counts.
                    if (x == lOld)
                        return false;
                    lSeen.Add(Get<ComboBox>(x, "cmbTemplate").SelectedItem + " " + x.pnlDataPanel.Controls.OfType<Control>().Count(c => c.Name.StartsWith("optb")));
                    x.Close();
                    return true;
                }));
                typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] });
                // The message box had an empty title, and Main opened on the saved LastTemplate,
                // Stock, with its 7 fields; closing registration left the program unlicensed.
                Assert.Equal(new[] { "", "Stock 7" }, lSeen);
                Assert.False(Program.Licensed);
                Assert.True(File.Exists(Path.Combine(Program.HelpPath, "TelteLor-Help.html")));
            }
            finally
            {
                // Each static gets back the value read before Main ran.
                for (int i = 0; i < lStatics.Length; i++)
                    lStatics[i].SetValue(null, lSaved[i]);
            }
        }

        [Fact]
        public void ClosingTheMainWindowReleasesTheTriggers()
        {
            Home();
            string lTriggers = Path.Combine(Device, "triggers"), lOld = Environment.GetEnvironmentVariable("TRIGGER_DIR");
            Directory.CreateDirectory(lTriggers);
            // Set before the form is built, so the new frmHome takes its triggers from this
            // folder.
            Environment.SetEnvironmentVariable("TRIGGER_DIR", lTriggers);
            frmHome lHome = new frmHome(Program.Logic);
            try
            {
                // The new form's splash window is closed before the form is shown.
                Get<Form>(lHome, "mSplash").Close();
                lHome.Show();
                Press(lTriggers);
                // A press while the window is open reads the tag and turns the status green.
                Assert.Equal(Color.Green, Get<PictureBox>(lHome, "picStatus").BackColor);
                // Resetting the template empties the record, so any read after closing would show
                // up in Part Number.
                Program.Logic.SetTemplate(Path.Combine(Device, "Templates/Part.xml"));
                // A press after closing must not read: Part Number stays empty, which shows that
                // closing released the trigger.
                lHome.FormClosed += delegate { Press(lTriggers); };
                lHome.Close();
                Assert.Equal("", Value(Program.Logic.DataHolder, "Part Number"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TRIGGER_DIR", lOld);
                Home();
            }
        }

        /// <summary>
        /// Presses the read trigger and lets the window handle what comes of it.
        /// </summary>
        static void Press(string aTriggers)
        {
            // The file named after the trigger holds a down followed by an up.
            File.WriteAllText(Path.Combine(aTriggers, "TelteLor Read"), "down\nup\n");
            // Two seconds of pumped messages let the read finish and its results reach the form.
            for (int i = 0; i < 20; i++)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }
        }
    }
}
