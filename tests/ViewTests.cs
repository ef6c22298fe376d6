/*
 * Checks the program's WinForms views on the state that ProgramTests.Home() prepares. It covers
 * layout rules for each form and control, settings screens saving to their files, the clear-tag
 * job writing zeros through the head, field validation and the About box. Messages captures
 * message boxes by closing them from a timer and returning their texts. Private handlers and
 * fields are reached by reflection, through Member and the Get and Call helpers of ProgramTests.
 * OnHeadU swaps in a UHF head for views that need one and always puts the program's head back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Common;
using RFID;
using TelteLor;
using Xunit;
using static Tests.ProgramTests;

namespace Tests
{
    /// <summary>
    /// The views laid out from their resources, and the jobs they carry, on the program as
    /// ProgramTests.Home() prepares it.
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// Covers non-public instance members, used to read Mono's private fields and to call
        /// private handlers.
        /// </summary>
        const BindingFlags Member = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Runs aAction, closing each message box it shows (Mono's MessageBoxForm) from a timer
        /// ticking in the box's own loop; returns their texts, one per line.
        /// </summary>
        public static string Messages(Action aAction)
        {
            string lTexts = "";
            using (Timer lTimer = new Timer { Interval = 100 })
            {
                lTimer.Tick += delegate
                {
                    // ToList takes a copy, because Close changes Application.OpenForms while the
                    // loop runs.
                    foreach (Form lBox in Application.OpenForms.Cast<Form>().Where(x => x.GetType().Name == "MessageBoxForm").ToList())
                    {
                        // msgbox_text is the private field of MessageBoxForm that holds the text.
                        // Each box adds one line ending in a newline.
                        lTexts += lBox.GetType().GetField("msgbox_text", Member).GetValue(lBox) + "\n";
                        lBox.Close();
                    }
                };
                lTimer.Start();
                aAction();
            }
            return lTexts;
        }

        /// <summary>
        /// Runs aAction with head U on the stand-in reader in place of the program's head.
        /// </summary>
        static T OnHeadU<T>(Func<T> aAction)
        {
            // The program's head is kept here so that finally restores it even when aAction
            // throws.
            RFIDInterface lHead = Program.Logic.RFID;
            Program.Logic.RFID = new RFIDInterfaceU(new Config(), true);
            try
            {
                return aAction();
            }
            finally
            {
                Program.Logic.RFID = lHead;
            }
        }

        static IEnumerable<Control> All(Control aControl)
        {
            // Goes depth first: each child is followed by all of its descendants before the next
            // child.
            return aControl.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        static bool Shown(Control aControl)
        {
            // Visible also depends on the parents being shown, but the private field holds only
            // the control's own setting.
            return (bool)typeof(Control).GetField("is_visible", Member).GetValue(aControl);
        }

        /// <summary>
        /// Every shown, named control has a size, lies inside its parent (unless the parent
        /// scrolls), overlaps no sibling and shows its whole text. Pictures are blank backdrops;
        /// unnamed controls are the inner parts of composite controls.
        /// </summary>
        [Theory]
        [InlineData(typeof(frmHome))]
        [InlineData(typeof(frmRegistration))]
        [InlineData(typeof(frmSelectType))]
        [InlineData(typeof(frmPassword))]
        [InlineData(typeof(frmClearTag))]
        [InlineData(typeof(Splash))]
        [InlineData(typeof(About))]
        [InlineData(typeof(ctrlRFIDSettingsC))]
        [InlineData(typeof(ctrlRFIDSettingsM))]
        [InlineData(typeof(ctrlRFIDSettingsU))]
        public void EachViewIsLaidOutFromItsResources(Type aView)
        {
            frmHome lHome = Home();
            Func<Control> lMake = () => (Control)Activator.CreateInstance(aView);
            // frmHome is the form Home returns. ctrlRFIDSettingsU is built with head U in place,
            // and every other view is built directly.
            Control lView = aView == typeof(frmHome) ? lHome : aView == typeof(ctrlRFIDSettingsU) ? OnHeadU(lMake) : lMake();
            // A minimum of 200 by 80 catches a view whose resources gave it no size.
            Assert.True(lView.Width >= 200 && lView.Height >= 80, aView.Name);
            Assert.All(All(lView).OfType<ButtonBase>(), x => Assert.NotEqual("", x.Text));
            // A TabControl is skipped as a parent, because its pages share one area and would
            // count as overlapping.
            foreach (Control lParent in new[] { lView }.Concat(All(lView)).Where(x => !(x is TabControl)))
            {
                List<Control> lChildren = lParent.Controls.Cast<Control>().Where(x => x.Name != "" && Shown(x) && !(x is PictureBox)).ToList();
                foreach (Control lChild in lChildren)
                {
                    string lName = lParent.Name + "." + lChild.Name;
                    Assert.True(lChild.Width > 0 && lChild.Height > 0, lName + " has no size");
                    // Child bounds are in the parent's client coordinates, so Contains checks that
                    // the whole child fits. A parent with AutoScroll may hold children beyond its
                    // edge.
                    Assert.True((lParent as ScrollableControl)?.AutoScroll == true || lParent.ClientRectangle.Contains(lChild.Bounds), lName + " lies outside its parent");
                    Assert.False(lChildren.Any(x => x != lChild && x.Bounds.IntersectsWith(lChild.Bounds)), lName + " overlaps another control");
                    if (lChild is Label || lChild is ButtonBase)
                        Assert.True(TextRenderer.MeasureText(lChild.Text, lChild.Font, System.Drawing.Size.Empty, TextFormatFlags.NoPadding).Width + (lChild is CheckBox || lChild is RadioButton ? 20 : 0) <= lChild.Width, lName + " cuts its text");
                }
            }
        }

        [Fact]
        public void HeadCSettingsAreShownFromAndSavedToItsFile()
        {
            Home();
            // The value is set before the control is built, so the combo box must show it on load.
            Program.RFIDConfig.setAppSettingValue("readtimeout", "10");
            try
            {
                ctrlRFIDSettingsC lSettings = new ctrlRFIDSettingsC();
                ComboBox lTimeout = Get<ComboBox>(lSettings, "cmbReadTimeout");
                Assert.Equal("10", lTimeout.Text);
                // Index 3 selects the timeout that the file must then hold as 15.
                lTimeout.SelectedIndex = 3;
                Call(lSettings, "btnSave_Click");
                // A fresh Config read from the same path shows the value reached the file, not
                // only memory.
                Assert.Equal("15", new Config(Program.RFIDConfig.Path).getAppSettingValue("readtimeout"));
            }
            finally
            {
                Program.RFIDConfig.setAppSettingValue("readtimeout", "5");
            }
        }

        [Fact]
        public void ABadEntryOnHeadUSettingsIsNamedAndNothingSaved()
        {
            Home();
            string lShown = OnHeadU(() =>
            {
                ctrlRFIDSettingsU lSettings = new ctrlRFIDSettingsU();
                // 300 is below the range 500 - 3000, so saving shows the range message followed by
                // NotSaved.
                Get<ComboBox>(lSettings, "cmbTransmitPower").Text = "300";
                return Messages(() => Call(lSettings, "btnSaveU_Click"));
            });
            Assert.Equal("Transmit Power " + TelteLor.Properties.Resources.ValidateMustBeInRange + " 500 - 3000 \n" + TelteLor.Properties.Resources.NotSaved + "\n", lShown);
        }

        [Theory]
        [InlineData("4", "ClearTagSuccess")]
        [InlineData("0", "ClearTagBytesZero")]
        [InlineData("", "ClearTagEnterBytes")]
        public void ClearTagWritesZeroBytesThroughTheHead(string aBytes, string aMessage)
        {
            Home();
            string lTag = Path.GetTempFileName();
            // tag.txt from Device is copied, so this test's writes never touch the original.
            File.Copy(Path.Combine(Device, "tag.txt"), lTag, true);
            Environment.SetEnvironmentVariable("BIS_TAG_FILE", lTag);
            // Whitespace is removed so the hex can be compared as one string.
            string lBefore = Regex.Replace(File.ReadAllText(lTag), @"\s", "");
            frmClearTag lClear = new frmClearTag();
            Get<TextBox>(lClear, "txtBytes").Text = aBytes;
            Assert.Equal(TelteLor.Properties.Resources.ResourceManager.GetString(aMessage) + "\n", Messages(() => Call(lClear, "btnClear_Click")));
            // Clearing four bytes leaves eight hex zeros at the start. For 0 or an empty entry the
            // file must stay unchanged.
            string lZeros = aBytes == "4" ? "00000000" : "";
            Assert.Equal(lZeros + lBefore.Substring(lZeros.Length), Regex.Replace(File.ReadAllText(lTag), @"\s", ""));
            File.Delete(lTag);
        }

        [Theory]
        [InlineData("ascii", 4, false, "ABCDE", "ValidateTextTooLong", " 4")]
        [InlineData("int", 1, true, "200", "ValidateLessThan", " 127")]
        [InlineData("int", 2, false, "12x", "ValidateMustBeNumeric", "")]
        [InlineData("hex", 2, false, "12G4", "ValidateHexBadCharacters", "")]
        [InlineData("bcd", 2, false, "12A", "ValidateBCDCharacterInvalid", " 'A'")]
        [InlineData("int", 2, false, "300", null, null)]
        public void AFieldValueThatDoesNotFitIsNamedInAMessage(string aCode, int aLength, bool aSigned, string aText, string aMessage, string aDetail)
        {
            // Each case gives a format code, a length and a signedness. For example, a signed
            // length of 1 allows at most 127, so 200 is rejected.
            ValidateTextbox lBox = new ValidateTextbox { FormatType = aCode, FormatLength = aLength, Signed = aSigned, Text = aText };
            // OnLostFocus is not public, so it is invoked by reflection to run the check made when
            // focus leaves the box.
            string lShown = Messages(() => typeof(ValidateTextbox).GetMethod("OnLostFocus", Member).Invoke(lBox, new object[] { EventArgs.Empty }));
            if (aMessage == null)
                Assert.Equal("", lShown);
            else
                Assert.Contains(" " + TelteLor.Properties.Resources.ResourceManager.GetString(aMessage) + aDetail + ". ", lShown);
        }

        [Fact]
        public void AboutShowsVersionHeadAndActivation()
        {
            Home();
            About lAbout = new About();
            lAbout.updateDisplay();
            Assert.Equal(typeof(Program).Assembly.GetName().Version.ToString(), Get<Label>(lAbout, "lblVersion").Text);
            Assert.Equal(Program.Logic.RFID.GetDLLVersion(), Get<Label>(lAbout, "lblDllVersion").Text);
            // With the head that Home prepares, the head type must read as ZENTAVIO followed by C.
            Assert.Equal(TelteLor.Properties.Resources.ZENTAVIO + " C", Get<Label>(lAbout, "lblHeadType").Text);
            Assert.Equal("Not activated", Get<Label>(lAbout, "lblActivation").Text);
        }
    }
}
