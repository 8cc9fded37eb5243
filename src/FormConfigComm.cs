using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using Ini;

namespace CSDownloader
{
    /// <summary>
    /// The "Configure Communications" dialog. OK applies the choice to the Communications instance
    /// given by setComm and stores it in Startup.ini; Cancel changes nothing.
    /// </summary>
    public partial class FormConfigComm : Form
    {
        private Communications m_comm;

        public FormConfigComm()
        {
            InitializeComponent();
            comboBoxPort.Items.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// Startup.ini in the current working directory, the file the MainForm constructor reads.
        /// </summary>
        private static IniFile GetStartupIni()
        {
            return new IniFile(Directory.GetCurrentDirectory() + "\\Startup.ini");
        }

        /// <summary>
        /// Shows the settings of the instance this dialog configures.
        /// </summary>
        public void setComm(Communications comm)
        {
            m_comm = comm;
            string[] sFields = comm.GetCurrentConfigString().Split(',');
            comboBoxType.SelectedItem = sFields[0];
            comboBoxPort.Text = sFields[1];
            comboBoxBaud.Text = sFields[2];
            checkBoxOpenAtStartup.Checked = GetStartupConfig().ToUpper().EndsWith("ON");
        }

        public string GetStartupConfig()
        {
            return GetStartupIni().IniReadValue("Comm", "Config");
        }

        public string GetCurrentConfig()
        {
            return m_comm.GetCurrentConfigString();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("+buttonOK_Click");
            string sConfig = comboBoxType.Text + "," + comboBoxPort.Text.Trim() + "," + comboBoxBaud.Text.Trim();

            // The port takes new settings only when it opens again.
            if (m_comm.GetState() == 1)
            {
                m_comm.Close();
            }
            m_comm.SetMode(comboBoxType.Text == "USB" ? 1 : 2);
            m_comm.SetSerialConfiguration(sConfig);
            GetStartupIni().IniWriteValue("Comm", "Config", sConfig + (checkBoxOpenAtStartup.Checked ? ",ON" : ",OFF"));

            DialogResult = DialogResult.OK;
            Close();
            Trace.WriteLine("-buttonOK_Click");
        }
    }
}
