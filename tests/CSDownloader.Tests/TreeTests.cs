/*
 * Checks MainForm's drive combo box, folder tree and file list on a system whose single drive is
 * "/". Make builds a workspace with both file kinds in the current folder and in fwFolder. The
 * helpers read the tree and the list through reflection and turn node paths into file paths.
 * Assertions check which folder is selected, that only files of the current mode are listed, and
 * that only nodes on the way to the selection are expanded.
 */
using System.Collections.Generic;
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
        /// <summary>
        /// Image indexes the tree uses for a collapsed folder and for an expanded one.
        /// </summary>
        private const int CLOSED_FOLDER = 3;
        private const int OPEN_FOLDER = 4;

        /// <summary>
        /// The current folder holds fw.bin and boot.pbt, and fwFolder holds x.bin, y.pbt and z.txt.
        /// </summary>
        private static Workspace Make(string sConfig = "COM,COM1,9600,OFF")
        {
            // fwFolder's files are 2 * 0x10000 = 131072 bytes, which is the size reported when one
            // of them is sent.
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
            // The root text "/" joined by the backslash separator becomes a doubled slash once
            // backslashes are replaced, and Substring(1) drops the first of the two.
            return node.FullPath.Replace('\\', '/').Substring(1);
        }

        private static TreeNode Child(TreeNode node, string sText)
        {
            // Single throws unless exactly one child has that text.
            return node.Nodes.Cast<TreeNode>().Single(n => n.Text == sText);
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            // Flattens depth-first, with each node listed before its descendants.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));
        }

        /// <summary>
        /// The tree ends at sFolder with sFiles listed, and no folder off the way to it was opened.
        /// </summary>
        private static void AssertOpenedAt(Workspace ws, string sFolder, params string[] sFiles)
        {
            TreeNode selected = Tree(ws).SelectedNode;
            Assert.Equal(sFolder, PathOf(selected));
            Assert.Equal(sFiles, Files(ws));
            // Collects the selected node and all its ancestors. Any other expanded node fails the
            // last assertion, which lists the FullPaths of the offending nodes.
            List<TreeNode> onTheWay = new List<TreeNode>();
            for (TreeNode node = selected; node != null; node = node.Parent)
            {
                onTheWay.Add(node);
            }
            Assert.Empty(AllNodes(Tree(ws).Nodes).Where(n => n.IsExpanded && !onTheWay.Contains(n)).Select(n => n.FullPath));
        }

        [Fact]
        public void StartFlashAndBootOpenTheTreeAtTheCurrentFolderWithItsFiles()
        {
            using (Workspace ws = Make())
            {
                // Below a folder named bin, as the root folder /bin is named.
                string sCurrent = Path.Combine(ws.Dir, "bin", "fw");
                Directory.CreateDirectory(sCurrent);
                // Startup.ini is copied as well, so the new current folder has its own
                // configuration file.
                foreach (string sName in new[] { "Startup.ini", "fw.bin", "boot.pbt" })
                {
                    File.Copy(Path.Combine(ws.Dir, sName), Path.Combine(sCurrent, sName));
                }
                Directory.SetCurrentDirectory(sCurrent);
                ws.Start();
                // Boot mode lists only .pbt files and flash mode only .bin files; switching mode
                // relists the same folder.
                AssertOpenedAt(ws, sCurrent, "boot.pbt");

                ws.Click("buttonFlash");
                AssertOpenedAt(ws, sCurrent, "fw.bin");

                ws.Click("buttonBoot");
                AssertOpenedAt(ws, sCurrent, "boot.pbt");
            }
        }

        [Fact]
        public void ChoosingADriveShowsItCollapsedAndFoldersExpandAndCollapse()
        {
            using (Workspace ws = Make())
            {
                ws.Start();
                ComboBox drives = Workspace.Field<ComboBox>(ws.Form, "comboBoxDrives");
                // Going through -1 forces a real change of index even when drive 0 is already
                // selected, so the tree is rebuilt with only the collapsed drive.
                drives.SelectedIndex = -1;
                drives.SelectedIndex = 0;
                TreeNode drive = Tree(ws).Nodes.Cast<TreeNode>().Single();
                Assert.Equal("/", drive.Text);
                Assert.False(drive.IsExpanded);

                drive.Expand();
                TreeNode folder = Child(drive, "tmp");
                folder.Expand();
                // Each Expand loads that level's subfolders. The workspace folder shows only
                // fwFolder, because files never become tree nodes.
                folder = Child(folder, Path.GetFileName(ws.Dir));
                folder.Expand();
                Assert.Equal(new[] { "fwFolder" }, folder.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());

                // Selecting the folder gives it the open-folder image, and collapsing it switches
                // back to the closed one.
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
                // At startup the current folder is selected. In boot mode fwFolder lists only
                // y.pbt, leaving out x.bin and z.txt.
                Tree(ws).SelectedNode = Child(Tree(ws).SelectedNode, "fwFolder");
                Assert.Equal(new[] { "y.pbt" }, Files(ws));

                Workspace.Field<ListBox>(ws.Form, "listBoxFileList").SelectedIndex = 0;
                string sFile = Workspace.Field<ComboBox>(ws.Form, "comboBoxFileName").Text;
                // Backslashes are replaced before the comparison, and File.Exists confirms that
                // the stored text still reaches the real file.
                Assert.Equal(Path.Combine(ws.Dir, "fwFolder", "y.pbt"), sFile.Replace('\\', '/'));
                Assert.True(File.Exists(sFile));
            }
        }

        [Fact]
        public void BrowsedFileOpensTheTreeAtItsFolder()
        {
            using (Workspace ws = Make())
            {
                // fw's name is part of fwFolder's.
                Directory.CreateDirectory(Path.Combine(ws.Dir, "fw"));
                ws.Start();
                ws.Click("buttonFlash");
                string sFile = Path.Combine(ws.Dir, "fwFolder", "x.bin");
                Workspace.Field<ComboBox>(ws.Form, "comboBoxFileName").Text = sFile;
                // ListDirectoryPath is private and is invoked by reflection with the tree and the
                // file path. A "fw" folder beside "fwFolder" checks that the walk matches whole
                // folder names, not prefixes.
                ws.Call("ListDirectoryPath", Tree(ws), sFile);
                AssertOpenedAt(ws, Path.Combine(ws.Dir, "fwFolder"), "x.bin");
            }
        }

        [Fact]
        public void SendWithAFileChosenFromTheListReachesTheDownload()
        {
            using (Workspace ws = Make("COM,{port},9600,ON"))
            {
                // A one-sector printer cannot take the two-sector file. Seeing "File size 131072"
                // still proves that the file chosen from the list reached the download.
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
