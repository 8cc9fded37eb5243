/*
 * Drives a printer download utility. The user picks a .bin (flash) or .pbt (boot) file through a
 * drive tree and file list, and Send hands it to one of two BackgroundWorkers that push it through
 * the shared static Communications object. The flash path runs a state machine that switches the
 * printer to download mode, checks its sector count, erases and writes 65536-byte sectors in
 * 256-byte acknowledged packets, optionally reads a CRC and resets the printer. The boot path
 * streams the file raw, waits and reconnects. Commands are written as text where a backslash and
 * two hex digits become one byte. While a worker runs, most controls are disabled and the form
 * refuses to close, and the Invoke-based helpers let worker code update the message box and
 * progress bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.IO.Ports;
using Ini;

namespace CSDownloader
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Delegate types used to re-enter AppendText, ShowProgress and the GUI lock helpers on the
        /// UI thread when a worker calls them.
        /// </summary>
        private delegate void AppendTextCallback(string text);
        private delegate void ShowProgressCallback();
        private delegate void CommLockoutCallback();

        /// <summary>
        /// Static so the static command helpers (WriteCommand, WriteAndWaitForAnswer and the sector
        /// calls) can reach it. It is created once in the constructor, so none of those helpers may
        /// run before then. GetState() == 1 is treated as an open port throughout this class.
        /// </summary>
        static Communications comm;
        /// <summary>
        /// Indexes into imageList1, in the same order as its SetKeyName calls: drive, CD drive,
        /// floppy, closed folder, open folder.
        /// </summary>
        private enum TreeImages { Drive=0, CDDrive=1, Floppy=2, ClosedFolder=3, OpenFolder=4 }
        private const int EXEMODE_FLASH = (0);
        private const int EXEMODE_BOOT = (1);
        /// <summary>
        /// Selects which file extension the tree lists and which worker Send starts. It is
        /// EXEMODE_BOOT at startup and changed only by the Flash and Boot buttons.
        /// </summary>
        private int iExeMode;
        /// <summary>
        /// Bytes in one flash sector, 65536. A flash file is written sector by sector, and the
        /// progress bar advances by this amount per sector.
        /// </summary>
        private const int SECTOR_SIZE  = 0x10000;
        /// <summary>
        /// Bytes per data packet. 65536 / 256 gives 256 packets per flash sector, and the boot file
        /// is streamed in chunks of this size.
        /// </summary>
        private const int PACKET_SIZE = 256;
        
        /// <summary>
        /// Set by SwitchToDownloadMode and cleared by Reconnect and ResetPrinter; no other code in
        /// this class reads it.
        /// </summary>
        static bool bFlashMode = false;

        /// <summary>
        /// Steps and outcomes of the flash state machine in DownloadFlash. The numeric values
        /// travel as the worker's int Result and are cast back in
        /// backgroundWorkerFlash_RunWorkerCompleted, so the order of members matters.
        /// </summary>
        public enum State
        {
            START = 0,
            BOOTMODE_OK = 1,
            FLASHSIZE_TOO_SMALL = 2,
            FLASHSIZE_OK = 3,
            ERASE_OK = 4,
            ERASE_FAIL = 5,
            DOWNLOAD_OK = 6,
            DOWNLOAD_FAIL = 7,
            CHECK_CRC = 8,
            CHECKCRC_OK = 9,
            CHECKCRC_FAIL = 10,
            COMM_ERROR = 11,
            COMM_TIMEOUT = 12,
            ABORT = 13,
            INVALID_STATUS = 14,
            INVALID_SECTOR = 15,
            ABORTDB = 16,
            RESET_PRINTER = 17,
            EXIT = 18
        };

        /// <summary>
        /// Whole sectors in the current flash file. DownloadFlash sets it, and CheckFlashSize and
        /// both loops of DownloadBinaryFile read it; zero means nothing is erased or written.
        /// </summary>
        static int m_iNumFileSectors = 0;
        /// <summary>
        /// False while a download worker runs, and MainForm_FormClosing refuses to close the form
        /// while it is false.
        /// </summary>
        private bool m_bFormEnabled = true;

        public MainForm()
        {
            InitializeComponent();

            // Startup.ini is read from the working directory, not the executable's folder, so the
            // file found depends on where the program was launched from.
            String sCurrentDir = Directory.GetCurrentDirectory();
            String sIniFilePath = sCurrentDir + "\\Startup.ini";
            IniFile iniFile = new IniFile(sIniFilePath);
            String sOutput = iniFile.IniReadValue("Trace", "Output");

            // Only the exact value OFF disables tracing. Removing the Default listener stops Trace
            // output to the debugger, and any other listeners stay.
            if (sOutput == "OFF")
            {
                Trace.Listeners.Remove("Default");
            }

            // Drives that are not ready, such as an empty removable drive, are left out of the
            // combo box.
            foreach (string drive in Environment.GetLogicalDrives())
            {
                DriveInfo driveInfo = new DriveInfo(drive);

                // Check if the drive is accessible/ready
                if (driveInfo.IsReady)
                {
                    comboBoxDrives.Items.Add(driveInfo.Name);
                }
            }

            this.MaximizeBox = false;

            // comm is built before FormConfigComm so the dialog can be given it. SetMode(1) is the
            // mode used when the startup string names neither USB nor COM.
            comm = new Communications(this);
            comm.SetMode(1);


            FormConfigComm fc = new FormConfigComm();
            fc.setComm(comm);
            // This string decides the rest of startup: its prefix picks the mode, and an ending of
            // ON asks for the port to be opened at launch.
            string currentStartupConfigString = fc.GetStartupConfig();

            Trace.WriteLine("MainForm GetStartupConfig string:" + currentStartupConfigString);
            textBoxPortStatus.Text = currentStartupConfigString;

            comm.SetSerialConfiguration(currentStartupConfigString);

            // Example: a string starting with COM and ending with ON sets mode 2 and opens the
            // port. The same string with any other ending only records the configuration and
            // leaves the port closed.
            if (currentStartupConfigString.ToUpper().EndsWith("ON"))
            {
                if (currentStartupConfigString.ToUpper().StartsWith("USB"))
                {
                    comm.SetMode(1);
                    comm.SetSerialConfiguration(currentStartupConfigString);
                }
                else if (currentStartupConfigString.ToUpper().StartsWith("COM"))
                {
                    comm.SetMode(2);
                    comm.SetSerialConfiguration(currentStartupConfigString);
                }
                try
                {
                    // Open reports failure through its returned text. A reply beginning with Error
                    // is shown, and the port status box gets the configuration string comm now
                    // holds. Exceptions are caught as well, so a failed open does not stop the
                    // form from loading.
                    string sErr = comm.Open();
                    if (sErr.StartsWith("Error"))
                    {
                        textBoxMessages.Text += sErr + "\r\n";
                        textBoxPortStatus.Text = comm.GetCurrentConfigString();

                    }
                }
                catch (Exception)
                {
                    textBoxMessages.Text += "Printer port failed to open with the startup configuration.\r\n";
                }
            }
            // fc is used here only to read and apply the saved configuration, so it is disposed
            // without ever being shown.
            fc.Dispose();

            treeViewDirList.ImageList = this.imageList1;
            iExeMode = EXEMODE_BOOT;
            groupBoxAction.Text = "Boot - Select File";

            // Setting SelectedIndex raises comboBoxDrives_SelectedIndexChanged, which builds a
            // collapsed drive tree. InitTree then rebuilds the tree opened at the working
            // directory, so this order leaves the expanded tree in place. The assignment needs at
            // least one ready drive in the combo box.
            comboBoxDrives.SelectedIndex = 0;
            InitTree();

            progressBar1.Minimum = 0;
            progressBar1.Value = 0;

            comboBoxFileName.Text = "<Browse For File Name>";
        }

        /// <summary>
        /// Can be called from either thread. From a worker it re-enters itself on the UI thread
        /// with Invoke, which blocks the worker until the text has been added.
        /// </summary>
        private void AppendText(string text)
        {
            if (this.textBoxMessages.InvokeRequired)
            {
                AppendTextCallback d = new AppendTextCallback(AppendText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                // Appending raises textBoxMessages_TextChanged, which scrolls the box to the
                // newest line.
                this.textBoxMessages.Text += text;
            }
        }

        /// <summary>
        /// Advances the bar by its current Step, which buttonSend_Click sets to SECTOR_SIZE for
        /// flash and PACKET_SIZE for boot. Example: a 131072-byte flash file sets Maximum to
        /// 131072, and two sector steps fill the bar.
        /// </summary>
        private void ShowProgress()
        {
            if (this.textBoxMessages.InvokeRequired)
            {
                ShowProgressCallback d = new ShowProgressCallback(ShowProgress);
                this.Invoke(d, new object[] { });
            }
            else
            {
                this.progressBar1.PerformStep();
                this.progressBar1.Update();
            }
        }

        /// <summary>
        /// Locks the controls that could start another command, change or close the port, or exit.
        /// buttonCancel and the file chooser stay enabled, so a running download can still be
        /// cancelled.
        /// </summary>
        private void CommDisableGUI()
        {
            if (this.textBoxMessages.InvokeRequired)
            {
                CommLockoutCallback d = new CommLockoutCallback(CommDisableGUI);
                this.Invoke(d, new object[] { });
            }
            else
            {
                buttonBoot.Enabled = false;
                buttonClear.Enabled = false;
                buttonExit.Enabled = false;
                buttonFlash.Enabled = false;
                buttonSetup.Enabled = false;
                buttonReset.Enabled = false;
                toolStrip1.Enabled = false;
                buttonSend.Enabled = false;
                textBoxPortStatus.Enabled = false;

                // MainForm_FormClosing reads this flag, and only CommEnableGUI sets it back, which
                // both worker completion handlers call.
                m_bFormEnabled = false;
            }
        }

        /// <summary>
        /// Reverses CommDisableGUI control for control. When a worker was started from the UI
        /// thread, its RunWorkerCompleted is raised on that thread, so the Invoke branch is not
        /// needed there.
        /// </summary>
        private void CommEnableGUI()
        {
            if (this.textBoxMessages.InvokeRequired)
            {
                CommLockoutCallback d = new CommLockoutCallback(CommEnableGUI);
                this.Invoke(d, new object[] { });
            }
            else
            {
                buttonBoot.Enabled = true;
                buttonClear.Enabled = true;
                buttonExit.Enabled = true;
                buttonFlash.Enabled = true;
                buttonSetup.Enabled = true;
                buttonReset.Enabled = true;
                toolStrip1.Enabled = true;
                buttonSend.Enabled = true;
                textBoxPortStatus.Enabled = true;
                m_bFormEnabled = true;
            }
        }

        /// <summary>
        /// Gives other code the designer's SerialPort component. This class itself only hooks its
        /// PinChanged event.
        /// </summary>
        public SerialPort GetSerialPort()
        {
            return (serialPort1);
        }

        /// <summary>
        /// The dialog gets the shared comm object. ShowDialog's result is not checked, so the
        /// status box is refreshed with the dialog's current configuration however the dialog was
        /// closed.
        /// </summary>
        private void toolStripButtonConfigComm_Click(object sender, EventArgs e)
        {
            FormConfigComm fc = new FormConfigComm();
            fc.setComm(comm);
            fc.ShowDialog();
            string currentConfigString = fc.GetCurrentConfig();
            textBoxPortStatus.Clear();
            textBoxPortStatus.Text = currentConfigString;
         }

        private void buttonFileBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog( );

            // After a file is chosen, the tree is reopened at that file's folder.
            // ListDirectoryPath selects the folder, which refreshes the file list through
            // AfterSelect.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                comboBoxFileName.Text = openFileDialog.FileName;
                ListDirectoryPath(treeViewDirList, comboBoxFileName.Text);
            }
        }

        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            // Open and Close both return a text that replaces the port status box.
            textBoxPortStatus.Text = comm.Open();
        }

        private void toolStripButtonClosePrinter_Click(object sender, EventArgs e)
        {
            textBoxPortStatus.Text = comm.Close();
        }

        /// <summary>
        /// Rebuilds the tree opened at the working directory. It is called at startup and whenever
        /// the Flash or Boot button switches mode.
        /// </summary>
        private void InitTree()
        {
            Trace.WriteLine("+InitTree");
            String sCurrentDir = Directory.GetCurrentDirectory();
            ListDirectoryPath(treeViewDirList, sCurrentDir);
            Trace.WriteLine("-InitTree");
        }

        #region find and load a tree
        /// <summary>
        /// Builds one root per drive and expands only the drive whose name occurs in path, walking
        /// down to path's folder through EnumerateDirectoryPath. Other drives get an empty-text
        /// child, so the tree shows an expand box and BeforeExpand fills them on demand. Any
        /// exception, such as from a drive that cannot be read, is swallowed and leaves the roots
        /// added so far.
        /// </summary>
        private void ListDirectoryPath(TreeView treeView, string path)
        {
            Trace.WriteLine("+ListDirectoryPath");
            treeView.Nodes.Clear();

            try
            {
                TreeNode rootNode;

                foreach( DriveInfo s in DriveInfo.GetDrives())
                {
                    rootNode = new TreeNode();

                    // Drive letters A and B get the floppy image by letter alone. A drive that is
                    // not one of those, not a CD-ROM and not fixed is given no image index here.
                    char c = s.Name.ToUpper()[0];

                    if((c == 'A') || (c == 'B') )
                    {
                        rootNode.ImageIndex = rootNode.SelectedImageIndex = (int)TreeImages.Floppy;
                    }
                    else if( s.DriveType == DriveType.CDRom)
                    {
                        rootNode.ImageIndex = (int)TreeImages.CDDrive;
                        rootNode.SelectedImageIndex = (int)TreeImages.CDDrive;
                    }
                    else if( s.DriveType == DriveType.Fixed)
                    {
                        rootNode.ImageIndex = rootNode.SelectedImageIndex = (int)TreeImages.Drive;
                    }

                    rootNode.Text = s.Name;
                    treeView.Nodes.Add(rootNode);

                    // A plain substring test. With path C:\Tools\fw.bin, only the drive named C:\
                    // matches and is expanded.
                    if (path.IndexOf(s.Name) != -1)
                    {
                        EnumerateDirectoryPath(rootNode, path);
                        rootNode.Expand();
                    }
                    else
                    {
                        // Empty-text placeholder; treeViewDirList_BeforeExpand recognises it and
                        // replaces it with the real subfolders.
                        rootNode.Nodes.Add("");
                    }
                }
            }
            catch (Exception)
            {
            }
            Trace.WriteLine("-ListDirectoryPath");
        }
        /// <summary>
        /// Same drive list as ListDirectoryPath, but every drive stays collapsed with a "" child.
        /// </summary>
        private void ListDirectory(TreeView treeView, string path)
        {

            // The path argument is not used, so whichever drive was picked, every drive is listed
            // collapsed.
            Trace.WriteLine("+ListDirectory");
            treeView.Nodes.Clear();

            try
            {
                //Initialize the parent node (the root)
                TreeNode rootNode;

                foreach( DriveInfo s in DriveInfo.GetDrives())
                {
                    rootNode = new TreeNode();

                    char c = s.Name.ToUpper()[0];

                    if( (c == 'A')  || (c == 'B') )
                    {
                        rootNode.ImageIndex = rootNode.SelectedImageIndex = (int)TreeImages.Floppy;
                    }
                    else if( s.DriveType == DriveType.CDRom)
                    {
                        rootNode.ImageIndex = (int)TreeImages.CDDrive;
                        rootNode.SelectedImageIndex = (int)TreeImages.CDDrive;
                    }
                    else
                    {
                        if( s.DriveType == DriveType.Fixed)
                        {
                            rootNode.ImageIndex = rootNode.SelectedImageIndex = (int)TreeImages.Drive;
                        }
                    }
                    rootNode.Text = s.Name;
                    rootNode.Nodes.Add("");
                    treeView.Nodes.Add(rootNode);
                }
            }
            catch (Exception)
            {
            }
            Trace.WriteLine("-ListDirectory");
        }
        #endregion

        #region load our list box
        /// <summary>
        /// Appends the names, not the full paths, of the files in Folder that match FileType; the
        /// caller clears the list first. A missing or unreadable folder throws before anything is
        /// added, and the error is only traced.
        /// </summary>
        private void PopulateListBox(ListBox list, string Folder, string FileType)
        {
            Trace.WriteLine("+PopulateListBox");
            try
            {
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(Folder);

                System.IO.FileInfo[] fileNames = dir.GetFiles(FileType);

                foreach (System.IO.FileInfo fi in fileNames)
                {
                    list.Items.Add(fi.Name);
                }
            }
            catch (System.Exception excpt)
            {
                Trace.WriteLine("An error occurred while attempting to load the file. The error is:" + Environment.NewLine + excpt.ToString() + Environment.NewLine);
            }
            Trace.WriteLine("-PopulateListBox");
        }

        #endregion

        #region combo box logical disk chooser

        /// <summary>
        /// The chosen drive only triggers the rebuild, because ListDirectory lists all drives
        /// collapsed.
        /// </summary>
        private void comboBoxDrives_SelectedIndexChanged(object sender, EventArgs e)
        {
            Trace.WriteLine("+comboBoxDrives_SelectedIndexChanged");
            if (comboBoxDrives.SelectedItem != null)
            {
                ListDirectory(treeViewDirList, comboBoxDrives.SelectedItem.ToString());
            }
            Trace.WriteLine("-comboBoxDrives_SelectedIndexChanged");
        }

        #endregion

        private void treeViewDirList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Trace.WriteLine("+treeViewDirList_AfterSelect");

            // For a folder under a drive node FullPath doubles the drive's separator, such as
            // "C:\\Tools" or "/\tmp"; the path is used collapsed.
            String sBinPath = CollapseDriveSeparator(treeViewDirList.SelectedNode.FullPath);

            #region open/closed file images
            // A closed folder takes the open image when selected, and
            // treeViewDirList_AfterCollapse switches it back. Drive nodes keep their own images.
            if (e.Node.ImageIndex == (int)TreeImages.ClosedFolder)
            {
                treeViewDirList.SelectedNode.ImageIndex = (int)TreeImages.OpenFolder;
                treeViewDirList.SelectedNode.SelectedImageIndex = (int)TreeImages.OpenFolder;
            }
            #endregion

            Trace.WriteLine(sBinPath);
            // The list is emptied first because PopulateListBox only appends.
            listBoxFileList.Items.Clear();
            listBoxFileList.Refresh();

            // Flash mode lists .bin files and boot mode lists .pbt files, which match the
            // extension checks in buttonSend_Click.
            if (iExeMode == EXEMODE_FLASH)
            {
                PopulateListBox(listBoxFileList, sBinPath, "*.bin");
            }
            else if (iExeMode == EXEMODE_BOOT)
            {
                PopulateListBox(listBoxFileList, sBinPath, "*.pbt");
            }
            Trace.WriteLine("-treeViewDirList_AfterSelect");
        }

        private void listBoxFileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a file puts its full path into comboBoxFileName, which is the only place
            // buttonSend_Click reads the download file from.
            if (listBoxFileList.SelectedItem != null)
            {
                // "C:\\Tools" + "\" + "fw.bin" gives "C:\\Tools\fw.bin", collapsed to
                // "C:\Tools\fw.bin"; "/\tmp\fw.bin" becomes "/tmp\fw.bin".
                String sFilePath = treeViewDirList.SelectedNode.FullPath + "\\" + listBoxFileList.SelectedItem.ToString();
                comboBoxFileName.Text = CollapseDriveSeparator(sFilePath);
            }
        }

        /// <summary>
        /// FullPath joins node texts with a backslash, and a drive node's text already ends in a
        /// separator, so the drive's separator is doubled: "C:\\Tools", or "/\tmp" where the
        /// drive is "/", which Mono rejects as a malformed UNC path. Gives "C:\Tools" and "/tmp".
        /// </summary>
        private static string CollapseDriveSeparator(string sPath)
        {
            return sPath.Replace("\\\\", "\\").Replace("/\\", "/");
        }

        //method to return the subdirectories from a directory
        public TreeNode EnumerateDirectory(TreeNode parentNode)
        {
            // Replaces the node's first child, the placeholder added when the node was built, with
            // one closed-folder node per subfolder. Each of those gets its own placeholder, so the
            // tree is filled one level at a time. If the folder cannot be read, the placeholder is
            // already removed and the node is left with no children.
            Trace.WriteLine("+EnumerateDirectory");
            try
            {
                DirectoryInfo rootDir = new DirectoryInfo(CollapseDriveSeparator(parentNode.FullPath + "\\"));
                if (parentNode.Nodes.Count > 0)
                {
                    parentNode.Nodes[0].Remove();
                }

                foreach (DirectoryInfo dir in rootDir.GetDirectories())
                {
                    TreeNode childNode = new TreeNode();
                    childNode.ImageIndex = (int)TreeImages.ClosedFolder;
                    childNode.Text = dir.Name;
                    childNode.Nodes.Add("");
                    parentNode.Nodes.Add(childNode);
                }
            }
            catch (Exception)
            {
            }
            Trace.WriteLine("-EnumerateDirectory");
            return parentNode;
        }

        // Method to traverse directories and expand path.
        public TreeNode EnumerateDirectoryPath(TreeNode parentNode, string path)
        {
            // Rebuilds one level below parentNode and recurses into the subfolder whose name is
            // path's folder at that depth, matched case-sensitively. This opens the tree down to
            // the folder in path. Other subfolders get a "" child to be filled on expand; nodes on
            // the path get theirs from the recursion.
            Trace.WriteLine("+EnumerateDirectoryPath");
            try
            {
                DirectoryInfo rootDir = new DirectoryInfo(CollapseDriveSeparator(parentNode.FullPath + "\\"));
                // Records whether any subfolder at this level matched path. If none did, this node
                // is the deepest folder of path and is selected below.
                bool bPathFound = false;
                // "C:\Tools\fw" gives "C:", "Tools", "fw" and "/tmp/fw" gives "", "tmp", "fw": the
                // drive node is level 0, so a subfolder of parentNode is at parentNode.Level + 1.
                string[] sPathFolders = path.Split('\\', '/');
                foreach (DirectoryInfo dir in rootDir.GetDirectories())
                {
                    // Match on name of directory at its depth in path.
                    if (parentNode.Level + 1 < sPathFolders.Length && sPathFolders[parentNode.Level + 1] == dir.Name)
                    {
                        Trace.WriteLine(dir.Name);
                        // Traverse path for a match.
                        TreeNode childNode = new TreeNode();
                        childNode.ImageIndex = childNode.SelectedImageIndex = (int)TreeImages.ClosedFolder;
                        childNode.Text = dir.Name;
                        parentNode.Nodes.Add(childNode);
                        // The matched child gets no placeholder, because the recursive call below
                        // fills its children. Expand makes the path show opened.
                        childNode.Expand();
                        TreeNode goodNode = EnumerateDirectoryPath(childNode, path);
                        // After the recursion, the matched child's first child has empty text only
                        // when that folder had no subfolders and was given the placeholder below.
                        // That folder is then the end of the visible path and is selected here;
                        // otherwise a deeper call has already chosen the selection.
                        if (goodNode.Nodes[0].Text == "")
                        {
                            childNode.ImageIndex = childNode.SelectedImageIndex = (int)TreeImages.OpenFolder;
                            // Setting SelectedNode raises AfterSelect, which refreshes the file
                            // list for this folder.
                            treeViewDirList.SelectedNode = childNode;
                            Trace.WriteLine(treeViewDirList.SelectedNode.FullPath);
                        }
                        bPathFound = true;
                    }
                    else
                    {
                        // Add non-matching directories for the parent directory.
                        TreeNode childNode = new TreeNode();
                        childNode.ImageIndex = childNode.SelectedImageIndex = (int)TreeImages.ClosedFolder;
                        childNode.Text = dir.Name;
                        childNode.Nodes.Add("");
                        parentNode.Nodes.Add(childNode);
                    }
                }
                // A folder with no subfolders still gets a placeholder, so the caller's test on
                // Nodes[0] always has a child to read.
                if (parentNode.Nodes.Count == 0)
                {
                    parentNode.Nodes.Add("");
                }
                if (bPathFound == false)
                {
                    // Reached at the deepest level. For C:\Tools\fw.bin, no subfolder of Tools is
                    // named fw.bin, so Tools is selected and its files are listed.
                    treeViewDirList.SelectedNode = parentNode;
                }
            }
            catch (Exception)
            {
            }
            Trace.WriteLine("-EnumerateDirectoryPath");
            return parentNode;
        }

        /// <summary>
        /// Only nodes still holding the empty placeholder are filled, so expanding an already
        /// listed folder keeps its existing children.
        /// </summary>
        private void treeViewDirList_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            //check if the node has already been populated, if not, re-populate the children
            if (e.Node.Nodes[0].Text == "")
            {
                EnumerateDirectory(e.Node);
            }
        }

        private void treeViewDirList_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            #region change node's label & icon when collapsed
            // Drive nodes keep their own images; only folders showing the open image are switched
            // back to closed.
            if (e.Node.ImageIndex == (int)TreeImages.OpenFolder)
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = (int)TreeImages.ClosedFolder;
            }

            #endregion
        }

        #region Buttons
        private void buttonExit_Click(object sender, EventArgs e)
        {
            // Close raises MainForm_FormClosing, which cancels the close while a download has the
            // GUI locked.
            this.Close();
        }
        private void buttonClearResp_Click(object sender, EventArgs e)
        {
            textBoxResponse.Text = "";
        }

        /// <summary>
        /// Only the running worker is busy; CancelAsync on the idle one is reset by its next
        /// RunWorkerAsync.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            backgroundWorkerFlash.CancelAsync();
            backgroundWorkerBoot.CancelAsync();
        }

        private void buttonSetup_Click(object sender, EventArgs e)
        {
            // Setup opens the same configuration dialog as the toolbar button.
            toolStripButtonConfigComm_Click(sender, e);
        }

        /// <summary>
        /// Switches to flash mode and resets the file chooser: the tree is rebuilt at the working
        /// directory, the bar is cleared and the file name is reset, so a file picked in boot mode
        /// is not carried over.
        /// </summary>
        private void buttonFlash_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("+buttonFlash_Click");
            iExeMode = EXEMODE_FLASH;
            groupBoxAction.Text = "Flash - Select File";

            comboBoxDrives.SelectedIndex = 0;
            InitTree();

            progressBar1.Minimum = 0;
            progressBar1.Value = 0;

            comboBoxFileName.Text = "<Browse For File Name>";
            Trace.WriteLine("-buttonFlash_Click");

        }

        /// <summary>
        /// Same steps as buttonFlash_Click, for boot mode and .pbt files; the constructor repeats
        /// them at startup.
        /// </summary>
        private void buttonBoot_Click(object sender, EventArgs e)
        {
            iExeMode = EXEMODE_BOOT;
            groupBoxAction.Text = "Boot - Select File";

            comboBoxDrives.SelectedIndex = 0;
            InitTree();

            progressBar1.Minimum = 0;
            progressBar1.Value = 0;

            comboBoxFileName.Text = "<Browse For File Name>";
        }

        /// <summary>
        /// Acts only on an open port: it clears flash mode, then closes the port and reopens it
        /// after half a second. ProcessBootDownload calls it after its wait for the printer's
        /// reset.
        /// </summary>
        public  void Reconnect()
        {
            if (comm.GetState() == 1)
            {
                if (bFlashMode)
                {
                    bFlashMode = false;
                }

                comm.Close();
                System.Threading.Thread.Sleep(Communications.DELAY_500_MS);
                comm.Open();
            }
        }
        /// <summary>
        /// Sends the two bytes 0x1D 0xFF and, if the write succeeds, closes the port, waits 15 s
        /// and reopens it. The wait runs on the caller's thread: from buttonReset_Click that is the
        /// UI thread, and from DownloadFlash it is the flash worker.
        /// </summary>
        public  void ResetPrinter()
        {
            if (comm.GetState() == 1)
            {
                if (bFlashMode)
                {
                    bFlashMode = false;
                }

                if (WriteCommand("\\1D\\FF"))
                {
                    comm.Close();
                    Thread.Sleep(15000);
                    comm.Open();
                }
            }
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("+buttonReset_Click");
            ResetPrinter();
            Trace.WriteLine("-buttonReset_Click");
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("+buttonSend_Click");

            // Nothing is sent unless comm reports an open port (state 1); otherwise only Printer
            // closed is shown.
            if (comm.GetState() == 1)
            {
                if (iExeMode == EXEMODE_FLASH)
                {
                    // The path comes from the combo box text, whether it was typed, browsed for or
                    // filled in from the file list.
                    String sDownloadFile = comboBoxFileName.Text;

                    // The extension test runs on the upper-cased name; the file is opened under
                    // its name as it stands, as a case-sensitive file system needs. A name that
                    // does not exist is refused like one of the wrong type.
                    if (sDownloadFile.ToUpper().EndsWith(".BIN") && File.Exists(sDownloadFile))
                    {
                        textBoxMessages.Text += (sDownloadFile + "\r\n");
                        DialogResult drFlashMessage;

                        drFlashMessage = MessageBox.Show("Press OK to download Flash file, or press Cancel to abort.",
                        "Printer Flash Download",
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question);

                        if (drFlashMessage == DialogResult.OK)
                        {
                            textBoxMessages.Text += ("Starting Flash file download.\r\n");

                            FileInfo theFile = new FileInfo(sDownloadFile);
                            long fileLength = theFile.Length;
                            string sBuf = string.Format("File size {0}\r\n", fileLength);
                            textBoxMessages.Text += (sBuf);

                            // Integer division, used only for this message: a 150000-byte file
                            // shows 2 sectors. DownloadFlash counts again and sets the count to
                            // zero when the file is not a whole number of sectors.
                            long numSectors = fileLength / SECTOR_SIZE;
                            sBuf = string.Format("Number of sectors {0}\r\n", numSectors);
                            textBoxMessages.Text += (sBuf);

                            progressBar1.Minimum = 0;
                            // The bar is sized in bytes, and each completed sector adds
                            // SECTOR_SIZE. The cast needs the file length to fit in an int.
                            progressBar1.Maximum = (int)fileLength;
                            progressBar1.Step = (SECTOR_SIZE);
                            progressBar1.Value = 0;
                            this.progressBar1.Update();

                            // Controls are locked before the worker starts. Both completion paths
                            // unlock them, whether the download succeeded, failed or threw.
                            CommDisableGUI();

                            // RunWorkerAsync throws if this worker is still busy; the Send button
                            // is disabled during a run, so it cannot be pressed again until the
                            // worker completes.
                            backgroundWorkerFlash.RunWorkerAsync(sDownloadFile);
                        }
                    }
                    else
                    {
                        textBoxMessages.Text += ("Browse for file.\r\n");
                    }
                }
                else if (iExeMode == EXEMODE_BOOT)
                {
                    String sDownloadBootFile = comboBoxFileName.Text;

                    if (sDownloadBootFile.ToUpper().EndsWith(".PBT") && File.Exists(sDownloadBootFile))
                    {
                        textBoxMessages.Text += (sDownloadBootFile + "\r\n");
                        DialogResult drBootMessage;

                        drBootMessage = MessageBox.Show("Press OK to download BOOT file, or press Cancel to abort.",
                        "Printer BOOT Download",
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question);

                        if (drBootMessage == DialogResult.OK)
                        {
                            textBoxMessages.Text += ("Download Boot.\r\n");

                            FileInfo theFile = new FileInfo(sDownloadBootFile);
                            int fileLength = (int)theFile.Length;

                            progressBar1.Minimum = 0;
                            progressBar1.Maximum = fileLength;
                            // Boot progress advances once per full 256-byte packet. The final
                            // partial chunk adds no step, and ProcessBootDownload adds one more
                            // after reconnecting.
                            progressBar1.Step = (PACKET_SIZE);
                            progressBar1.Value = 0;
                            this.progressBar1.Update();

                            CommDisableGUI();

                            backgroundWorkerBoot.RunWorkerAsync(sDownloadBootFile);
                        }
                    }
                    else
                    {
                        textBoxMessages.Text += ("Browse for file.\r\n");
                    }
                }
            }
            else
            {
                textBoxMessages.Text += ("Printer closed.\r\n");
            }

            Trace.WriteLine("+buttonSend_Click");
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            textBoxMessages.Clear();
        }

        #endregion

        /// <summary>
        /// Writes the three bytes 0x1B 0x5B 0x7D and waits for no reply. BOOTMODE_OK only means
        /// WriteCommand returned true, which it also does when the port is not open.
        /// </summary>
        static State SwitchToDownloadMode()
        {
            State eErr = State.COMM_ERROR;

            if (WriteCommand("\\1B\\5B\\7D"))
            {
                bFlashMode = true;
                eErr = State.BOOTMODE_OK;
            }
            return eErr;
        }

        /// <summary>
        /// Sends 0x1D 0x0E and expects one reply byte. ACK gives ERASE_OK, any other single byte
        /// gives ERASE_FAIL, and no reply or a reply of another length gives INVALID_STATUS.
        /// </summary>
        State EraseFlash()
        {
            State eErr = State.ERASE_OK;

            string sResponse = WriteAndWaitForAnswer("\\1D\\0E", 1);

            if (sResponse.Length == 1)
            {
                if (sResponse[0] != (int)Communications.ASCIIFunc.ACK)
                {
                    eErr = State.ERASE_FAIL;
                }
            }
            else
            {
                eErr = State.INVALID_STATUS;
            }

            return eErr;
        }

        /// <summary>
        /// The sector number is sent as one escaped hex byte: sector 10 gives the text \1D\10\0A,
        /// sent as 0x1D 0x10 0x0A. The reply rules are the same as in EraseFlash.
        /// </summary>
        static State EraseFlashSector(int iSectorNum)
        {
            State eErr = State.ERASE_OK;
            string sData = string.Format("\\{0:X2}", iSectorNum);
            string sCmd = "\\1D\\10" + sData;
            string sResponse = WriteAndWaitForAnswer(sCmd, 1);

            if (sResponse.Length == 1)
            {
                if (sResponse[0] != (int)Communications.ASCIIFunc.ACK)
                {
                    eErr = State.ERASE_FAIL;
                }
            }
            else
            {
                eErr = State.INVALID_STATUS;
            }
            return eErr;
        }

        /// <summary>
        /// Sends 0x1D 0x02 followed by the sector as one byte, so sector 3 gives \1D\02\03. Returns
        /// true only on a single ACK byte.
        /// </summary>
        static bool SelectFlashSector(int iSectorNum)
        {
            bool bRet = true;

            string sNumber = string.Format("{0:X2}", iSectorNum);
            string sResponse = WriteAndWaitForAnswer("\\1D\\02" + "\\" + sNumber, 1);

            if (sResponse.Length == 1)
            {
                if (sResponse[0] != (int)Communications.ASCIIFunc.ACK)
                {
                    bRet = false;
                }
            }
            else
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Turns command text into bytes: a backslash and the next two hex digits make one byte,
        /// and any other character is sent as its low byte. Example: \1D\10\0A gives 0x1D 0x10
        /// 0x0A. The first pass counts the output bytes to size the array, and the second pass
        /// fills it.
        /// </summary>
        static bool WriteCommand(string sCommand)
        {
            bool bRet = true;

            // When the port is not open (state other than 1), nothing is written and true is still
            // returned.
            if (comm.GetState() == 1)
            {
                byte[] byteOutputPacket = null;

                int j = 0;
                UInt32 i = 0;
                int iNumSymbols = sCommand.Length;

                Trace.WriteLine("WriteCommand: " + sCommand);

                // Counting pass: \1D\FF is six characters but only two bytes.
                while (j < iNumSymbols)
                {
                    char cSymbol = sCommand[j++];

                    if (cSymbol == '\\')
                    {
                        // The two hex digits that follow make one byte.
                        j += 2;
                        i++;
                    }
                    else
                    {
                        i++;
                    }
                }

                byteOutputPacket = new byte[i];

                j = 0;
                i = 0;

                while (j < iNumSymbols)
                {
                    char cSymbol = sCommand[j++];

                    if (cSymbol == '\\')
                    {
                        byte ucData = 0;
                        cSymbol = sCommand[j++];
                        // Upper and lower case hex digits are both accepted. A character that is
                        // not a hex digit adds 0 to its half of the byte and raises no error.
                        if ((cSymbol >= 'a') && (cSymbol <= 'f'))
                        {
                            ucData = (byte)((cSymbol - 'a') + 10);
                        }
                        else if ((cSymbol >= 'A') && (cSymbol <= 'F'))
                        {
                            ucData = (byte)((cSymbol - 'A') + 10);
                        }
                        else if ((cSymbol >= '0') && (cSymbol <= '9'))
                        {
                            ucData = (byte)(cSymbol - '0');
                        }

                        // The first digit is the high half of the byte: for \7D, 7 * 16 = 112,
                        // plus D (13), gives 125, which is 0x7D.
                        ucData *= 16;

                        cSymbol = sCommand[j++];
                        if ((cSymbol >= 'a') && (cSymbol <= 'f'))
                        {
                            ucData += (byte)((cSymbol - 'a') + 10);
                        }
                        else if ((cSymbol >= 'A') && (cSymbol <= 'F'))
                        {
                            ucData += (byte)((cSymbol - 'A') + 10);
                        }
                        else if ((cSymbol >= '0') && (cSymbol <= '9'))
                        {
                            ucData += (byte)(cSymbol - '0');
                        }

                        byteOutputPacket[i] = ucData;
                        i++;
                    }
                    else
                    {
                        byteOutputPacket[i] = (byte)cSymbol;
                        i++;
                    }
                }

                // Success means comm.Write reports that every byte was written; a partial write
                // gives false.
                if (comm.Write(byteOutputPacket, i) != i)
                {
                    bRet = false;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the reply only when exactly nResponseLength characters came back, and an empty
        /// string otherwise. Callers treat an empty reply as a failed or invalid status. A failed
        /// write also gives the empty string, without any read.
        /// </summary>
        static string WriteAndWaitForAnswer(string sCmd, Int32 nResponseLength)
        {
            string sRtn = "";

            if (WriteCommand(sCmd))
            {
                Int32 nCmdTimeout = 0;
                Int32 nRetLength = 0;

                //
                // We expect the unit to respond with nResponseLength.
                // No more than 3 seconds of trying are allowed.
                //
                while (nCmdTimeout < 300)
                {
                    // Polls up to 300 times with 10 ms pauses, about 3 s plus read time, and stops
                    // at the first read that returns anything. A short first read is not topped
                    // up, so it fails the length check below.
                    nRetLength = comm.Read(ref sRtn, nResponseLength);

                    if (nRetLength > 0)
                    {
                        break;
                    }
                    nCmdTimeout++;
                    System.Threading.Thread.Sleep(10);
                }

                if (nRetLength != nResponseLength)
                {
                    sRtn = "";
                    Trace.WriteLine("WriteAndWaitForAnswer - Failed comm.read.");
                }
                else
                {
                    // The per-character lines are for the trace only; sRtn is returned unchanged.
                    char[] theCharArray = sRtn.ToCharArray();

                    foreach (char asChar in theCharArray)
                    {
                        int iAscii = System.Convert.ToInt32(asChar);
                        String sHexVal = String.Format("{0:X}", iAscii);
                        String sTrace = "WriteAndWaitForAnswer Hex value of response is: " + sHexVal;
                        Trace.WriteLine(sTrace);
                    }
                }
            }
            return sRtn;
        }

        /// <summary>
        /// Sends 0x1D 0x01 and takes the sector count as the single reply byte plus one, so a reply
        /// of 0x1F gives 32 sectors. Without a usable reply the count stays 0, which still passes
        /// when the file has 0 whole sectors.
        /// </summary>
        static State CheckFlashSize()
        {
            State eErr = State.FLASHSIZE_OK;
            String sCmd = "\\1D\\01";
            Int32 iNumFlashSectors = 0;

            string sResponse = WriteAndWaitForAnswer(sCmd, 1);

            if (sResponse.Length > 0)
            {
                char[] theCharArray = sResponse.ToCharArray();
                foreach (char asChar in theCharArray)
                {
                    int iAscii = System.Convert.ToInt32(asChar);
                    String sHexVal = String.Format("{0:X}", iAscii);
                    String sTrace = "CheckFlashSize -Hexadecimal value of " + asChar + " is " + sHexVal;
                    Trace.WriteLine(sTrace);
                }

                if (sResponse.Length == 1)
                {
                    iNumFlashSectors = sResponse[0] + 1;
                    Trace.WriteLine("Max Sectors: " + iNumFlashSectors);
                }
            }

            // Example: a 4-sector file (262144 bytes) against a reply of 0x02 gives a count of 3,
            // and 3 < 4 is too small.
            if (iNumFlashSectors < m_iNumFileSectors)
            {
                eErr = State.FLASHSIZE_TOO_SMALL;
                Trace.WriteLine("CheckFlashSize: FLASHSIZE_TOO_SMALL");
                Trace.WriteLine("MaxSectors: " + iNumFlashSectors + " FileSectors: " + m_iNumFileSectors);
            }

            return eErr;
        }
        /// <summary>
        /// Sends 0x1D 0x0F and expects an ACK. It then polls up to 30 times at 100 ms for two CRC
        /// bytes, low byte first, so 0x34 then 0x12 give 0x1234. The CRC is only traced. A missing
        /// or short CRC reply still returns CHECKCRC_OK, while a missing or non-ACK first reply
        /// returns CHECKCRC_FAIL.
        /// </summary>
        static State GetCRC()
        {
            State eErr = State.CHECKCRC_OK;
            UInt32 uiCRC = 0;
            String sCmd = "\\1D\\0F";

            string sResponse = WriteAndWaitForAnswer(sCmd, 1);

            if (sResponse.Length == 1)
            {
                //
                // Should receive an ACK at this point.
                //
                if (sResponse[0] == (int)Communications.ASCIIFunc.ACK)
                {
                    String sCRCResponse = "";
                    Int32 nCRCBytesRead = 0;
                    Int32 nTimeoutCount = 0;
                    
                    while(nTimeoutCount < 30)
                    {
                        Thread.Sleep(100);
                        nCRCBytesRead = comm.Read(ref sCRCResponse, 2);

                        if (nCRCBytesRead > 0)
                        {
                            break;
                        }
                        nTimeoutCount++;
                    }

                    if (nCRCBytesRead == 2)
                    {
                        uiCRC = System.Convert.ToUInt32(sCRCResponse[0]);
                        uiCRC += System.Convert.ToUInt32(sCRCResponse[1]) << 8;
                        
                        string sTrace = string.Format("Printer Flash CRC is: {0:x}\r\n", uiCRC);
                        Trace.WriteLine(sTrace);
                    }
                    else
                    {
                        Trace.WriteLine("Flash CRC check failed. Error reading CRC.");
                    }
                }
                else
                {
                    eErr = State.CHECKCRC_FAIL;
                    Trace.WriteLine("Flash main CRC check failed.");
                }
            }
            else
            {
                eErr = State.CHECKCRC_FAIL;
                Trace.WriteLine("Flash main CRC check failed.");
            }

            return eErr;
        }

        /// <summary>
        /// Sends 0x1D 0x06 and passes only on a single ACK byte. DownloadFlash's CHECK_CRC step
        /// calls GetCRC, not this method.
        /// </summary>
        State CheckCRC()
        {
            State eErr = State.CHECKCRC_OK;
            String sCmd = "\\1D\\06";

            string sResponse = WriteAndWaitForAnswer(sCmd, 1);

            if (sResponse.Length == 1)
            {
                if (sResponse[0] != (int)Communications.ASCIIFunc.ACK)
                {
                    eErr = State.CHECKCRC_FAIL;
                    Trace.WriteLine("Flash CheckCRC check failed.");
                }
            }
            else
            {
                eErr = State.CHECKCRC_FAIL;
            }

            return eErr;
        }

        /// <summary>
        /// Runs on the flash worker thread, and each helper returns the next State. START sends the
        /// mode switch. BOOTMODE_OK waits 1 s and checks the flash size. FLASHSIZE_OK moves to
        /// ERASE_OK, which here means ready to erase and write the file. Then come DOWNLOAD_OK, an
        /// optional CRC step, RESET_PRINTER and EXIT. Every failure state goes to EXIT without
        /// resetting the printer. Gives the state that led to EXIT: RESET_PRINTER when the
        /// download went through, otherwise the failure.
        /// </summary>
        State DownloadFlash(BackgroundWorker bw, String FileName)
        {
            Trace.WriteLine("+DownloadFlash");
            FileInfo theFile = new FileInfo(FileName);
            int fileLength = (int)theFile.Length;

            // Only a file made of whole 65536-byte sectors is counted: 131072 bytes gives 2, while
            // 131073 bytes gives 0. With 0, no sector is erased or written, and the run still ends
            // through DOWNLOAD_OK.
            m_iNumFileSectors = fileLength / SECTOR_SIZE;

            if ((fileLength % SECTOR_SIZE) > 0)
            {
                m_iNumFileSectors = 0;
            }

            State eState = State.START;
            // eLastState keeps the state handled in the last pass, because eState is always EXIT
            // when the loop ends.
            State eLastState = eState;

            while (eState != State.EXIT)
            {
                eLastState = eState;
                switch (eState)
                {
                    case State.START:
                        {
                            Trace.WriteLine("DownloadFlash.SwitchToDownloadMode START");
                            eState = SwitchToDownloadMode();
                        }
                        break;
                    case State.FLASHSIZE_TOO_SMALL:
                        {
                            Trace.WriteLine("DownloadFlash.FLASHSIZE_TOO_SMALL");
                            eState = State.EXIT;
                        }
                        break;
                    case State.FLASHSIZE_OK:
                        {
                            Trace.WriteLine("DownloadFlash.FLASHSIZE_OK");
                            eState = State.ERASE_OK;
                        }
                        break;
                    case State.BOOTMODE_OK:
                        {
                            Trace.WriteLine("DownloadFlash.BOOTMODE_OK");
                            System.Threading.Thread.Sleep(Communications.DELAY_1_SECOND);
                            eState = CheckFlashSize();
                            // A too-small answer is checked once more before the state machine
                            // moves to FLASHSIZE_TOO_SMALL and exits.
                            if (eState == State.FLASHSIZE_TOO_SMALL)
                            {
                                eState = CheckFlashSize();
                            }
                            break;
                        }
                    case State.ERASE_OK:
                        {
                            Trace.WriteLine("DownloadFlash.ERASE_OK");
                            // DownloadBinaryFile erases and then writes every sector, and returns
                            // DOWNLOAD_OK or the failure that stopped it.
                            eState = DownloadBinaryFile(bw, FileName);
                            break;
                        }
                    case State.ERASE_FAIL:
                        {
                            Trace.WriteLine("DownloadFlash.ERASE_FAIL");
                            eState = State.EXIT;
                            break;
                        }
                    case State.DOWNLOAD_OK:
                        {
                            Trace.WriteLine("DownloadFlash.DOWNLOAD_OK");
                            // The CRC step is taken only in mode 2, which the constructor selects
                            // for a startup configuration beginning with COM.
                            if (comm.GetMode() == 2)
                            {
                                eState = State.CHECK_CRC;
                            }
                            else
                            {
                                eState = State.RESET_PRINTER;
                            }
                            break;
                        }
                    case State.DOWNLOAD_FAIL:
                        {
                            Trace.WriteLine("DownloadFlash.DOWNLOAD_FAIL");
                            eState = State.EXIT;
                            break;
                        }

                    case State.CHECK_CRC:
                        {
                            Trace.WriteLine("DownloadFlash.CHECKCRC");
                            eState = GetCRC();
                            break;
                        }
                    case State.CHECKCRC_OK:
                        {
                            Trace.WriteLine("DownloadFlash.CHECKCRC_OK");
                            eState = State.RESET_PRINTER;
                            break;
                        }
                    case State.CHECKCRC_FAIL:
                        {
                            Trace.WriteLine("DownloadFlash.CHECKCRC_FAIL");
                            eState = State.EXIT;
                            break;
                        }
                    case State.RESET_PRINTER:
                        {
                            Trace.WriteLine("DownloadFlash.RESET_PRINTER");
                            AppendText("Reset Printer\r\n");
                            // This runs on the worker thread, so the 15 s wait inside ResetPrinter
                            // holds the worker, not the UI. The RESET_PRINTER state recorded here
                            // is what the completion handler counts as success.
                            ResetPrinter();
                            eState = State.EXIT;
                            break;
                        }
                    case State.COMM_ERROR:
                        {
                            Trace.WriteLine("DownloadFlash.COMM_ERROR");
                            eState = State.EXIT;
                            break;
                        }
                    case State.COMM_TIMEOUT:
                        {
                            Trace.WriteLine("DownloadFlash.COMM_TIMEOUT");
                            eState = State.EXIT;
                            break;
                        }
                    case State.INVALID_STATUS:
                        {
                            Trace.WriteLine("DownloadFlash.INVALID_STATUS");
                            eState = State.EXIT;
                            break;
                        }
                    case State.INVALID_SECTOR:
                        {
                            Trace.WriteLine("DownloadFlash.INVALID_SECTOR");
                            eState = State.EXIT;
                            break;
                        }
                    case State.ABORT:
                        {
                            Trace.WriteLine("DownloadFlash.ABORT");
                            eState = State.EXIT;
                            break;
                        }
                    default:
                    case State.EXIT:
                        break;
                }
            }
            Trace.WriteLine("-DownloadFlash");
            return eLastState;
        }

        State DownloadBinaryFile(System.ComponentModel.BackgroundWorker bw, String fileName)
        {
            Trace.WriteLine("+DownloadBinaryFile");
            State eErr = State.DOWNLOAD_OK;

            // A missing file skips all sector work and returns DOWNLOAD_OK unchanged.
            if (File.Exists(fileName))
            {
                int iPacketCount = 0;
                byte ucPacketLowByte;
                byte ucPacketHighByte;
                byte ucPacketDummyByte;
                byte ucPacketByteCount;
                byte[] byteFromFile;

                // File to read:
                BinaryReader theReader = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read));

                // The first pass erases every sector before any data is sent. A sector whose
                // selection is not acknowledged is skipped without an erase or an error. A failed
                // erase sets ABORT, which stops the rest of this pass and all of the second.
                for (int i = 0; i < m_iNumFileSectors; i++)
                {
                    if (eErr != State.DOWNLOAD_OK)
                    {
                        break;
                    }
                    //
                    // First we need to erase the sector.
                    //
                    if (SelectFlashSector(i))
                    {
                        string sTrace = string.Format("Erase Sector {0}", i);
                        Trace.WriteLine(sTrace);
                        AppendText(sTrace + "\r\n");
                        State eRetState = EraseFlashSector(i);
                        if (eRetState != State.ERASE_OK)
                        {
                            eErr = State.ABORT;
                        }
                    }
                }

                // The second pass writes the sectors in order from one reader, so sector j takes
                // the file's bytes from j * 65536 onward.
                for (int j = 0; j < m_iNumFileSectors; j++)
                {
                    if (eErr != State.DOWNLOAD_OK)
                    {
                        break;
                    }

                    if (SelectFlashSector(j))
                    {
                        string sTrace = string.Format("Downloading Sector {0}", j);
                        Trace.WriteLine(sTrace);
                        AppendText(sTrace + "\r\n");
                        //
                        // Send Start Command
                        //
                        iPacketCount = 0;
                        for (long lPacketCount = 0; lPacketCount < SECTOR_SIZE; lPacketCount += PACKET_SIZE)
                        {
                            // Cancel stops the download between packets, as an unacknowledged
                            // erase does.
                            if (bw.CancellationPending)
                            {
                                eErr = State.ABORT;
                            }
                            if (eErr != State.DOWNLOAD_OK)
                            {
                                break;
                            }
                            string sSendSectorCommand;
                            sSendSectorCommand = "\\1D\\11";
                            // iPacketCount goes from 0 to 65280 in steps of 256, so the first byte
                            // after 1D 11 is always 0 and the next is the packet index within the
                            // sector. The fourth packet (768) gives \1D\11\00\03\00\01.
                            ucPacketLowByte = (byte)(iPacketCount / PACKET_SIZE);
                            ucPacketHighByte = (byte)(iPacketCount % PACKET_SIZE);
                            ucPacketDummyByte = 0;
                            ucPacketByteCount = 1;
                            iPacketCount += PACKET_SIZE;
                            string sPacketCount = string.Format("\\{0:X2}" + "\\{1:X2}" + "\\{2:X2}" + "\\{3:X2}", ucPacketHighByte, ucPacketLowByte, ucPacketDummyByte, ucPacketByteCount);
                            sSendSectorCommand += sPacketCount;

                            Trace.WriteLine(sSendSectorCommand);

                            // A failed header write is only traced; the reply check below decides
                            // whether the packet failed.
                            if (!WriteCommand(sSendSectorCommand))
                            {
                                Trace.WriteLine("Write falure on packet command: " + sSendSectorCommand);
                            }
                            
                            byteFromFile = theReader.ReadBytes(PACKET_SIZE);

                            // Data goes out only when a full 256 bytes were read. A short read
                            // sends no data but still waits for a reply.
                            if (byteFromFile.Length == PACKET_SIZE)
                            {
                                if (comm.Write(byteFromFile, PACKET_SIZE) == PACKET_SIZE)
                                {
                                    Trace.WriteLine("Sent packet: " + lPacketCount.ToString());
                                }
                                else
                                {
                                    Trace.WriteLine("Write falure on packet: " + lPacketCount.ToString());
                                }
                            }

                            //
                            // and eat up the response.
                            //
                            String sRXString = "";
                            Int32 nBytesRead = 0;

                            Int32 nTimeoutCount = 0;
                            // Polls up to 3000 times with 1 ms sleeps, so at least about 3 s, for
                            // the printer's one-byte reply to this packet.
                            while (nTimeoutCount < 3000)
                            {
                                nBytesRead = comm.Read(ref sRXString, 1);

                                if (nBytesRead > 0)
                                {
                                    break;
                                }
                                nTimeoutCount++;
                                System.Threading.Thread.Sleep(1);
                            }

                            if (nBytesRead == 0)
                            {
                                Trace.WriteLine("Read timeout while reading response.");
                            }

                            // Exactly one reply byte is needed. ACK moves on to the next packet,
                            // NAK or any other byte ends with DOWNLOAD_FAIL, and no reply ends
                            // with INVALID_STATUS.
                            if (sRXString.Length == 1)
                            {
                                if (sRXString[0] != (int)Communications.ASCIIFunc.ACK)
                                {
                                    sTrace = string.Format("Bad Status: {0:X2}", sRXString[0]);

                                    if(sRXString[0] == (int)Communications.ASCIIFunc.NAK)
                                    {
                                        Trace.WriteLine(string.Format("DownloadBinaryFile Got NAK on sector cmd: {0}", sSendSectorCommand));
                                    }
                                    else
                                    {
                                        Trace.WriteLine(sTrace);
                                    }
                                    eErr = State.DOWNLOAD_FAIL;
                                    break;
                                }
                            }
                            else
                            {
                                Trace.WriteLine("INVALID_STATUS");
                                eErr = State.INVALID_STATUS;
                                break;
                            }
                        }
                        // One step per sector, including a sector cut short by a failure or a
                        // cancel.
                        ShowProgress();
                    }
                    else
                    {
                        AppendText("Invalid Sector.\r\n");
                        eErr = State.INVALID_SECTOR;
                        break;
                    }
                }
                // Closed here once both passes have ended, whether they finished or stopped early.
                theReader.Close();
                theReader.Dispose();
                return eErr;
            }
            Trace.WriteLine("-DownloadBinaryFile");
            return eErr;
        }

        private void serialPort1_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            // Pin changes are only traced, and only while the port is open.
            if (!serialPort1.IsOpen)
                return;

            Trace.WriteLine("Serial serialPort1_PinChanged " + e.EventType.ToString());
        }

        private void textBoxPortStatus_DoubleClick(object sender, EventArgs e)
        {
            String sCommCfgString = "";

            // Double-clicking the status box toggles the port: an open port is closed, otherwise
            // it is opened. The returned text replaces the status.
            if (comm.GetState() == 1)
            {
                sCommCfgString = comm.Close();
                Int32 iState = comm.GetState();
                Trace.WriteLine("Port close state= " + iState.ToString());
            }
            else
            {
                sCommCfgString = comm.Open();
                Int32 iState = comm.GetState();
                Trace.WriteLine("Port open state= " + iState.ToString());
                if (iState != 1)
                {
                    textBoxMessages.Text += "Error opening port\r\n";
                }
            }
            textBoxPortStatus.Text = sCommCfgString;
        }

 

        private void backgroundWorkerFlash_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread. The file name comes from RunWorkerAsync in
            // buttonSend_Click, and the final State, as an int, becomes e.Result.
            BackgroundWorker worker = sender as BackgroundWorker;
            String sFileName = (String)e.Argument;

            e.Result = ProcessFlashDownload(worker, sFileName);
        }

        /// <summary>
        /// The while body runs at most once. CancellationPending is read before the download
        /// starts and between packets in DownloadBinaryFile. Only InvalidOperationException is
        /// caught here. BackgroundWorker stores any other exception in the completion event's
        /// Error, and RunWorkerCompleted still runs and re-enables the GUI. Returns the State
        /// that DownloadFlash gave, or 0 (START) when it did not run to its end.
        /// </summary>
        int ProcessFlashDownload(System.ComponentModel.BackgroundWorker bw, String sFileName)
        {
            int iRetVal = 0;

            try
            {
                Trace.WriteLine("Hello from worker");
                Trace.WriteLine(sFileName);

                while (!bw.CancellationPending)
                {
                    iRetVal = (int)DownloadFlash(bw, sFileName);
                    break;
                }
                Trace.WriteLine("Goodbye from worker");

            }
            catch (InvalidOperationException ex)
            {
                Trace.WriteLine("Caught Exception in ProcessFlashDownload " + ex.StackTrace);
            }
            return iRetVal;
        }

        private void backgroundWorkerFlash_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Trace.WriteLine("+backgroundWorkerFlash_RunWorkerCompleted");
            // Only a download that reached the printer reset went through.
            if (e.Error != null)
            {
                AppendText("Flash download failed: " + e.Error.Message + "\r\n");
            }
            else if ((State)e.Result != State.RESET_PRINTER)
            {
                AppendText("Flash download failed: " + (State)e.Result + "\r\n");
            }
            // Written on every completion, so each run ends with this line whatever its result.
            AppendText("Flash download exited.\r\n");

            // Unlocks the controls and sets m_bFormEnabled back to true, so the form can close
            // again.
            CommEnableGUI();

            Trace.WriteLine("-backgroundWorkerFlash_RunWorkerCompleted");
        }

        /// <summary>
        /// The designer leaves WorkerReportsProgress at its default of false, so progress is shown
        /// through ShowProgress instead and this handler is empty.
        /// </summary>
        private void backgroundWorkerFlash_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Also runs when the Exit button calls Close.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bFormEnabled == false)
            {
                //  We are busy downloading so make the user Cancel before exiting.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Streams the whole file to the port with no command header and no reply check: 256 bytes
        /// at a time, with a progress step per full chunk, then the remainder. If the file cannot
        /// be opened, it traces and returns, and ProcessBootDownload still goes on to report the
        /// file as downloaded.
        /// </summary>
        private void DownloadBoot(BackgroundWorker bw, String sFileName)
        {
            Trace.WriteLine("+DownloadBoot");
            FileInfo theFile = new FileInfo(sFileName);
            int fileLength = (int)theFile.Length;

            BinaryReader theReader = null;
            Int32 iPacketCount = 0;
            try
            {
                // File to read:
                theReader = new BinaryReader(File.Open(sFileName, FileMode.Open, FileAccess.Read));
            }
            catch(Exception )
            {
                Trace.WriteLine("DownloadBoot exception on new BinaryReader.");
                return;
            }

            // Cancel stops the packets that are not yet sent.
            while (iPacketCount < fileLength && !bw.CancellationPending)
            {
                byte[] byteFromFile;

                // Example: a 600-byte file sends 256, then 256, then the 88-byte remainder.
                if ((fileLength - iPacketCount) >= PACKET_SIZE)
                {
                    byteFromFile = theReader.ReadBytes(PACKET_SIZE);

                    if (byteFromFile.Length == PACKET_SIZE)
                    {
                        if (comm.Write(byteFromFile, PACKET_SIZE) == PACKET_SIZE)
                        {
                            Trace.WriteLine("Sent packet ");
                        }
                        else
                        {
                            Trace.WriteLine("Write failure on packet: ");
                        }
                    }

                    iPacketCount += PACKET_SIZE;
                    ShowProgress();
                }
                else
                {
                    int iSize = fileLength - iPacketCount;
                    byteFromFile = theReader.ReadBytes(iSize);

                    if (byteFromFile.Length == iSize)
                    {
                        if (comm.Write(byteFromFile, (uint)iSize) == iSize)
                        {
                            Trace.WriteLine("Sent remainder ");
                        }
                        else
                        {
                            Trace.WriteLine("Write failure last packet: ");
                        }
                    }

                    // Adding 100 beyond the remainder takes the count past fileLength (512 + 88 +
                    // 100 = 700 > 600), which ends the loop after the last chunk.
                    iPacketCount += (iSize + 100);
                }
            }
            theReader.Close();
            Trace.WriteLine("-DownloadBoot");
        }
        
        /// <summary>
        /// Runs the boot transfer once unless a cancel was already pending. It then waits 15 s for
        /// the printer to restart before Reconnect closes and reopens the port. It always returns
        /// 0, so e.Result carries no status.
        /// </summary>
        int ProcessBootDownload(System.ComponentModel.BackgroundWorker bw, String sFileName)
        {
            int iRetVal = 0;

            try
            {
                Trace.WriteLine("Hello from worker");
                Trace.WriteLine(sFileName);

                while (!bw.CancellationPending)
                {
                    DownloadBoot(bw, sFileName);
                    // Written even when DownloadBoot returned early or was cancelled partway
                    // through the file.
                    AppendText("File downloaded.\r\n");
                    AppendText("Wait Printer Reset.\r\n");
                    Thread.Sleep(15000);
                    Reconnect();
                    
                    ShowProgress();
                    break;
                }
                Trace.WriteLine("Goodbye from worker");

            }
            catch (InvalidOperationException ex)
            {
                Trace.WriteLine("Caught Exception in ProcessBootDownload " + ex.StackTrace);
            }
            return iRetVal;
        }

        private void backgroundWorkerBoot_DoWork(object sender, DoWorkEventArgs e)
        {
            // Same pattern as the flash DoWork handler: the file name in, and the int result out.
            BackgroundWorker worker = sender as BackgroundWorker;
            String sFileName = (String)e.Argument;
            e.Result = ProcessBootDownload(worker, sFileName);
        }

        private void backgroundWorkerBoot_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Unlike the flash handler, this one does not inspect e.Result, because
            // ProcessBootDownload always gives 0. Only an exception is reported as a failure.
            if (e.Error != null)
            {
                AppendText("Boot download failed: " + e.Error.Message + "\r\n");
            }
            AppendText("Boot download exited.\r\n");
            CommEnableGUI();
        }

        private void textBoxMessages_TextChanged(object sender, EventArgs e)
        {
            // Moves the caret to the end and scrolls to it, so the newest appended line is
            // visible. Refresh repaints the box at once rather than at the next normal paint.
            textBoxMessages.SelectionStart = textBoxMessages.Text.Length;
            textBoxMessages.ScrollToCaret();
            textBoxMessages.Refresh();
        }
    }
}
