/*
 * Gives each test a fresh temporary folder that becomes the current one, with a Startup.ini built
 * from the given configuration and trace setting. Start creates and shows MainForm, and
 * StartPrinter launches the Python printer script on a port file inside the folder. Reflection
 * helpers read private fields, call private methods and fetch the static comm. The pump helpers
 * let modal dialogs and background workers make progress on the test thread. Dispose waits for
 * both workers to go idle, disposes the form, kills the printer, restores the old folder and
 * deletes the new one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The tests share the current folder, the trace listeners and the form's static Communications.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSDownloader.Tests
{
    /// <summary>
    /// A new folder made the current one, with its own Startup.ini, where MainForm starts as the
    /// program starts it, and where the printer stand-in keeps its port, flash image, data and log.
    /// </summary>
    public sealed class Workspace : IDisposable
    {
        public readonly string Dir;
        public MainForm Form;
        private readonly string m_sOldDir;
        private Process m_printer;

        public Workspace(string sConfig, string sTrace = "ON")
        {
            // The "N" format gives 32 hex digits with no hyphens, so each test gets its own folder
            // name.
            Dir = Path.Combine(Path.GetTempPath(), "csdl" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            // "{port}" is replaced by PortPath, so "COM,{port},9600,ON" names the file the printer
            // script creates.
            File.WriteAllText(Path.Combine(Dir, "Startup.ini"), "[Trace]\nOutput=" + sTrace + "\n\n[Comm]\nConfig=" + sConfig.Replace("{port}", PortPath) + "\n");
            // Saved so that Dispose can restore it. The current folder is shared by the whole
            // process, which is why parallel runs are disabled.
            m_sOldDir = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Dir);
        }

        public string PortPath { get { return Path.Combine(Dir, "printer"); } }
        public string PrinterLog { get { return File.ReadAllText(Path.Combine(Dir, "printer.log")); } }
        public byte[] Flash { get { return File.ReadAllBytes(Path.Combine(Dir, "flash.bin")); } }
        public byte[] Data { get { return File.ReadAllBytes(Path.Combine(Dir, "data.bin")); } }
        public string Status { get { return Field<TextBox>(Form, "textBoxMessages").Text; } }
        public string PortStatus { get { return Field<TextBox>(Form, "textBoxPortStatus").Text; } }
        public bool PortOpen { get { return Form.GetSerialPort().IsOpen; } }

        /// <summary>
        /// Starts stubs/printer_standin.py with its port at PortPath.
        /// </summary>
        public void StartPrinter(int iSectors = 64)
        {
            string sRoot = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binary folder until it finds one holding "stubs".
            // TrimEnd('/') makes GetDirectoryName move up a level instead of only dropping the
            // trailing slash.
            while (!Directory.Exists(Path.Combine(sRoot, "stubs")))
            {
                sRoot = Path.GetDirectoryName(sRoot.TrimEnd('/'));
            }
            string sArgs = string.Format("\"{0}\" \"{1}\" --sectors {2} --flash \"{3}\" --data \"{4}\" --log \"{5}\"",
                Path.Combine(sRoot, "stubs", "printer_standin.py"), PortPath, iSectors,
                Path.Combine(Dir, "flash.bin"), Path.Combine(Dir, "data.bin"), Path.Combine(Dir, "printer.log"));
            m_printer = Process.Start(new ProcessStartInfo("python3", sArgs) { UseShellExecute = false });
            // Waits up to 10 seconds for both the port path and the log file to exist before any
            // test talks to the printer.
            Assert.True(PumpUntil(() => File.Exists(PortPath) && File.Exists(Path.Combine(Dir, "printer.log")), 10), "printer stand-in did not start");
        }

        public MainForm Start()
        {
            Form = new MainForm();
            Form.Show();
            // One pump lets the form's load and show handlers run before the test reads any
            // controls.
            Application.DoEvents();
            return Form;
        }

        public static T Field<T>(object o, string sName)
        {
            // Looks up private instance fields on the object's runtime type, so it works on
            // MainForm and on dialogs alike.
            return (T)o.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public object Call(string sMethod, params object[] args)
        {
            return typeof(MainForm).GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
        }

        public static Communications Comm
        {
            // comm is static, so one Communications object serves every MainForm, and its
            // configuration outlives a disposed form.
            get { return (Communications)typeof(MainForm).GetField("comm", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        public void Click(string sName)
        {
            object control = Field<object>(Form, sName);
            if (control is ToolStripButton)
            {
                ((ToolStripButton)control).PerformClick();
            }
            else
            {
                ((Button)control).PerformClick();
            }
            // Pumps once so that work posted by the click handler runs before the caller checks
            // the result.
            Application.DoEvents();
        }

        /// <summary>
        /// The next modal dialog, a question box or FormConfigComm, is handed to answer once it
        /// shows. Disposing the timer given back stops the wait for one that may not come.
        /// </summary>
        public static System.Windows.Forms.Timer WhenDialog(Action<Form> answer)
        {
            // A Windows Forms timer ticks on the UI thread whenever messages are pumped, including
            // inside the modal loop of ShowDialog, so the answer runs while the dialog is up.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Modal && f.Visible)
                    {
                        // Disposed before answering, so a dialog that the answer itself opens is
                        // not taken as well.
                        timer.Dispose();
                        answer(f);
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Answers the next question box with OK, clicks Send and waits for the download to end.
        /// </summary>
        public void SendAndWait(string sExitMessage, int iSeconds = 60)
        {
            WhenDialog(f => f.DialogResult = DialogResult.OK);
            Click("buttonSend");
            // On timeout the assertion message is the whole status text.
            Assert.True(PumpUntil(() => Status.Contains(sExitMessage), iSeconds), Status);
        }

        public static bool PumpUntil(Func<bool> condition, double dSeconds)
        {
            DateTime end = DateTime.Now.AddSeconds(dSeconds);
            // Sleeps 20 ms between pumps. The condition is checked once more at the end, so a
            // success that arrives right at the deadline still counts.
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        public static byte[] Pattern(int iSize, int iSeed)
        {
            byte[] data = new byte[iSize];
            // The same seed always gives the same bytes, so expected and written data can be
            // compared byte for byte.
            new Random(iSeed).NextBytes(data);
            return data;
        }

        public void Dispose()
        {
            if (Form != null && !Form.IsDisposed)
            {
                // Waits up to 60 seconds for both the flash and the boot worker to go idle before
                // disposing the form.
                PumpUntil(() => !Field<System.ComponentModel.BackgroundWorker>(Form, "backgroundWorkerFlash").IsBusy
                    && !Field<System.ComponentModel.BackgroundWorker>(Form, "backgroundWorkerBoot").IsBusy, 60);
                Form.Dispose();
            }
            if (m_printer != null)
            {
                m_printer.Kill();
                m_printer.WaitForExit();
            }
            Directory.SetCurrentDirectory(m_sOldDir);
            // Only IOException is ignored; in that case the folder is left behind and the test
            // does not fail.
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
