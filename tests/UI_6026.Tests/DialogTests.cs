/*
 * Tests the 6026 dialog end to end: each test builds a CIO around an in-memory Module6026, opens
 * the dialog through UI_6026.Execute and checks the controls and the module's state. Run drives
 * every test, with a WinForms timer whose ticks are handled while Execute runs the dialog. Steps
 * run one per monitor pass: a step waits until the monitor has written txtAI0 again, so module
 * changes made in one step are on screen for the next. Failures are kept and rethrown after the
 * dialog has closed. Parallel runs are disabled because the tests share the static EventCenter
 * events and Application.OpenForms.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using IOModule;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LANNOTRA.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Module with 2 DI, 4 AI and 2 AO channels; the protocol answers 1 for higher channels.
        /// The device starts with AI type 0x08, AO type 0x33 and every AI enabled (0xFFFF).
        /// </summary>
        static CIO NewIO()
        {
            CIO io = new CIO();
            io.module = new CModule { ID = "6026", Aliases = "Mod", Firmware = 0x107, diCh = 2, aiCh = 4, aoCh = 2 };
            io.device = new Module6026();
            return io;
        }

        // opens the dialog through the plug-in and runs each step on a tick while it is open, then closes it;
        // the monitor writes txtAI0 (an enabled channel) on each pass, so a step waits until it has again
        static void Run(CIO io, bool offline, params Action<Form>[] steps)
        {
            // An exception thrown inside a tick handler would escape into the dialog's message
            // loop, so it is kept here and rethrown with its own stack once Execute has returned.
            Exception failure = null;
            // next is the index of the step to run. ticks counts only ticks that find the form
            // open; at 100 ticks (about 5 s at 50 ms) the dialog is closed even if steps remain.
            int next = 0, ticks = 0;
            // A System.Windows.Forms.Timer ticks on the UI thread, so steps can read and set
            // controls directly.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Null before the dialog is shown and after it closes; such ticks do nothing.
                Form form = Application.OpenForms.OfType<frmUI6026>().FirstOrDefault();
                if (form == null)
                    return;
                // A non-empty txtAI0 means the monitor has written it since it was last cleared.
                // This needs channel 0 enabled and readable, so every test leaves bit 0 of
                // aiEnable set.
                if (Text(form, "txtAI0") != "")
                {
                    // On failure next jumps to the end, so this same tick stops the timer and
                    // closes the form.
                    try { steps[next++](form); }
                    catch (Exception ex) { failure = ex; next = steps.Length; }
                    // Clearing makes the next step wait for a fresh pass. For example, SetDI(2) in
                    // one step shows up in lbDIL0 only when the following step runs.
                    Get<Label>(form, "txtAI0").Text = "";
                }
                // With no steps, next already equals steps.Length (0), so the first tick that
                // finds the form closes it.
                if (next == steps.Length || ++ticks == 100)
                {
                    timer.Stop();
                    form.Close();
                }
            };
            timer.Start();
            new UI_6026().Execute(io, offline);
            timer.Dispose();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            // Fails when the tick limit ran out, or the form never appeared, before every step had
            // run.
            Assert.Equal(steps.Length, next);
        }

        /// <summary>
        /// Searches the whole control tree by Name. It throws when no control has that name ([0] on
        /// an empty array) or the control is of another type.
        /// </summary>
        static T Get<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static string Text(Form form, string name)
        {
            return Get<Control>(form, name).Text;
        }

        /// <summary>
        /// PerformClick raises Click only when the button can be selected, which needs it visible
        /// and enabled. A button on a tab page that is not shown is not visible, so its page is
        /// selected first. Clicking a disabled button does nothing.
        /// </summary>
        static void Click(Form form, string name)
        {
            Button button = Get<Button>(form, name);
            Get<TabControl>(form, "tabMain").SelectedTab = (TabPage)button.Parent;
            button.PerformClick();
        }

        #region Build and start

        [Fact]
        public void OpensWithWhatItRead()
        {
            CIO io = NewIO();
            io.FF = io.device.FF = 2;
            io.device.aiType[1] = 0x2A;
            io.device.tempOffset[1] = -5;
            // 0xD is binary 1101: channels 0, 2 and 3 enabled, channel 1 off.
            io.device.aiEnable = 0xD;
            io.device.aoType[0] = 0x30;
            io.device.aoSlew[0] = 4;
            Run(io, false, form =>
            {
                Assert.Equal("Mod Firmware[0107]", form.Text);
                Assert.Equal("[08] -10~+10 V", Text(form, "cboAIT0"));
                Assert.Equal("[2A] -50~+150 C", Text(form, "cboAIT1"));
                Assert.True(Get<CheckBox>(form, "ck0").Checked);
                Assert.False(Get<CheckBox>(form, "ck1").Checked);
                // The offset is kept in tenths, so -5 is shown as -0.5.
                Assert.Equal("-0.5", Text(form, "txtOff1"));
                // Only type 2A channels get working offset buttons: channel 1 is 2A, channel 0
                // keeps 0x08.
                Assert.True(Get<Button>(form, "bdown1").Enabled);
                Assert.False(Get<Button>(form, "bup0").Enabled);
                Assert.Equal("Type [30]  Slew 4", Text(form, "lbAOType0"));
                Assert.Equal(0, Get<ComboBox>(form, "cboDataFormat").SelectedIndex);
                // Four pages with ifDebug 0; the theory below expects the Event page, as a fifth,
                // only with ifDebug 1.
                Assert.Equal(4, Get<TabControl>(form, "tabMain").TabCount);
            });
        }

        /// <summary>
        /// First row: offline, so the title has no firmware. Second row: remote with an online
        /// link, and it still expects the [Offline Configuration] suffix and the longer button
        /// text.
        /// </summary>
        [Theory]
        [InlineData(true, false, 0, "Mod [Offline Configuration]", "Setting", 4)]
        [InlineData(false, true, 1, "Mod Firmware[0107] [Offline Configuration]", "Write Configurations to I/O Module", 5)]
        public void TitleButtonAndPagesFollowTheLink(bool offline, bool remote, int debug, string title, string button, int pages)
        {
            CIO io = NewIO();
            io.isOffline = offline;
            io.isRemote = remote;
            io.ifDebug = debug;
            Run(io, offline, form =>
            {
                Assert.Equal(title, form.Text);
                Assert.Equal(button, Text(form, "btnSetting"));
                Assert.Equal(pages, Get<TabControl>(form, "tabMain").TabCount);
            });
        }

        [Fact]
        public void FailureInsideExecuteReachesEventCenter()
        {
            CIO io = NewIO();
            // A null device makes the dialog's load fail; its message is expected at
            // ExceptionEvent.
            io.device = null;
            string raised = string.Empty;
            EventCenter.ExceptionHandler handler = (message, title) => raised += message + "|";
            EventCenter.ExceptionEvent += handler;
            // Run with no steps: the dialog, if it opens, closes on the first tick that finds it.
            try { Run(io, false); }
            finally
            {
                // The events are static, so the handler is removed and any dialog left open is
                // closed; otherwise a later Run could pick up this form.
                EventCenter.ExceptionEvent -= handler;
                foreach (Form form in Application.OpenForms.OfType<frmUI6026>().ToArray())
                    form.Close();
            }
            Assert.Contains("6026Load Form Failed", raised);
        }

        #endregion

        #region Live monitor

        [Fact]
        public void DIShowsInputsLatchesAndCounters()
        {
            CIO io = NewIO();
            Run(io, false,
                form => io.device.SetDI(1),
                form =>
                {
                    Assert.Equal("ON", Text(form, "lbDI0"));
                    Assert.Equal("OFF", Text(form, "lbDI1"));
                    Assert.Equal("1", Text(form, "lbDIH0"));
                    Assert.Equal("0", Text(form, "lbDIL0"));
                    io.device.SetDI(2);
                },
                form =>
                {
                    Assert.Equal("1", Text(form, "lbDIL0"));
                    Assert.Equal("1", Text(form, "lbCnt0"));
                    Assert.Equal("1", Text(form, "lbCnt1"));
                    Click(form, "btnClearLatch");
                    Click(form, "btnReset1");
                },
                form =>
                {
                    Assert.Equal("0", Text(form, "lbDIH0"));
                    Assert.Equal("0", Text(form, "lbDIL0"));
                    Assert.Equal("1", Text(form, "lbCnt0"));
                    Assert.Equal("0", Text(form, "lbCnt1"));
                });
        }

        [Theory]
        [InlineData(2, 0, "2000 [+002.500]", "7FFF [ExceedRange]", "8000 [UnderRange]")]
        [InlineData(0, 0, "+002.500", "012.00 [ExceedRange]", "-012.00 [UnderRange]")]
        [InlineData(0, 1, "02500 [+002.500]", "12000.00 [ExceedRange]", "-12000.00 [UnderRange]")]
        public void AIShowsReadingsInTheModulesFormat(byte format, int protocol, string ch0, string ch1, string ch2)
        {
            CIO io = NewIO();
            io.FF = io.device.FF = format;
            io.useProtocol = protocol;
            io.device.aiInput[0] = 2.5f;
            io.device.aiInput[1] = 12;
            io.device.aiInput[2] = -12;
            // 0x7 enables channels 0 to 2, so txtAI3 stays blank.
            io.device.aiEnable = 0x7;
            Run(io, false, form => { }, form =>
            {
                Assert.Equal(ch0, Text(form, "txtAI0"));
                Assert.Equal(ch1, Text(form, "txtAI1"));
                Assert.Equal(ch2, Text(form, "txtAI2"));
                Assert.Equal("", Text(form, "txtAI3"));
            });
        }

        [Fact]
        public void AOShowsTheModulesOutput()
        {
            CIO io = NewIO();
            // Default AO type 0x33 is ±10: -2.5 / 10 * 32767 = -8191.75, which rounds to -8192 =
            // 0xE000.
            Run(io, false, form => io.device.aoValue[1] = -2.5f,
                form => Assert.Equal("E000 [-02.500]", Text(form, "lbAO1")));
        }

        [Fact]
        public void OfflineDoesNotReadDIOrAO()
        {
            CIO io = NewIO();
            io.isOffline = true;
            io.device.SetDI(1);
            // txtAI0 is filled while offline (Run needs it to advance), so AI is still read there,
            // while the DI and AO labels stay blank.
            Run(io, true, form => { }, form =>
            {
                Assert.Equal("", Text(form, "lbDI0"));
                Assert.Equal("", Text(form, "lbCnt0"));
                Assert.Equal("", Text(form, "lbAO0"));
            });
        }

        #endregion

        #region AI settings

        [Fact]
        public void RangeChangeReachesTheModuleAndOffsetButtonsFollow2A()
        {
            CIO io = NewIO();
            Run(io, false, form =>
            {
                // Index 6 is "[2A]" and index 0 is "[04]"; with ckAsCh0 off, channel 3 keeps 0x08.
                Get<ComboBox>(form, "cboAIT2").SelectedIndex = 6;
                Assert.Equal(0x2A, io.device.aiType[2]);
                Assert.True(Get<Button>(form, "bup2").Enabled);
                Assert.Equal(0x08, io.device.aiType[3]);
                Get<ComboBox>(form, "cboAIT2").SelectedIndex = 0;
                Assert.Equal(0x04, io.device.aiType[2]);
                Assert.False(Get<Button>(form, "bdown2").Enabled);
            });
        }

        [Fact]
        public void Channel0WithAsCh0SetsAllChannels()
        {
            CIO io = NewIO();
            Run(io, false, form =>
            {
                Get<CheckBox>(form, "ckAsCh0").Checked = true;
                Get<ComboBox>(form, "cboAIT0").SelectedIndex = 2;
                // Index 2 is "[07]". Channels 0 to 3 take type 7; channel 4 lies past the module's
                // four AI channels and keeps the default 8.
                Assert.Equal(new byte[] { 7, 7, 7, 7, 8 }, io.device.aiType.Take(5));
                Assert.Equal("[07] +4~+20 mA", Text(form, "cboAIT3"));
            });
        }

        [Fact]
        public void UntickedChannelIsDisabledAndBlank()
        {
            CIO io = NewIO();
            io.device.aiInput[1] = 1;
            Run(io, false, form =>
            {
                Assert.Equal("+001.000", Text(form, "txtAI1"));
                Get<CheckBox>(form, "ck1").Checked = false;
                // Only the low four bits are compared: bit 1 is cleared and the enabled channels
                // 0, 2 and 3 stay set.
                Assert.Equal(0xFFFDu & 0xF, io.device.aiEnable & 0xF);
            }, form => Assert.Equal("", Text(form, "txtAI1")));
        }

        [Fact]
        public void OffsetButtonsMoveTheOffsetAndThe2AReading()
        {
            CIO io = NewIO();
            io.device.aiType[0] = 0x2A;
            io.device.aiInput[0] = 25;
            Run(io, false,
                form =>
                {
                    Click(form, "bup0");
                    Assert.Equal(1, io.device.tempOffset[0]);
                    Assert.Equal("0.1", Text(form, "txtOff0"));
                },
                form =>
                {
                    Assert.Equal("+025.100", Text(form, "txtAI0"));
                    Click(form, "bdown0");
                    Click(form, "bdown0");
                    Assert.Equal(-1, io.device.tempOffset[0]);
                    // The buttons start from the text box, not the device: 12.6 is 126, and two
                    // ups stop at 127, the sbyte maximum. Likewise -12.7 and two downs stop at
                    // -128.
                    Get<TextBox>(form, "txtOff0").Text = "12.6";
                    Click(form, "bup0");
                    Click(form, "bup0");
                    Assert.Equal(127, io.device.tempOffset[0]);
                    Get<TextBox>(form, "txtOff0").Text = "-12.7";
                    Click(form, "bdown0");
                    Click(form, "bdown0");
                    Assert.Equal(-128, io.device.tempOffset[0]);
                    Assert.Equal("-12.8", Text(form, "txtOff0"));
                });
        }

        #endregion

        #region Write configuration and event log

        [Fact]
        public void WritingTheOtherFormatSwitchesTheModuleAndAI()
        {
            CIO io = NewIO();
            io.device.aiInput[0] = 2.5f;
            Run(io, false,
                form =>
                {
                    Assert.Equal("+002.500", Text(form, "txtAI0"));
                    // The module starts at FF 0 (engineering). Index 0 written with Setting sets
                    // FF to 2, and the next pass shows hex.
                    Get<ComboBox>(form, "cboDataFormat").SelectedIndex = 0;
                    Click(form, "btnSetting");
                    Assert.Equal(2, io.device.FF);
                },
                form => Assert.Equal("2000 [+002.500]", Text(form, "txtAI0")));
        }

        [Fact]
        public void RaisedExceptionShowsOnTheEventPage()
        {
            CIO io = NewIO();
            // ifDebug 1 adds the Event page. Raise lists each event there as "title: message".
            io.ifDebug = 1;
            Run(io, false, form =>
            {
                EventCenter.Raise("boom", "Test");
                Assert.Contains("Test: boom", Get<ListBox>(form, "lstEvent").Items.Cast<string>());
            });
        }

        #endregion
    }
}
