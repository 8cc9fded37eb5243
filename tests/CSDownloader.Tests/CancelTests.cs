/*
 * Runs a flash download of eight sectors through the form, cancels it once the second sector has
 * started, and checks from the printer log and the status text that it stopped part way without a
 * reset. It then checks that Exit still closes the window.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace CSDownloader.Tests
{
    public class CancelTests
    {
        [Fact]
        public void CancelStopsAFlashDownloadWithoutAReset()
        {
            using (Workspace ws = new Workspace("COM,{port},9600,ON"))
            {
                ws.StartPrinter();
                ws.Start();
                ws.Click("buttonFlash");
                string sFile = Path.Combine(ws.Dir, "fw.bin");
                // 8 * 0x10000 = 524288 bytes, eight sectors, so a cancel part way leaves between
                // one and seven distinct sectors written.
                File.WriteAllBytes(sFile, Workspace.Pattern(8 * 0x10000, 5));
                Workspace.Field<ComboBox>(ws.Form, "comboBoxFileName").Text = sFile;
                Workspace.WhenDialog(f => f.DialogResult = DialogResult.OK);
                ws.Click("buttonSend");
                Assert.True(Workspace.PumpUntil(() => ws.Status.Contains("Downloading Sector 1"), 60));

                ws.Click("buttonCancel");
                Assert.True(Workspace.PumpUntil(() => ws.Status.Contains("Flash download exited."), 30));
                // Counts distinct sector numbers in "write sector N" log lines, so a sector
                // written twice counts once.
                int iWritten = Regex.Matches(ws.PrinterLog, @"write sector (\d+)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().Count();
                Assert.InRange(iWritten, 1, 7);
                Assert.DoesNotContain("reset", ws.PrinterLog);
                Assert.DoesNotContain("Reset Printer", ws.Status);
                Assert.EndsWith("Flash download exited.\r\n", ws.Status);

                ws.Click("buttonExit");
                Assert.True(ws.Form.IsDisposed);
            }
        }
    }
}
