using System;
using System.Diagnostics;
using System.IO.Ports;

namespace CSDownloader
{
    /// <summary>
    /// Drives the form's serialPort1 for the printer, in mode 1 (the printer's USB serial port) and
    /// in mode 2 (COM). A configuration is the string TYPE,PORT,BAUD,STATE: TYPE is USB or COM,
    /// PORT the port name, BAUD the speed and STATE ON or OFF.
    /// </summary>
    public class Communications
    {
        public const int DELAY_500_MS = 500;
        public const int DELAY_1_SECOND = 1000;

        public enum ASCIIFunc
        {
            ACK = 0x06,
            NAK = 0x15
        };

        private SerialPort m_serialPort;
        private int m_iMode = 1;
        private string m_sType = "COM";
        private string m_sPortName = "COM1";
        private int m_iBaudRate = 9600;

        public Communications(MainForm mainForm)
        {
            m_serialPort = mainForm.GetSerialPort();
        }

        public void SetMode(int iMode)
        {
            m_iMode = iMode;
        }

        public int GetMode()
        {
            return m_iMode;
        }

        /// <summary>
        /// Takes TYPE, PORT and BAUD; a string it cannot read, such as "", keeps what it had. The
        /// settings are applied to the port at the next Open.
        /// </summary>
        public void SetSerialConfiguration(string sConfig)
        {
            Trace.WriteLine("+SetSerialConfiguration " + sConfig);
            string[] sFields = sConfig.Split(',');
            string sType = sFields[0].Trim().ToUpper();
            int iBaudRate;

            if (sFields.Length >= 3 && (sType == "USB" || sType == "COM")
                && sFields[1].Trim() != "" && int.TryParse(sFields[2].Trim(), out iBaudRate) && iBaudRate > 0)
            {
                m_sType = sType;
                m_sPortName = sFields[1].Trim();
                m_iBaudRate = iBaudRate;
            }
            Trace.WriteLine("-SetSerialConfiguration");
        }

        /// <summary>
        /// STATE is ON while the port is open.
        /// </summary>
        public string GetCurrentConfigString()
        {
            return m_sType + "," + m_sPortName + "," + m_iBaudRate + "," + (GetState() == 1 ? "ON" : "OFF");
        }

        /// <summary>
        /// Gives the current configuration, or on failure a message that starts with "Error".
        /// </summary>
        public string Open()
        {
            Trace.WriteLine("+Open");
            try
            {
                if (!m_serialPort.IsOpen)
                {
                    m_serialPort.PortName = m_sPortName;
                    m_serialPort.BaudRate = m_iBaudRate;
                    m_serialPort.Open();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("-Open " + ex.Message);
                return "Error opening port " + m_sPortName + ": " + ex.Message;
            }
            Trace.WriteLine("-Open");
            return GetCurrentConfigString();
        }

        public string Close()
        {
            Trace.WriteLine("+Close");
            try
            {
                m_serialPort.Close();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Close " + ex.Message);
            }
            Trace.WriteLine("-Close");
            return GetCurrentConfigString();
        }

        /// <summary>
        /// 1 when the port is open, 0 when it is closed.
        /// </summary>
        public int GetState()
        {
            return m_serialPort.IsOpen ? 1 : 0;
        }

        /// <summary>
        /// Gives how many bytes were written: count, or 0 on failure.
        /// </summary>
        public uint Write(byte[] data, uint count)
        {
            try
            {
                m_serialPort.Write(data, 0, (int)count);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Write " + ex.Message);
                return 0;
            }
            return count;
        }

        /// <summary>
        /// Does not wait: s becomes up to max bytes that have already arrived, one char each, and
        /// the count is returned (0 when none).
        /// </summary>
        public int Read(ref string s, int max)
        {
            try
            {
                if (m_serialPort.IsOpen && m_serialPort.BytesToRead > 0)
                {
                    byte[] buffer = new byte[max];
                    int iCount = m_serialPort.Read(buffer, 0, Math.Min(max, m_serialPort.BytesToRead));
                    s = "";
                    for (int i = 0; i < iCount; i++)
                    {
                        s += (char)buffer[i];
                    }
                    return iCount;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Read " + ex.Message);
            }
            return 0;
        }
    }
}
