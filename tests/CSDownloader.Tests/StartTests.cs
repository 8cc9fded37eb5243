/*
 * Covers how MainForm starts from Startup.ini, how the trace setting acts, and the Configure
 * Communications dialog. It also covers Exit, the rejection of malformed configuration strings,
 * and IniFile reading and writing. Tests that need no printer use COM1, which stays closed.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Ini;
using Xunit;

namespace CSDownloader.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensInBootModeWithTheStoredConfigurationAndTraceSetting()
        {
            // Output=OFF must remove the "Default" trace listener. The finally block puts one
            // back, because trace listeners are shared by every test in the process.
            try
            {
                using (Workspace ws = new Workspace("COM,COM1,9600,OFF", "OFF"))
                {
                    ws.Start();
                    Assert.Equal("Boot - Select File", Workspace.Field<GroupBox>(ws.Form, "groupBoxAction").Text);
                    Assert.Equal("COM,COM1,9600,OFF", ws.PortStatus);
                    Assert.False(ws.PortOpen);
                    Assert.Null(Trace.Listeners["Default"]);
                }
                // The listener is restored before the ON start, so the check shows that ON leaves
                // it in place.
                Trace.Listeners.Add(new DefaultTraceListener());
                using (Workspace ws = new Workspace("COM,COM1,9600,OFF", "ON"))
                {
                    ws.Start();
                    Assert.NotNull(Trace.Listeners["Default"]);
                }
            }
            finally
            {
                if (Trace.Listeners["Default"] == null)
                {
                    Trace.Listeners.Add(new DefaultTraceListener());
                }
            }
        }

        [Fact]
        public void StartWithAPortThatCannotOpenShowsTheErrorAndTheClosedConfiguration()
        {
            // No printer is started, so the port path does not exist. The status must begin with
            // the error, and the stored ON must be shown as OFF.
            using (Workspace ws = new Workspace("COM,{port},19200,ON"))
            {
                ws.Start();
                Assert.StartsWith("Error", ws.Status);
                Assert.Equal("COM," + ws.PortPath + ",19200,OFF", ws.PortStatus);
            }
        }

        [Fact]
        public void ConfigureOkAppliesAndStoresTheSettingsAndCancelKeepsThem()
        {
            using (Workspace ws = new Workspace("COM,COM1,9600,OFF"))
            {
                ws.Start();
                // The dialog's timer answers once the dialog shows modally. OK must apply USB,
                // which is mode 1, together with the new port and baud.
                Workspace.WhenDialog(f =>
                {
                    Workspace.Field<ComboBox>(f, "comboBoxType").SelectedItem = "USB";
                    Workspace.Field<ComboBox>(f, "comboBoxPort").Text = "/dev/ttyUSB7";
                    Workspace.Field<ComboBox>(f, "comboBoxBaud").Text = "115200";
                    Workspace.Field<Button>(f, "buttonOK").PerformClick();
                });
                ws.Click("toolStripButtonConfigComm");
                Assert.Equal("USB,/dev/ttyUSB7,115200,OFF", ws.PortStatus);
                Assert.Equal(1, Workspace.Comm.GetMode());

                // Edits followed by Cancel, including ticking Open at startup, must change
                // nothing.
                Workspace.WhenDialog(f =>
                {
                    Workspace.Field<ComboBox>(f, "comboBoxType").SelectedItem = "COM";
                    Workspace.Field<ComboBox>(f, "comboBoxPort").Text = "COM9";
                    Workspace.Field<CheckBox>(f, "checkBoxOpenAtStartup").Checked = true;
                    Workspace.Field<Button>(f, "buttonCancel").PerformClick();
                });
                ws.Click("buttonSetup");
                Assert.Equal("USB,/dev/ttyUSB7,115200,OFF", ws.PortStatus);
                // Starting a new form after disposing the old one rereads Startup.ini, which
                // proves that OK wrote the settings to the file.
                ws.Form.Dispose();

                ws.Start();
                Assert.Equal("USB,/dev/ttyUSB7,115200,OFF", ws.PortStatus);
            }
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            using (Workspace ws = new Workspace("COM,COM1,9600,OFF"))
            {
                ws.Start();
                ws.Click("buttonExit");
                Assert.True(ws.Form.IsDisposed);
            }
        }

        [Fact]
        public void AConfigurationThatCannotBeReadKeepsTheOneBefore()
        {
            // Lowercase "usb" is accepted at startup and shown as "USB". Each bad string (empty,
            // unknown type, empty port, non-numeric baud, too few fields) must leave the current
            // configuration unchanged.
            using (Workspace ws = new Workspace("usb,/dev/ttyUSB1,38400,OFF"))
            {
                ws.Start();
                foreach (string sConfig in new[] { "", "LPT,/dev/lp0,9600,OFF", "COM,,9600,OFF", "COM,COM2,fast,OFF", "COM,COM2" })
                {
                    Workspace.Comm.SetSerialConfiguration(sConfig);
                    Assert.Equal("USB,/dev/ttyUSB1,38400,OFF", Workspace.Comm.GetCurrentConfigString());
                }
            }
        }

        [Fact]
        public void IniFileReadsEmptyForWhatIsMissingAndWritesIntoItsSection()
        {
            using (Workspace ws = new Workspace("COM,COM1,9600,OFF"))
            {
                // A file that does not exist, a key absent from its section and an absent section
                // all read as empty. Section and key names match without regard to case.
                Assert.Equal("", new IniFile(Path.Combine(ws.Dir, "none.ini")).IniReadValue("Comm", "Config"));
                IniFile ini = new IniFile(Path.Combine(ws.Dir, "Startup.ini"));
                Assert.Equal("", ini.IniReadValue("Trace", "Config"));
                Assert.Equal("", ini.IniReadValue("Other", "Output"));
                Assert.Equal("ON", ini.IniReadValue("trace", "output"));

                // Writing adds a key to an existing section without disturbing its others,
                // replaces an existing value and creates a new section. Level written under Trace
                // must not appear under Comm.
                ini.IniWriteValue("Trace", "Level", "2");
                ini.IniWriteValue("Comm", "Config", "USB,COM2,9600,ON");
                ini.IniWriteValue("New", "Key", "x");
                Assert.Equal("2", ini.IniReadValue("Trace", "Level"));
                Assert.Equal("ON", ini.IniReadValue("Trace", "Output"));
                Assert.Equal("USB,COM2,9600,ON", ini.IniReadValue("Comm", "Config"));
                Assert.Equal("x", ini.IniReadValue("New", "Key"));
                Assert.Equal("", ini.IniReadValue("Comm", "Level"));
            }
        }
    }
}
