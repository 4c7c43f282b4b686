/*
 * Presents the Windows shell namespace as a lazily filled tree rooted at the desktop, with each
 * node's Tag holding its Shell32.FolderItem. InitMgTreeView fills the ImageList's first two slots,
 * then cShell.InitTree builds the root and its first level. Folders that have contents get one
 * placeholder child tagged with a marker string, and the BeforeExpand handler has
 * cShell.ExpandTreeNode replace it with real children on first expansion. Icons from GetIcon are
 * appended to the shared ImageList, with indexes tracked through a counter passed by reference.
 * SearchFile expands and walks the tree to select a path, reading the static cShell.sfFDPath that
 * expansion records.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.Win32;
using System.IO;

namespace LibExplorer
{
    public class MgTreeView : TreeView
    {
        /// <summary>
        /// True only while SearchFile runs; the search moves SelectedNode through many nodes, and
        /// this flag makes GetSelectPath report an empty string instead of those intermediate
        /// paths.
        /// </summary>
        private bool IsFinding = false;

        public void InitMgTreeView()
        {
            // Must run once after construction: index 0 is the root node's image and index 1 is
            // the fallback image CreateTreeNode uses, so both slots are filled even when icon
            // lookup fails.
            ImageList iLst = new ImageList();
            iLst.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            iLst.ImageSize = new Size(16, 16);

            iLst.TransparentColor = System.Drawing.Color.Transparent;

            try
            {
                // Any exception while reading or adding the icon falls back to a blank 16x16
                // bitmap, keeping the desktop image at index 0.
                iLst.Images.Add(GetIcon.GUIDtoIcon(GetIcon.sGUID_Desktop));
            }
            catch (Exception)
            {
                Bitmap map = new Bitmap(16, 16);
                iLst.Images.Add((Image)map.Clone());
                map.Dispose();
            }
            // 2010.12.16 - クローンじゃないと警告
            
            try
            {
                // Same fallback for the computer icon, which must land at index 1.
                iLst.Images.Add(GetIcon.GUIDtoIcon(GetIcon.sGUID_MyComputer));
            }
            catch (Exception)
            {
                Bitmap map = new Bitmap(16, 16);
                iLst.Images.Add((Image)map.Clone());
                map.Dispose();
            }
            // 2010.12.16 - クローンじゃないと警告

            ImageList = iLst;
            // The ImageList keeps growing after this, because every node created appends its own
            // icons.
            cShell.InitTree(this, ImageList);
            if (Nodes.Count > 0)
            {
                // Expanding the root raises BeforeExpand, which only repopulates a node whose sole
                // child is the placeholder.
                Nodes[0].Expand();
            }
        }

        /// <summary>
        /// Returns the existing file or folder path of the selected node; empty when nothing is
        /// selected, the node's path does not exist, or a search is in progress.
        /// </summary>
        public string GetSelectPath()
        {
            string path = string.Empty;

            if (IsFinding == false)
            {
                path = cShell.GetFilePath(SelectedNode);
            }

            return path;
        }



        /// <summary>
        /// Selects the node for an existing file or folder path and returns whether it was found;
        /// for a path that exists as neither, the tree is left alone except that the root becomes
        /// selected.
        /// </summary>
        public bool SearchFile(string folderPath)
        {
            IsFinding = true;

            bool folderFound = false;


            if ((Directory.Exists(folderPath)==true) || (File.Exists(folderPath) == true))
            {
                // BeginUpdate and EndUpdate suppress redrawing while the search selects and
                // expands nodes along the way.
                BeginUpdate();

                // Drops one trailing backslash unless the path has three characters or fewer, so
                // 'C:\' stays as is while 'C:\Work\' becomes 'C:\Work' before being compared with
                // node paths.
                if (folderPath.Length > 3)
                {
                    if (folderPath.LastIndexOf("\\") == folderPath.Length - 1)
                    {
                        folderPath = folderPath.Substring(0, folderPath.Length - 1);
                    }
                }
                // The search starts at the desktop root's children; the root node itself is never
                // compared.
                SearchTreeNode(Nodes[0].Nodes, folderPath, ref folderFound);

                EndUpdate();
            }


            if (folderFound == false)
            {
                // With no match, the walk may have left SelectedNode on the last node visited, so
                // the root is selected instead.
                SelectedNode = Nodes[0];
            }


            IsFinding = false;

            return folderFound;
        }


        /// <summary >
        /// フォルダ名からTreeNodeを選択する
        /// </summary >
        /// <param name= "tnc" ></param >
        /// <param name= "path" ></param >
        /// <param name= "folderFound" ></param >
        private void SearchTreeNode(TreeNodeCollection tnc, string path, ref bool folderFound)
        {
            // ツリーの子ノードんの引数のtnに対して処理を行う。
            string nodePath;

            // Depth-first walk: folderFound is shared by reference across recursion levels, so
            // once any level sets it, every remaining iteration here and in the calling loops does
            // nothing.
            foreach(TreeNode tn in tnc) {


                if (folderFound == false)
                {
                    // Each visited node becomes selected in turn; the last one visited stays
                    // selected unless a match or SearchFile's reset to the root replaces it.
                    SelectedNode = tn;
                    
                    nodePath = string.Empty;

                    Shell32.FolderItem fdItem = (Shell32.FolderItem)tn.Tag;
                    string FDpath = fdItem.Path;
                    // For the item recorded in sfFDPath, the raw item path is used without
                    // GetFilePath's Directory.Exists and File.Exists checks; every other node goes
                    // through GetFilePath and yields an empty string when its path does not exist.
                    if (cShell.sfFDPath != string.Empty) {
                        if (FDpath.Equals(cShell.sfFDPath, StringComparison.CurrentCultureIgnoreCase))
                        {
                            nodePath = FDpath;
                        }
                        else {
                            nodePath = cShell.GetFilePath(tn);
                        }
                    }
                    else {
                        nodePath = cShell.GetFilePath(tn);
                    }

                    // Comparison ignores case under the current culture, so 'c:\work' matches
                    // 'C:\Work'.
                    if (path.Equals(nodePath, StringComparison.CurrentCultureIgnoreCase))
                    {
                        SelectedNode = tn;
                        tn.EnsureVisible();
                        folderFound = true;
                        break;
                    }
                    else if (path.IndexOf(nodePath, StringComparison.CurrentCultureIgnoreCase) > -1)
                    {
                        // Expanding fires BeforeExpand, which replaces a placeholder child with
                        // real children before the recursive call reads tn.Nodes.
                        tn.Expand();

                        //再帰呼び出し
                        SearchTreeNode(tn.Nodes, path, ref folderFound);
                    }

                }
            }
        }


        /// <summary>
        /// Fills a node's children just before it opens. A wait cursor shows during the shell
        /// enumeration, and any exception is shown in an error box instead of propagating, leaving
        /// the node with whatever children were added before it.
        /// </summary>
        void MgTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e) {
            // ビジーカーソル対応
            BeginUpdate();
            Cursor.Current = Cursors.WaitCursor;
            try {
                cShell.ExpandTreeNode(e.Node, ImageList);

            }
            catch(Exception ex) {
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Default;
            EndUpdate();
        }




        public MgTreeView()
        {
            // Hooks lazy expansion at construction, so the handler is active before InitMgTreeView
            // expands the root.
            BeforeExpand += new TreeViewCancelEventHandler(MgTreeView_BeforeExpand);
        }


        /// <summary>
        /// Icon lookups through the shell and the registry; each native icon handle obtained is
        /// destroyed after a managed clone is made, so callers own only the returned Icon.
        /// </summary>
        private class GetIcon
        {
            #region 変数
            /// <summary>
            /// Desktop and MyComputer are looked up as registry keys in InitMgTreeView; MyComputer
            /// and MyNetwork are also searched for in FolderItem.Path to recognise those folders
            /// during expansion.
            /// </summary>
            public const string sGUID_Desktop = "{9E56BE61-C50F-11CF-9A2C-00A0C90A90CE}";
            public const string sGUID_MyComputer = "{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
            public const string sGUID_MyNetwork = "{208D2C60-3AEA-1069-A2D7-08002B30309D}";
            #endregion

            #region Win API宣言
            /// <summary>
            /// ANSI layout with fixed 260- and 80-character buffers; the SHGetFileInfo import below
            /// uses DllImport's default ANSI marshalling, so the path argument and this struct
            /// agree.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            private struct SHFILEINFO
            {
                public IntPtr hIcon;
                public int iIcon;
                public uint dwAttributes;

                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
                public string szDisplayName;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
                public string szTypeName;
            };

            /// <summary>
            /// Only the flag bits combined in Folder are declared; SHGFI_ICON asks for an icon
            /// handle in hIcon, which the caller must destroy.
            /// </summary>
            private enum SHGFI
            {
                SHGFI_ICON = 0x000000100,
                SHGFI_SMALLICON = 0x000000001,
                SHGFI_OPENICON = 0x000000002,
            }

            [DllImport("Shell32.dll")]
            private static extern IntPtr SHGetFileInfo(
                string pszPath,
                uint dwFileAttributes,
                out SHFILEINFO psfi,
                uint cbfileInfo,
                SHGFI uFlags);

            [DllImport("Shell32.dll", CharSet = CharSet.Auto)]
            private static extern uint ExtractIconEx(
                string lpszFile,
                int nIconIndex,
                IntPtr[] pLargeIcon,
                IntPtr[] pSmallIcon,
                uint nIcons);

            [DllImport("user32.dll", SetLastError = true)]
            private static extern int DestroyIcon(IntPtr hIcon);
            #endregion


            #region アイコン取得メソッド
            /// <summary>
            /// フォルダのアイコンを取得する
            /// </summary>
            /// <param name="strPath">ファイルのフルパス</param>
            /// <param name="IsSelected">開いたアイコンか</param>
            /// <returns>取得したアイコン</returns>
            public static Icon Folder(string strPath, bool IsSelected)
            {
                SHFILEINFO shInfo = new SHFILEINFO();
                // Marshal.SizeOf gives the native struct size that the API expects as cbfileInfo.
                int shInfoSize = Marshal.SizeOf(shInfo);
                SHGFI flg;
                // The selected image uses the open-folder variant, the normal image the closed
                // one.
                if (IsSelected == false)
                {
                    flg = SHGFI.SHGFI_ICON | SHGFI.SHGFI_SMALLICON;
                }
                else
                {
                    flg = SHGFI.SHGFI_ICON | SHGFI.SHGFI_SMALLICON | SHGFI.SHGFI_OPENICON;
                }


                // Icon.FromHandle does not take ownership of the handle from SHGetFileInfo, so the
                // returned icon is a clone that owns its own copy, and the handle is destroyed.
                SHGetFileInfo(strPath, 0x000000100, out shInfo, (uint)shInfoSize, flg);

                Icon retIcon = (Icon)Icon.FromHandle(shInfo.hIcon).Clone();
                DestroyIcon(shInfo.hIcon);
                return retIcon;
            }

            /// <summary>
            /// Dllやexeに登録されているアイコンのリストを取得する
            /// </summary>
            /// <param name="TarFile">Dllやexeのフルパス</param>
            /// <param name="iNo">アイコンの番号（0～）</param>
            /// <returns>取得したアイコン</returns>
            private static Icon GetExtraIcon(string TarFile, int iNo)
            {
                Icon retIcon = null;
                // One-element arrays receive the large and small handles for the single icon
                // requested.
                IntPtr[] hLargeIcon = { IntPtr.Zero };
                IntPtr[] hSmallIcon = { IntPtr.Zero };

                try
                {
                    // ExtractIconEx returns how many icons it extracted; only the small one is
                    // used, and null is returned when none came back or any exception occurred.
                    uint cnt = ExtractIconEx(TarFile, iNo, hLargeIcon, hSmallIcon, 1);
                    if ((0 < cnt) && (hSmallIcon[0] != IntPtr.Zero))
                    {
                        // 2010.12.16 - 取得アイコンのサイズを指定していないので、指定サイズと違う場合がある。他の場所では「Clone」で余分な空白となった中途半端なサイズとなっている。
                        retIcon = ((Icon)Icon.FromHandle(hSmallIcon[0]).Clone());
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Both handles are destroyed in finally even though only the small one is
                    // cloned, so neither outlives the call on the success, empty or exception
                    // paths.
                    foreach (IntPtr ptr in hSmallIcon)
                    {
                        if (ptr != IntPtr.Zero) { DestroyIcon(ptr); }
                    }
                    foreach (IntPtr ptr in hLargeIcon)
                    {
                        if (ptr != IntPtr.Zero) { DestroyIcon(ptr); }
                    }
                }
                return retIcon;
            }


            /// <summary>
            /// CLSIDを用いてアイコンを取得する
            /// </summary>
            /// <param name="sGUID">CLSID</param>
            /// <returns>取得したアイコン</returns>
            public static Icon GUIDtoIcon(string sGUID)
            {
                // Reads the default value of HKCR\CLSID\{guid}\DefaultIcon, which holds 'file' or
                // 'file,index'; every shown caller catches exceptions raised here.
                RegistryKey rKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + sGUID + "\\DefaultIcon");
                string iStr = (string)rKey.GetValue("");
                rKey.Close();

                int iNo = 0;
                // Example: 'x.dll,3' gives file 'x.dll' and index 3; 'x.dll' alone gives index 0;
                // an index of -1 becomes 0. With more than one comma, index stays 0 and only the
                // text before the first comma is used as the file.
                string[] sList = iStr.Split(new char[] { ',' });
                if (sList.Length == 2)
                {
                    iNo = int.Parse(sList[1]);
                    if (iNo == -1)
                    {
                        iNo = 0;
                    }
                }

                return GetExtraIcon(sList[0], iNo);
            }

            #endregion
        }


        /// <summary>
        /// Static helpers that turn shell FolderItems into tree nodes; the only state they share is
        /// the static sfFDPath plus the ImageList passed in.
        /// </summary>
        public class cShell
        {
            /// <summary>ノードに展開可能のフォルダかどうか、それだけを表すタグ文字列</summary >
            private const string sTagVarious = "various";
            private const string sfTypeOfZip = ".zip";
            private const string sfTypeOfMan = ".man";
            /// <summary>
            /// These type names are compared literally against FolderItem.Type, so they match only
            /// when the shell reports exactly these Japanese strings.
            /// </summary>
            private const string sfSystemFolder = "システム フォルダ";
            private const string sfFDDrive = "フロッピー ディスク";

            #region ツリーValue

            /// <summary>
            /// Path of the latest child recorded while expanding a floppy-typed item or the network
            /// folder; each such child overwrites it. SearchTreeNode compares that one item's raw
            /// path instead of calling GetFilePath.
            /// </summary>
            public static string sfFDPath = string.Empty;
            #endregion


            public static void InitTree(TreeView tree, ImageList imageList)
            {
                // imageCount is the index of the last image already in the list, which
                // CreateTreeNode increments as it appends; with the two startup images it starts
                // at 1.
                int imageCount = imageList.Images.Count - 1;
                tree.Nodes.Clear();
                CreateRootTreeNode(tree, ref imageCount, imageList);

                if (tree.Nodes.Count > 1)
                {
                    tree.SelectedNode = tree.Nodes[1];
                    ExpandTreeNode(tree.Nodes[1], imageList);
                }
            }

            /// <summary>ルートのノードを作る
            /// </summary>
            private static void CreateRootTreeNode(TreeView tree, ref int imageCount, ImageList imageList)
            {

                // Shell.Application is created late-bound, and NameSpace is invoked through
                // reflection with a special-folder constant.
                object Shell = Microsoft.VisualBasic.Interaction.CreateObject("Shell.Application");
                Type ShellObjectType = Shell.GetType();

                tree.Nodes.Clear();

                // The root always uses image 0, the desktop icon added by InitMgTreeView.
                TreeNode tn = new TreeNode("デスクトップ", 0, 0);


                Shell32.Folder folder = (Shell32.Folder)ShellObjectType.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, Shell, new object[] { Shell32.ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY });


                // The root's Tag is the desktop directory's entry in its parent folder, found by
                // matching its name to the folder title; if none matches, Tag stays null.
                foreach (Shell32.FolderItem f in folder.ParentFolder.Items())
                {
                    if (f.Name == folder.Title)
                    {
                        tn.Tag = f;
                        break;
                    }
                }

                tree.Nodes.Add(tn);



                List<Shell32.FolderItem> protectFolderList = new List<Shell32.FolderItem>();
                List<Shell32.FolderItem>  dataFolderList= new List<Shell32.FolderItem>();
                List<Shell32.FolderItem> normalFolderList = new List<Shell32.FolderItem>();
                List<Shell32.FolderItem> mgFileList = new List<Shell32.FolderItem>();

                // Children come from the desktop namespace, which holds virtual items as well as
                // the desktop directory's files.
                Shell32.Folder Folder_DskTop = (Shell32.Folder)ShellObjectType.InvokeMember(
                    "NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, Shell, new object[] { Shell32.ShellSpecialFolderConstants.ssfDESKTOP });

                Shell32.FolderItems items = Folder_DskTop.Items();

                // Shortcuts are skipped. Each other item goes to one of four lists:
                // non-file-system folders, file-system folders typed as system folders, other
                // file-system folders, or non-folder items of the document type. Folders ending in
                // .zip and all remaining items are dropped.
                foreach (Shell32.FolderItem item in items)
                {
                    if (item.IsLink == false) {
                        if (item.IsFolder == true)
                        {
                            if (item.Name.EndsWith(sfTypeOfZip,StringComparison.CurrentCultureIgnoreCase) == false)
                            {
                                if (item.IsFileSystem == false)
                                {

                                    normalFolderList.Add(item);
                                    
                                    continue;
                                }
                                else
                                {
                                    if (item.Type == sfSystemFolder)
                                    {
                                        protectFolderList.Add(item);
                                        continue;
                                    }
                                    dataFolderList.Add(item);
                                }
                            }
                        }
                        else
                        {
                            if (item.Type == "MicroGDS Document")
                            {
                                mgFileList.Add(item);
                                continue;
                            }
                        }
                    }
                }


               // ーーーーーーーーーーーーーーー

                int i = 0;
                TreeNode newNode;
                

                // Groups are added in a fixed order: system folders, virtual folders, name-sorted
                // file-system folders, then document files; the first two and the last keep the
                // shell's order.
                if (protectFolderList.Count > 0)
                {
                    for (i = 0; i < protectFolderList.Count; i++)
                    {
                        newNode = CreateTreeNode(protectFolderList[i], ref imageCount, imageList);
                        tn.Nodes.Add(newNode);
                        // Folders get a placeholder child when they have anything to show;
                        // document files are leaves and get none.
                        CheckSubFolder(newNode, imageList);
                    }
                    protectFolderList.Clear();
                }


                if (normalFolderList.Count > 0)
                {
                    for (i = 0; i < normalFolderList.Count; i++)
                    {
                        newNode = CreateTreeNode(normalFolderList[i], ref imageCount, imageList);
                        tn.Nodes.Add(newNode);
                        CheckSubFolder(newNode, imageList);
                    }
                    normalFolderList.Clear();
                }

                if (dataFolderList.Count > 0)
                {
                    dataFolderList.Sort(CompareFolderItem);
                    for (i = 0; i < dataFolderList.Count; i++)
                    {
                        newNode = CreateTreeNode(dataFolderList[i], ref imageCount, imageList);
                        tn.Nodes.Add(newNode);
                        CheckSubFolder(newNode, imageList);
                    }
                    dataFolderList.Clear();
                }

                if (mgFileList.Count > 0)
                {
                    for (i = 0; i < mgFileList.Count; i++)
                    {
                        newNode = CreateTreeNode(mgFileList[i], ref imageCount, imageList);
                        tn.Nodes.Add(newNode);
                    }
                    mgFileList.Clear();
                }




            }

            private static int CompareFolderItem(Shell32.FolderItem x, Shell32.FolderItem y)
            {
                // Orders by name with String.CompareTo, which is culture-sensitive.
                return x.Name.CompareTo(y.Name);
            }



            /// <summary>
            /// Acts only on a node without children. Both branches of the loop accept the same
            /// items, so the test reduces to whether any child is a folder or a document-type item,
            /// stopping at the first. Any exception, such as a folder that cannot be listed, leaves
            /// the node without a placeholder, so it shows no expand button.
            /// </summary>
            private static void CheckSubFolder(TreeNode tn, ImageList imageList) {

                if (tn.Nodes.Count == 0)
                {
                    try {
                        Shell32.FolderItem fdItem = (Shell32.FolderItem)tn.Tag;
                        Shell32.Folder folder = (Shell32.Folder)fdItem.GetFolder;
                        bool isFolder = false;

                        foreach (Shell32.FolderItem item in folder.Items())
                        {
                            if ((item.IsFileSystem == true) && (item.IsBrowsable == false))
                            {
                                if (item.IsFolder)
                                {
                                    isFolder = true;
                                    break;
                                }
                                else if (item.Type == "MicroGDS Document")
                                {
                                    isFolder = true;
                                    break;
                                }
                            }
                            else if (item.IsFolder)
                            {
                                isFolder = true;
                                break;
                            }
                            else if (item.Type == "MicroGDS Document") {
                                isFolder = true;
                                break;
                            }

                        }
                        if (isFolder)
                        {
                            // 展開可能を示すダミーノードを追加する
                            TreeNode newNode = new TreeNode();
                            newNode.Tag = sTagVarious;

                            tn.Nodes.Add(newNode);
                        }
                    }
                    catch (System.Exception) {
                    }
                }
            }


            /// <summary>
            /// Works only when the node's sole child is the placeholder, so a node's contents are
            /// enumerated once; later expansions return at once.
            /// </summary>
            public static void ExpandTreeNode(TreeNode tn, ImageList imageList)
            {
                List<System.Windows.Forms.TreeNode> newNodeList = new List<System.Windows.Forms.TreeNode>();
                List<Shell32.FolderItem> mgFileList = new List<Shell32.FolderItem>();

                if ((tn.Nodes.Count == 1) && (tn.Nodes[0].Tag.ToString() == sTagVarious))
                {

                    tn.Nodes.Clear();

                    Shell32.FolderItem fdItem = (Shell32.FolderItem)tn.Tag;
                    Shell32.Folder folder = (Shell32.Folder)fdItem.GetFolder;

                    // Continues indexing from the current end of the shared ImageList.
                    int imageCount = imageList.Images.Count - 1;

                    bool isHavingNetFolder = false;
                    // The parent counts as the network folder when its type is the system-folder
                    // string and its path contains the MyNetwork CLSID.
                    if ((fdItem.Type == sfSystemFolder) && (fdItem.Path.IndexOf(GetIcon.sGUID_MyNetwork) > -1))
                    {
                        // ネットワークフォルダはディレクトリ自体の容易に変更可
                        isHavingNetFolder = true;
                    }


                    foreach (Shell32.FolderItem item in folder.Items())
                    {

                        // File-system, non-browsable folders other than *.zip become nodes;
                        // non-folder items of the document type are collected to be added last.
                        if ((item.IsFileSystem == true) && (item.IsBrowsable == false))
                        {
                            if (item.IsFolder)
                            {
                                if (item.Name.EndsWith(sfTypeOfZip, StringComparison.CurrentCultureIgnoreCase) == false)
                                {
                                    TreeNode newNode = CreateTreeNode(item, ref imageCount, imageList);

                                    // Floppy-typed drives and every folder under the network
                                    // folder get a placeholder without CheckSubFolder probing
                                    // their contents, and their path is recorded in sfFDPath.
                                    if (item.Type.EndsWith(sfFDDrive,StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        sfFDPath = item.Path;

                                        TreeNode dummyNode = new TreeNode();
                                        dummyNode.Tag = sTagVarious;
                                        newNode.Nodes.Add(dummyNode);
                                    }
                                    else if (isHavingNetFolder == true)
                                    {
                                        sfFDPath = item.Path;

                                        TreeNode dummyNode = new TreeNode();
                                        dummyNode.Tag = sTagVarious;
                                        newNode.Nodes.Add(dummyNode);
                                    }
                                    else
                                    {
                                        CheckSubFolder(newNode, imageList);
                                    }
                                    newNodeList.Add(newNode);
                                    continue;
                                }
                            }
                            else
                            {
                                if (item.Type == "MicroGDS Document")
                                {
                                    mgFileList.Add(item);
                                    continue;
                                }
                            }
                        }
                        else if ((item.IsFolder) && (item.IsFileSystem == false)) {
                            if ((item.IsBrowsable == false)) {
                                TreeNode newNode = CreateTreeNode(item, ref imageCount, imageList);
                                TreeNode dummyNode = new TreeNode();
                                dummyNode.Tag = sTagVarious;
                                newNode.Nodes.Add(dummyNode);
                                newNodeList.Add(newNode);
                                continue;
                            }
                        }
                    }
                    // ーーーーーーーーーーーーーーー
                    if (newNodeList.Count > 0)
                    {
                        bool isSortable = true;

                        // Children of the MyComputer folder keep the shell's order; children of
                        // any other folder are sorted by text.
                        if((fdItem.Type == sfSystemFolder) && (fdItem.Path.IndexOf(GetIcon.sGUID_MyComputer) > -1))
                        {
                            // MycomputerはSortしない
                            isSortable = false;
                        }

                        if(isSortable == true)
                        {
                            newNodeList.Sort(CompareNode);
                        }



                        for (int j = 0; j < newNodeList.Count; j++)
                        {
                            tn.Nodes.Add(newNodeList[j]);
                        }
                        newNodeList.Clear();
                    }


                    // Document files follow all folder nodes, in the shell's order.
                    if (mgFileList.Count > 0)
                    {
                        for (int j = 0; j < mgFileList.Count; j++)
                        {
                            TreeNode newNode = CreateTreeNode(mgFileList[j], ref imageCount, imageList);
                            tn.Nodes.Add(newNode);
                        }
                        mgFileList.Clear();
                    }

                }
            }

            private static int CompareNode(TreeNode x, TreeNode y)
            {
                // Orders nodes by display text with culture-sensitive String.CompareTo.
                return x.Text.CompareTo(y.Text);
            }

            /// <summary>ツリービューのノードにファイルやフォルダの名前とアイコン画像を設定する</summary >
            /// <param name="item"></param >
            /// <param name="imageCount"></param >
            /// <param name="imageList"></param >
            /// <returns ></returns >
            private static TreeNode CreateTreeNode(Shell32.FolderItem item, ref int imageCount, ImageList imageList)
            {
                TreeNode newNode = new TreeNode();
                newNode.Text = item.Name;
                // The FolderItem itself is the Tag, which GetFilePath, SearchTreeNode and
                // ExpandTreeNode cast back.
                newNode.Tag = item;

                try
                {
                    // An empty Type, or any exception while loading icons, uses image 1.
                    if (item.Type == string.Empty)
                    {
                        newNode.ImageIndex = newNode.SelectedImageIndex = 1;
                    }
                    else
                    {
                        string sPath = item.Path;
                        // A path containing '::{' names a virtual folder; its last backslash
                        // segment minus the leading '::' is the CLSID, e.g. '::{...}' becomes
                        // '{...}', and one icon serves both states.
                        if (sPath.IndexOf("::{") > -1)
                        {
                            string[] sGUIDs = sPath.Split(new char[] { '\\' });
                            string GUID = sGUIDs[sGUIDs.Length - 1].Substring(2);

                            imageList.Images.Add(GetIcon.GUIDtoIcon(GUID));
                            imageCount += 1;

                            newNode.SelectedImageIndex = newNode.ImageIndex = imageCount;

                        }
                        else
                        {
                            // File paths get two images, closed then open. Example: with
                            // imageCount at 1, ImageIndex becomes 2, SelectedImageIndex 3, and
                            // imageCount ends at 3.
                            imageList.Images.Add(GetIcon.Folder(sPath, false));
                            imageCount += 1;
                            newNode.ImageIndex = imageCount;

                            imageList.Images.Add(GetIcon.Folder(sPath, true));
                            imageCount += 1;
                            newNode.SelectedImageIndex = imageCount;
                        }
                    }
                }
                catch (Exception)
                {
                    newNode.ImageIndex = newNode.SelectedImageIndex = 1;
                }


                return newNode;
            }


            /// <summary >
            /// Treeノードに格納されているItem.Pathを返す
            /// </summary >
            /// <param name="tn" ></param >
            /// <returns ></returns >
            public static string GetFilePath(TreeNode tn)
            {
                // Returns the item's path only when it exists as a directory or file, otherwise
                // empty; a node whose Tag is not a FolderItem, such as the placeholder with its
                // string Tag, fails the cast and also yields empty.
                try
                {
                    Shell32.FolderItem fdItem = (Shell32.FolderItem)tn.Tag;
                    string path = fdItem.Path;
                    if (Directory.Exists(path) == true)
                    {
                        return path;
                    }
                    else if (File.Exists(path) == true)
                    {
                        return path;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }

                catch (Exception)
                {
                    return string.Empty;
                }
            }



        }
    }
}
