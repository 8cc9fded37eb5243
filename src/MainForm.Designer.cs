namespace CSDownloader
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonConfigComm = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClosePrinter = new System.Windows.Forms.ToolStripButton();
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.labelFileName = new System.Windows.Forms.Label();
            this.comboBoxFileName = new System.Windows.Forms.ComboBox();
            this.buttonFileBrowse = new System.Windows.Forms.Button();
            this.textBoxPortStatus = new System.Windows.Forms.TextBox();
            this.groupBoxPortSelection = new System.Windows.Forms.GroupBox();
            this.groupBoxAction = new System.Windows.Forms.GroupBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeViewDirList = new System.Windows.Forms.TreeView();
            this.listBoxFileList = new System.Windows.Forms.ListBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.comboBoxDrives = new System.Windows.Forms.ComboBox();
            this.panelConfig = new System.Windows.Forms.Panel();
            this.labelBoot = new System.Windows.Forms.Label();
            this.buttonBoot = new System.Windows.Forms.Button();
            this.labelFlash = new System.Windows.Forms.Label();
            this.buttonFlash = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBoxMessages = new System.Windows.Forms.GroupBox();
            this.textBoxMessages = new System.Windows.Forms.TextBox();
            this.buttonExit = new System.Windows.Forms.Button();
            this.groupBoxExecute = new System.Windows.Forms.GroupBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSend = new System.Windows.Forms.Button();
            this.buttonClear = new System.Windows.Forms.Button();
            this.buttonSetup = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxResponse = new System.Windows.Forms.TextBox();
            this.buttonClearResp = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.backgroundWorkerFlash = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerBoot = new System.ComponentModel.BackgroundWorker();
            this.toolStrip1.SuspendLayout();
            this.groupBoxPortSelection.SuspendLayout();
            this.groupBoxAction.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelConfig.SuspendLayout();
            this.groupBoxMessages.SuspendLayout();
            this.groupBoxExecute.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonConfigComm,
            this.toolStripButtonOpen,
            this.toolStripButtonClosePrinter});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(828, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonConfigComm
            // 
            this.toolStripButtonConfigComm.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonConfigComm.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonConfigComm.Image")));
            this.toolStripButtonConfigComm.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonConfigComm.Name = "toolStripButtonConfigComm";
            this.toolStripButtonConfigComm.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonConfigComm.Text = "toolStripButtonConfigComm";
            this.toolStripButtonConfigComm.ToolTipText = "Configure Communications\r\n";
            this.toolStripButtonConfigComm.Click += new System.EventHandler(this.toolStripButtonConfigComm_Click);
            // 
            // toolStripButtonOpen
            // 
            this.toolStripButtonOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonOpen.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonOpen.Image")));
            this.toolStripButtonOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonOpen.Text = "toolStripButtonOpen";
            this.toolStripButtonOpen.ToolTipText = "Open Printer";
            this.toolStripButtonOpen.Click += new System.EventHandler(this.toolStripButtonOpen_Click);
            // 
            // toolStripButtonClosePrinter
            // 
            this.toolStripButtonClosePrinter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClosePrinter.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonClosePrinter.Image")));
            this.toolStripButtonClosePrinter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClosePrinter.Name = "toolStripButtonClosePrinter";
            this.toolStripButtonClosePrinter.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonClosePrinter.Text = "Close Printer";
            this.toolStripButtonClosePrinter.Click += new System.EventHandler(this.toolStripButtonClosePrinter_Click);
            // 
            // serialPort1
            // 
            this.serialPort1.PinChanged += new System.IO.Ports.SerialPinChangedEventHandler(this.serialPort1_PinChanged);
            // 
            // labelFileName
            // 
            this.labelFileName.AutoSize = true;
            this.labelFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFileName.Location = new System.Drawing.Point(14, 24);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(95, 13);
            this.labelFileName.TabIndex = 1;
            this.labelFileName.Text = "Download File: ";
            // 
            // comboBoxFileName
            // 
            this.comboBoxFileName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.comboBoxFileName.FormattingEnabled = true;
            this.comboBoxFileName.Location = new System.Drawing.Point(17, 40);
            this.comboBoxFileName.Name = "comboBoxFileName";
            this.comboBoxFileName.Size = new System.Drawing.Size(289, 22);
            this.comboBoxFileName.TabIndex = 2;
            this.comboBoxFileName.Text = "<Browse For File Name>"; 
            // 
            // buttonFileBrowse
            // 
            this.buttonFileBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFileBrowse.Location = new System.Drawing.Point(312, 41);
            this.buttonFileBrowse.Name = "buttonFileBrowse";
            this.buttonFileBrowse.Size = new System.Drawing.Size(56, 22);
            this.buttonFileBrowse.TabIndex = 3;
            this.buttonFileBrowse.Text = "...>";
            this.buttonFileBrowse.UseVisualStyleBackColor = true;
            this.buttonFileBrowse.Click += new System.EventHandler(this.buttonFileBrowse_Click);
            // 
            // textBoxPortStatus
            // 
            this.textBoxPortStatus.Location = new System.Drawing.Point(15, 15);
            this.textBoxPortStatus.Multiline = true;
            this.textBoxPortStatus.Name = "textBoxPortStatus";
            this.textBoxPortStatus.Size = new System.Drawing.Size(278, 64);
            this.textBoxPortStatus.TabIndex = 5;
            this.textBoxPortStatus.DoubleClick += new System.EventHandler(this.textBoxPortStatus_DoubleClick);
            // 
            // groupBoxPortSelection
            // 
            this.groupBoxPortSelection.Controls.Add(this.textBoxPortStatus);
            this.groupBoxPortSelection.Location = new System.Drawing.Point(517, 127);
            this.groupBoxPortSelection.Name = "groupBoxPortSelection";
            this.groupBoxPortSelection.Size = new System.Drawing.Size(299, 95);
            this.groupBoxPortSelection.TabIndex = 6;
            this.groupBoxPortSelection.TabStop = false;
            this.groupBoxPortSelection.Text = "Ports Status";
            // 
            // groupBoxAction
            // 
            this.groupBoxAction.Controls.Add(this.splitContainer1);
            this.groupBoxAction.Controls.Add(this.progressBar1);
            this.groupBoxAction.Controls.Add(this.comboBoxDrives);
            this.groupBoxAction.Controls.Add(this.buttonFileBrowse);
            this.groupBoxAction.Controls.Add(this.comboBoxFileName);
            this.groupBoxAction.Controls.Add(this.labelFileName);
            this.groupBoxAction.Location = new System.Drawing.Point(126, 122);
            this.groupBoxAction.Name = "groupBoxAction";
            this.groupBoxAction.Size = new System.Drawing.Size(374, 402);
            this.groupBoxAction.TabIndex = 7;
            this.groupBoxAction.TabStop = false;
            this.groupBoxAction.Text = "Flash";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new System.Drawing.Point(16, 107);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeViewDirList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.listBoxFileList);
            this.splitContainer1.Size = new System.Drawing.Size(352, 239);
            this.splitContainer1.SplitterDistance = 246;
            this.splitContainer1.TabIndex = 9;
            // 
            // treeViewDirList
            // 
            this.treeViewDirList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewDirList.HideSelection = false;
            this.treeViewDirList.Location = new System.Drawing.Point(0, 0);
            this.treeViewDirList.Name = "treeViewDirList";
            this.treeViewDirList.Size = new System.Drawing.Size(246, 239);
            this.treeViewDirList.TabIndex = 5;
            this.treeViewDirList.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeViewDirList_AfterCollapse);
            this.treeViewDirList.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewDirList_BeforeExpand);
            this.treeViewDirList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewDirList_AfterSelect);
            // 
            // listBoxFileList
            // 
            this.listBoxFileList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxFileList.FormattingEnabled = true;
            this.listBoxFileList.Location = new System.Drawing.Point(0, 0);
            this.listBoxFileList.Name = "listBoxFileList";
            this.listBoxFileList.Size = new System.Drawing.Size(102, 239);
            this.listBoxFileList.TabIndex = 7;
            this.listBoxFileList.SelectedIndexChanged += new System.EventHandler(this.listBoxFileList_SelectedIndexChanged);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(17, 361);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(339, 23);
            this.progressBar1.TabIndex = 8;
            // 
            // comboBoxDrives
            // 
            this.comboBoxDrives.AllowDrop = true;
            this.comboBoxDrives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDrives.FormattingEnabled = true;
            this.comboBoxDrives.Location = new System.Drawing.Point(16, 79);
            this.comboBoxDrives.Name = "comboBoxDrives";
            this.comboBoxDrives.Size = new System.Drawing.Size(204, 21);
            this.comboBoxDrives.TabIndex = 6;
            this.comboBoxDrives.SelectedIndexChanged += new System.EventHandler(this.comboBoxDrives_SelectedIndexChanged);
            // 
            // panelConfig
            // 
            this.panelConfig.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelConfig.Controls.Add(this.labelBoot);
            this.panelConfig.Controls.Add(this.buttonBoot);
            this.panelConfig.Controls.Add(this.labelFlash);
            this.panelConfig.Controls.Add(this.buttonFlash);
            this.panelConfig.Location = new System.Drawing.Point(12, 67);
            this.panelConfig.Name = "panelConfig";
            this.panelConfig.Size = new System.Drawing.Size(78, 457);
            this.panelConfig.TabIndex = 8;
            // 
            // labelBoot
            // 
            this.labelBoot.AutoSize = true;
            this.labelBoot.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBoot.Location = new System.Drawing.Point(20, 79);
            this.labelBoot.Name = "labelBoot";
            this.labelBoot.Size = new System.Drawing.Size(33, 13);
            this.labelBoot.TabIndex = 3;
            this.labelBoot.Text = "Boot";
            // 
            // buttonBoot
            // 
            this.buttonBoot.BackgroundImage = global::CSDownloader.Properties.Resources.boot;
            this.buttonBoot.Location = new System.Drawing.Point(20, 42);
            this.buttonBoot.Name = "buttonBoot";
            this.buttonBoot.Size = new System.Drawing.Size(34, 31);
            this.buttonBoot.TabIndex = 2;
            this.buttonBoot.UseVisualStyleBackColor = true;
            this.buttonBoot.Click += new System.EventHandler(this.buttonBoot_Click);
            // 
            // labelFlash
            // 
            this.labelFlash.AutoSize = true;
            this.labelFlash.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFlash.Location = new System.Drawing.Point(18, 143);
            this.labelFlash.Name = "labelFlash";
            this.labelFlash.Size = new System.Drawing.Size(37, 13);
            this.labelFlash.TabIndex = 1;
            this.labelFlash.Text = "Flash";
            // 
            // buttonFlash
            // 
            this.buttonFlash.BackgroundImage = global::CSDownloader.Properties.Resources.flash1;
            this.buttonFlash.Location = new System.Drawing.Point(20, 106);
            this.buttonFlash.Name = "buttonFlash";
            this.buttonFlash.Size = new System.Drawing.Size(35, 34);
            this.buttonFlash.TabIndex = 0;
            this.buttonFlash.UseVisualStyleBackColor = true;
            this.buttonFlash.Click += new System.EventHandler(this.buttonFlash_Click);
            // 
            // groupBoxMessages
            // 
            this.groupBoxMessages.Controls.Add(this.textBoxMessages);
            this.groupBoxMessages.Location = new System.Drawing.Point(518, 229);
            this.groupBoxMessages.Name = "groupBoxMessages";
            this.groupBoxMessages.Size = new System.Drawing.Size(298, 170);
            this.groupBoxMessages.TabIndex = 10;
            this.groupBoxMessages.TabStop = false;
            this.groupBoxMessages.Text = "Status";
            // 
            // textBoxMessages
            // 
            this.textBoxMessages.AcceptsReturn = true;
            this.textBoxMessages.Location = new System.Drawing.Point(16, 18);
            this.textBoxMessages.Multiline = true;
            this.textBoxMessages.Name = "textBoxMessages";
            this.textBoxMessages.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxMessages.Size = new System.Drawing.Size(275, 139);
            this.textBoxMessages.TabIndex = 0;
            this.textBoxMessages.TextChanged += new System.EventHandler(this.textBoxMessages_TextChanged);
            // 
            // buttonExit
            // 
            this.buttonExit.Location = new System.Drawing.Point(725, 504);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(91, 24);
            this.buttonExit.TabIndex = 11;
            this.buttonExit.Text = "Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // groupBoxExecute
            // 
            this.groupBoxExecute.Controls.Add(this.buttonCancel);
            this.groupBoxExecute.Controls.Add(this.buttonSend);
            this.groupBoxExecute.Controls.Add(this.buttonClear);
            this.groupBoxExecute.Controls.Add(this.buttonSetup);
            this.groupBoxExecute.Controls.Add(this.buttonReset);
            this.groupBoxExecute.Location = new System.Drawing.Point(518, 405);
            this.groupBoxExecute.Name = "groupBoxExecute";
            this.groupBoxExecute.Size = new System.Drawing.Size(298, 89);
            this.groupBoxExecute.TabIndex = 12;
            this.groupBoxExecute.TabStop = false;
            this.groupBoxExecute.Text = "Execute";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(216, 56);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSend
            // 
            this.buttonSend.Location = new System.Drawing.Point(217, 17);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(74, 25);
            this.buttonSend.TabIndex = 3;
            this.buttonSend.Text = "Send";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // buttonClear
            // 
            this.buttonClear.Location = new System.Drawing.Point(120, 17);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(75, 23);
            this.buttonClear.TabIndex = 2;
            this.buttonClear.Text = "Clear Status";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // buttonSetup
            // 
            this.buttonSetup.Location = new System.Drawing.Point(12, 48);
            this.buttonSetup.Name = "buttonSetup";
            this.buttonSetup.Size = new System.Drawing.Size(86, 28);
            this.buttonSetup.TabIndex = 1;
            this.buttonSetup.Text = "Setup";
            this.buttonSetup.UseVisualStyleBackColor = true;
            this.buttonSetup.Click += new System.EventHandler(this.buttonSetup_Click);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(13, 17);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(85, 25);
            this.buttonReset.TabIndex = 0;
            this.buttonReset.Text = "Reset Printer";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(354, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 24);
            this.label2.TabIndex = 13;
            this.label2.Text = "Printer Utility";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelVersion.Location = new System.Drawing.Point(132, 33);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(71, 15);
            this.labelVersion.TabIndex = 14;
            this.labelVersion.Text = "Version 3.0.2";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(418, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "Response:";
            // 
            // textBoxResponse
            // 
            this.textBoxResponse.Location = new System.Drawing.Point(497, 67);
            this.textBoxResponse.Name = "textBoxResponse";
            this.textBoxResponse.Size = new System.Drawing.Size(318, 20);
            this.textBoxResponse.TabIndex = 16;
            // 
            // buttonClearResp
            // 
            this.buttonClearResp.Location = new System.Drawing.Point(744, 92);
            this.buttonClearResp.Name = "buttonClearResp";
            this.buttonClearResp.Size = new System.Drawing.Size(70, 23);
            this.buttonClearResp.TabIndex = 17;
            this.buttonClearResp.Text = "Clear";
            this.buttonClearResp.UseVisualStyleBackColor = true;
            this.buttonClearResp.Click += new System.EventHandler(this.buttonClearResp_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "DRIVE.BMP");
            this.imageList1.Images.SetKeyName(1, "CDDRIVE.BMP");
            this.imageList1.Images.SetKeyName(2, "35FLOPPY.BMP");
            this.imageList1.Images.SetKeyName(3, "CLSDFOLD.bmp");
            this.imageList1.Images.SetKeyName(4, "OPENFOLD.BMP");
            // 
            // backgroundWorkerFlash
            // 
            this.backgroundWorkerFlash.WorkerSupportsCancellation = true;
            this.backgroundWorkerFlash.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerFlash_DoWork);
            this.backgroundWorkerFlash.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerFlash_ProgressChanged);
            this.backgroundWorkerFlash.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerFlash_RunWorkerCompleted);
            // 
            // backgroundWorkerBoot
            // 
            this.backgroundWorkerBoot.WorkerSupportsCancellation = true;
            this.backgroundWorkerBoot.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerBoot_DoWork);
            this.backgroundWorkerBoot.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerBoot_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(828, 539);
            this.Controls.Add(this.buttonClearResp);
            this.Controls.Add(this.textBoxResponse);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBoxExecute);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.groupBoxMessages);
            this.Controls.Add(this.panelConfig);
            this.Controls.Add(this.groupBoxAction);
            this.Controls.Add(this.groupBoxPortSelection);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "C# Printer  Utility";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.groupBoxPortSelection.ResumeLayout(false);
            this.groupBoxPortSelection.PerformLayout();
            this.groupBoxAction.ResumeLayout(false);
            this.groupBoxAction.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panelConfig.ResumeLayout(false);
            this.panelConfig.PerformLayout();
            this.groupBoxMessages.ResumeLayout(false);
            this.groupBoxMessages.PerformLayout();
            this.groupBoxExecute.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.ToolStripButton toolStripButtonConfigComm;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.ComboBox comboBoxFileName;
        private System.Windows.Forms.Button buttonFileBrowse;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpen;
        private System.Windows.Forms.TextBox textBoxPortStatus;
        private System.Windows.Forms.ToolStripButton toolStripButtonClosePrinter;
        private System.Windows.Forms.GroupBox groupBoxPortSelection;
        private System.Windows.Forms.GroupBox groupBoxAction;
        private System.Windows.Forms.Panel panelConfig;
        private System.Windows.Forms.ComboBox comboBoxDrives;
        private System.Windows.Forms.TreeView treeViewDirList;
        private System.Windows.Forms.Button buttonFlash;
        private System.Windows.Forms.Label labelFlash;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.ListBox listBoxFileList;
        private System.Windows.Forms.GroupBox groupBoxMessages;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.GroupBox groupBoxExecute;
        private System.Windows.Forms.Button buttonSetup;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Button buttonSend;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxResponse;
        private System.Windows.Forms.Button buttonClearResp;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonBoot;
        private System.Windows.Forms.Label labelBoot;
        private System.Windows.Forms.TextBox textBoxMessages;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.ComponentModel.BackgroundWorker backgroundWorkerFlash;
        private System.ComponentModel.BackgroundWorker backgroundWorkerBoot;

    }
}
