using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CSDownloader.Tests
{
    /// <summary>
    /// The drive list, folder tree and file list where the drive is "/" and names keep their case.
    /// </summary>
    public class TreeTests
    {
        private const int CLOSED_FOLDER = 3;
        private const int OPEN_FOLDER = 4;

        /// <summary>
        /// The current folder holds fw.bin and boot.pbt, and fwFolder holds x.bin, y.pbt and z.txt.
        /// </summary>
        private static Workspace Make(string sConfig = "COM,COM1,9600,OFF")
        {
            Workspace ws = new Workspace(sConfig);
            File.WriteAllBytes(Path.Combine(ws.Dir, "fw.bin"), new byte[16]);
            File.WriteAllBytes(Path.Combine(ws.Dir, "boot.pbt"), new byte[16]);
            Directory.CreateDirectory(Path.Combine(ws.Dir, "fwFolder"));
            foreach (string sName in new[] { "x.bin", "y.pbt", "z.txt" })
            {
                File.WriteAllBytes(Path.Combine(ws.Dir, "fwFolder", sName), new byte[2 * 0x10000]);
            }
            return ws;
        }

        private static TreeView Tree(Workspace ws)
        {
            return Workspace.Field<TreeView>(ws.Form, "treeViewDirList");
        }

        private static string[] Files(Workspace ws)
        {
            return Workspace.Field<ListBox>(ws.Form, "listBoxFileList").Items.Cast<string>().ToArray();
        }

        /// <summary>
        /// "/\tmp\x" as the path it stands for, "/tmp/x".
        /// </summary>
        private static string PathOf(TreeNode node)
        {
            return node.FullPath.Replace('\\', '/').Substring(1);
        }

        private static TreeNode Child(TreeNode node, string sText)
        {
            return node.Nodes.Cast<TreeNode>().Single(n => n.Text == sText);
        }

        [Fact]
        public void StartFlashAndBootOpenTheTreeAtTheCurrentFolderWithItsFiles()
        {
            using (Workspace ws = Make())
            {
                ws.Start();
                Assert.Equal(ws.Dir, PathOf(Tree(ws).SelectedNode));
                Assert.Equal(new[] { "boot.pbt" }, Files(ws));

                ws.Click("buttonFlash");
                Assert.Equal(ws.Dir, PathOf(Tree(ws).SelectedNode));
                Assert.Equal(new[] { "fw.bin" }, Files(ws));

                ws.Click("buttonBoot");
                Assert.Equal(ws.Dir, PathOf(Tree(ws).SelectedNode));
                Assert.Equal(new[] { "boot.pbt" }, Files(ws));
            }
        }

        [Fact]
        public void ChoosingADriveShowsItCollapsedAndFoldersExpandAndCollapse()
        {
            using (Workspace ws = Make())
            {
                ws.Start();
                ComboBox drives = Workspace.Field<ComboBox>(ws.Form, "comboBoxDrives");
                drives.SelectedIndex = -1;
                drives.SelectedIndex = 0;
                TreeNode drive = Tree(ws).Nodes.Cast<TreeNode>().Single();
                Assert.Equal("/", drive.Text);
                Assert.False(drive.IsExpanded);

                drive.Expand();
                TreeNode folder = Child(drive, "tmp");
                folder.Expand();
                folder = Child(folder, Path.GetFileName(ws.Dir));
                folder.Expand();
                Assert.Equal(new[] { "fwFolder" }, folder.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());

                Tree(ws).SelectedNode = folder;
                Assert.Equal(OPEN_FOLDER, folder.ImageIndex);
                folder.Collapse();
                Assert.Equal(CLOSED_FOLDER, folder.ImageIndex);
            }
        }

        [Fact]
        public void SelectingAFolderListsItsFilesAndAFileFillsDownloadFile()
        {
            using (Workspace ws = Make())
            {
                ws.Start();
                Tree(ws).SelectedNode = Child(Tree(ws).SelectedNode, "fwFolder");
                Assert.Equal(new[] { "y.pbt" }, Files(ws));

                Workspace.Field<ListBox>(ws.Form, "listBoxFileList").SelectedIndex = 0;
                string sFile = Workspace.Field<ComboBox>(ws.Form, "comboBoxFileName").Text;
                Assert.Equal(Path.Combine(ws.Dir, "fwFolder", "y.pbt"), sFile.Replace('\\', '/'));
                Assert.True(File.Exists(sFile));
            }
        }

        [Fact]
        public void BrowsedFileOpensTheTreeAtItsFolder()
        {
            using (Workspace ws = Make())
            {
                ws.Start();
                string sFile = Path.Combine(ws.Dir, "fwFolder", "y.pbt");
                Workspace.Field<ComboBox>(ws.Form, "comboBoxFileName").Text = sFile;
                ws.Call("ListDirectory2", Tree(ws), sFile);
                Assert.Equal(Path.Combine(ws.Dir, "fwFolder"), PathOf(Tree(ws).SelectedNode));
                Assert.Equal(new[] { "y.pbt" }, Files(ws));
            }
        }

        [Fact]
        public void SendWithAFileChosenFromTheListReachesTheDownload()
        {
            using (Workspace ws = Make("COM,{port},9600,ON"))
            {
                ws.StartPrinter(1);
                ws.Start();
                ws.Click("buttonFlash");
                Tree(ws).SelectedNode = Child(Tree(ws).SelectedNode, "fwFolder");
                Workspace.Field<ListBox>(ws.Form, "listBoxFileList").SelectedIndex = 0;
                ws.SendAndWait("Flash download exited.");
                Assert.Contains("File size 131072", ws.Status);
            }
        }
    }
}
