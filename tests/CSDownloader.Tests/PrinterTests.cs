/*
 * Exercises MainForm's port, flash, boot and reset jobs against the Python printer script that
 * Workspace.StartPrinter launches, reading back its flash image, data file and log. Each test
 * builds a Workspace from a stored configuration and starts the printer before the form whenever
 * the port must open. It then drives buttons and waits on the status text. Flash tests switch mode
 * with buttonFlash before setting comboBoxFileName. Boot tests rely on the form starting in boot
 * mode.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CSDownloader.Tests
{
    /// <summary>
    /// The port, flash, boot and reset jobs against stubs/printer_standin.py.
    /// </summary>
    public class PrinterTests
    {
        /// <summary>
        /// File lengths are built from this value; for example 3 * SECTOR_SIZE = 196608 is the
        /// "File size" line the flash status reports.
        /// </summary>
        private const int SECTOR_SIZE = 0x10000;

        /// <summary>
        /// Writes the bytes into the workspace folder and returns the full path, ready to be typed
        /// into comboBoxFileName.
        /// </summary>
        private static string WriteFile(Workspace ws, string sName, byte[] data)
        {
            string sPath = Path.Combine(ws.Dir, sName);
            File.WriteAllBytes(sPath, data);
            return sPath;
        }

        /// <summary>
        /// The mode is switched before the name is set, because Send judges the file name by the
        /// mode in force.
        /// </summary>
        private static void ChooseFlash(Workspace ws, string sPath)
        {
            ws.Click("buttonFlash");
            Workspace.Field<ComboBox>(ws.Form, "comboBoxFileName").Text = sPath;
        }

        [Fact]
        public void StartWithAStoredConfigurationEndingInOnOpensThePortInItsMode()
        {
            // The same flow runs for both types, and GetMode must report 1 for USB and 2 for COM.
            foreach (string sType in new[] { "USB", "COM" })
            {
                using (Workspace ws = new Workspace(sType + ",{port},9600,ON"))
                {
                    ws.StartPrinter();
                    ws.Start();
                    Assert.True(ws.PortOpen);
                    Assert.EndsWith(",ON", ws.PortStatus);
                    Assert.Equal(sType == "USB" ? 1 : 2, Workspace.Comm.GetMode());
                }
            }
        }

        [Fact]
        public void OpenCloseAndDoubleClickTogglePortAndAMissingPortIsAnError()
        {
            using (Workspace ws = new Workspace("COM,{port},9600,OFF"))
            {
                ws.StartPrinter();
                ws.Start();
                ws.Click("toolStripButtonOpen");
                Assert.True(ws.PortOpen);
                // The status box reads type, port path, baud and ON/OFF, and only the last field
                // follows the port state.
                Assert.Equal("COM," + ws.PortPath + ",9600,ON", ws.PortStatus);
                ws.Click("toolStripButtonClosePrinter");
                Assert.False(ws.PortOpen);
                Assert.Equal("COM," + ws.PortPath + ",9600,OFF", ws.PortStatus);

                // The double-click handler is private, so it is invoked by reflection with a null
                // sender; each call toggles the port.
                ws.Call("textBoxPortStatus_DoubleClick", null, EventArgs.Empty);
                Assert.True(ws.PortOpen);
                Assert.EndsWith(",ON", ws.PortStatus);
                ws.Call("textBoxPortStatus_DoubleClick", null, EventArgs.Empty);
                Assert.False(ws.PortOpen);
                Assert.EndsWith(",OFF", ws.PortStatus);

                // The ".none" suffix names a path that does not exist, so the open fails, the port
                // stays closed and the status reports the error.
                Workspace.Comm.SetSerialConfiguration("COM," + ws.PortPath + ".none,9600,ON");
                ws.Call("textBoxPortStatus_DoubleClick", null, EventArgs.Empty);
                Assert.False(ws.PortOpen);
                Assert.Contains("Error opening port", ws.Status);
            }
        }

        [Fact]
        public void FlashDownloadOverComWritesTheSectorsChecksTheCrcAndResets()
        {
            using (Workspace ws = new Workspace("COM,{port},9600,ON"))
            {
                ws.StartPrinter();
                ws.Start();
                // A fixed seed makes the data repeatable. The three sectors must land at the start
                // of flash, and every byte after them must stay 0xFF.
                byte[] file = Workspace.Pattern(3 * SECTOR_SIZE, 1);
                ChooseFlash(ws, WriteFile(ws, "fw.bin", file));
                ws.SendAndWait("Flash download exited.");

                Assert.Equal(file, ws.Flash.Take(file.Length).ToArray());
                Assert.True(ws.Flash.Skip(file.Length).All(b => b == 0xFF));
                ProgressBar bar = Workspace.Field<ProgressBar>(ws.Form, "progressBar1");
                // The progress bar must end exactly at its maximum.
                Assert.Equal(bar.Maximum, bar.Value);
                // Exact order: every erase first, then every write, then the reset, one line each.
                string sExpected = "fw.bin\r\nStarting Flash file download.\r\nFile size 196608\r\nNumber of sectors 3\r\n"
                    + "Erase Sector 0\r\nErase Sector 1\r\nErase Sector 2\r\n"
                    + "Downloading Sector 0\r\nDownloading Sector 1\r\nDownloading Sector 2\r\n"
                    + "Reset Printer\r\nFlash download exited.\r\n";
                Assert.EndsWith(sExpected, ws.Status);
                // Over COM the log must show the crc request immediately followed by the reset.
                Assert.Contains("crc\nreset\n", ws.PrinterLog);
                Assert.True(ws.PortOpen);
            }
        }

        [Fact]
        public void FlashDownloadOverUsbSkipsTheCrc()
        {
            // One sector over USB; the log must show a reset but no crc request.
            using (Workspace ws = new Workspace("USB,{port},9600,ON"))
            {
                ws.StartPrinter();
                ws.Start();
                byte[] file = Workspace.Pattern(SECTOR_SIZE, 2);
                ChooseFlash(ws, WriteFile(ws, "fw.bin", file));
                ws.SendAndWait("Flash download exited.");

                Assert.Equal(file, ws.Flash.Take(file.Length).ToArray());
                Assert.Contains("Reset Printer", ws.Status);
                Assert.DoesNotContain("crc", ws.PrinterLog);
                Assert.Contains("reset", ws.PrinterLog);
            }
        }

        [Fact]
        public void FlashDownloadToAPrinterWithFewerSectorsWritesNothing()
        {
            using (Workspace ws = new Workspace("COM,{port},9600,ON"))
            {
                // The printer has two sectors and the file three, so the job must exit before any
                // erase or write, leaving flash all 0xFF.
                ws.StartPrinter(2);
                ws.Start();
                ChooseFlash(ws, WriteFile(ws, "fw.bin", Workspace.Pattern(3 * SECTOR_SIZE, 3)));
                ws.SendAndWait("Flash download exited.");

                Assert.DoesNotContain("erase", ws.PrinterLog);
                Assert.DoesNotContain("write", ws.PrinterLog);
                Assert.DoesNotContain("Sector", ws.Status);
                Assert.True(ws.Flash.All(b => b == 0xFF));
            }
        }

        [Fact]
        public void BootDownloadSendsTheFileRawAndReconnects()
        {
            using (Workspace ws = new Workspace("COM,{port},9600,ON"))
            {
                ws.StartPrinter();
                ws.Start();
                // 1000 bytes is not a sector multiple. Boot mode is the startup mode, so no mode
                // button is clicked, and the bytes must reach data.bin unchanged.
                byte[] file = Workspace.Pattern(1000, 4);
                Workspace.Field<ComboBox>(ws.Form, "comboBoxFileName").Text = WriteFile(ws, "boot.pbt", file);
                ws.SendAndWait("Boot download exited.");

                Assert.Equal(file, ws.Data);
                Assert.EndsWith("Download Boot.\r\nFile downloaded.\r\nWait Printer Reset.\r\nBoot download exited.\r\n", ws.Status);
                Assert.True(ws.PortOpen);
            }
        }

        [Fact]
        public void ResetPrinterSendsTheResetAndReopensThePort()
        {
            using (Workspace ws = new Workspace("COM,{port},9600,ON"))
            {
                ws.StartPrinter();
                ws.Start();
                // Reset needs no file, and the port must be open again afterwards.
                ws.Click("buttonReset");
                Assert.Contains("reset", ws.PrinterLog);
                Assert.True(ws.PortOpen);
            }
        }

        [Fact]
        public void SendRefusesAFileOfTheWrongTypeAMissingFileAndAClosedPort()
        {
            using (Workspace ws = new Workspace("COM,{port},9600,ON"))
            {
                ws.StartPrinter();
                ws.Start();
                // In boot mode a .bin name is refused with "Browse for file.", and a .pbt name in
                // flash mode is refused the same way.
                Workspace.Field<ComboBox>(ws.Form, "comboBoxFileName").Text = WriteFile(ws, "fw.bin", new byte[SECTOR_SIZE]);
                ws.Click("buttonSend");
                Assert.EndsWith("Browse for file.\r\n", ws.Status);
                ChooseFlash(ws, WriteFile(ws, "boot.pbt", new byte[256]));
                ws.Click("buttonSend");
                Assert.EndsWith("Browse for file.\r\n", ws.Status);

                // A typed name that does not exist is refused before the question box.
                foreach (string sMode in new[] { "buttonFlash", "buttonBoot" })
                {
                    ws.Click(sMode);
                    Workspace.Field<ComboBox>(ws.Form, "comboBoxFileName").Text = Path.Combine(ws.Dir, sMode == "buttonFlash" ? "missing.bin" : "missing.pbt");
                    // The timer answers OK in case a question box shows. Disposing it when the
                    // using block ends stops it from waiting once the name has already been
                    // refused.
                    using (Workspace.WhenDialog(f => f.DialogResult = DialogResult.OK))
                    {
                        ws.Click("buttonSend");
                    }
                    Assert.EndsWith("Browse for file.\r\n", ws.Status);
                }

                // With the port closed, Send stops at "Printer closed." and the printer log never
                // records a download mode request.
                ws.Click("toolStripButtonClosePrinter");
                ChooseFlash(ws, Path.Combine(ws.Dir, "fw.bin"));
                ws.Click("buttonSend");
                Assert.EndsWith("Printer closed.\r\n", ws.Status);
                Assert.DoesNotContain("download mode", ws.PrinterLog);
            }
        }

        [Fact]
        public void WhileADownloadRunsTheWindowStaysOpenAndTheButtonsStayOff()
        {
            using (Workspace ws = new Workspace("COM,{port},9600,ON"))
            {
                // A two-sector printer with a three-sector file keeps the job short. Waiting for
                // "Number of sectors" makes sure the worker is busy before the checks run.
                ws.StartPrinter(2);
                ws.Start();
                ChooseFlash(ws, WriteFile(ws, "fw.bin", new byte[3 * SECTOR_SIZE]));
                Workspace.WhenDialog(f => f.DialogResult = DialogResult.OK);
                ws.Click("buttonSend");
                Assert.True(Workspace.PumpUntil(() => ws.Status.Contains("Number of sectors"), 10));

                // Close during a job leaves the form undisposed. Every action button and the
                // toolbar must be disabled, and only Cancel stays enabled.
                ws.Form.Close();
                Assert.False(ws.Form.IsDisposed);
                foreach (string sButton in new[] { "buttonBoot", "buttonClear", "buttonExit", "buttonFlash", "buttonSetup", "buttonReset", "buttonSend" })
                {
                    Assert.False(Workspace.Field<Button>(ws.Form, sButton).Enabled, sButton);
                }
                Assert.False(Workspace.Field<ToolStrip>(ws.Form, "toolStrip1").Enabled);
                Assert.True(Workspace.Field<Button>(ws.Form, "buttonCancel").Enabled);

                // Once the job exits, Send is enabled again and Exit disposes the form.
                Assert.True(Workspace.PumpUntil(() => ws.Status.Contains("Flash download exited."), 30));
                Assert.True(Workspace.Field<Button>(ws.Form, "buttonSend").Enabled);
                ws.Click("buttonExit");
                Assert.True(ws.Form.IsDisposed);
            }
        }
    }
}
