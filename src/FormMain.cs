/*
 * Main window for browsing .man files: a folder tree on the left and, on the right, a list of the
 * objects in the selected file with icons, layer names and numbers. Selecting a .man file in the
 * tree, a recent-file item, a command-line path or a changed setting all lead to funcViewMan,
 * which reloads the list through LibPack.afuncGetObjImage using the current filters and icon
 * sizes. Double-clicking or dragging a listed object passes it to LibPack.afuncExtObject in
 * whichever copy mode is checked. The toolbar, menu strip, status strip and context menu are built
 * in code and later found again through this.Controls by their Name strings, so InitToolMenu has
 * to run before anything that looks them up. View, copy mode, filters, icon sizes, splitter width
 * and strip visibility are read from RegParams in FormMain_Load and written back in
 * FormMain_FormClosed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Dravarel.MgFuncs;
using Dravarel.MGDS;
using LibExplorer.Properties;

namespace LibExplorer
{
  public partial class FormMain : Form
  {
    #region Data Definition

    /// <summary>
    /// Default icon edge lengths in pixels for the large and small image lists. The icon-size
    /// dialog receives them as its defaults, and the reset command restores them.
    /// </summary>
    const int DefIconSizeLarge = 88;
    const int DefIconSizeSmall = 16;
    /// <summary>
    /// When true, the layer or object filter is negated. These are stored as LayIsNot and ObjIsNot,
    /// with 1 for true and 0 for false, and are read back as true only for a stored 1.
    /// </summary>
    bool blnIsNotCurLay = false;
    bool blnIsNotCurObj = false;
    /// <summary>
    /// Current filter texts, where empty means no filter. In that case funcViewMan passes "*" for
    /// layers and "**" for objects instead.
    /// </summary>
    string strCurLayFilter = String.Empty;
    string strCurObjFilter = String.Empty;

    /// <summary>
    /// Image lists shared by every load. funcViewMan clears them and sets their ImageSize before
    /// LibPack fills them, so a listed item's image index refers only to the latest load.
    /// </summary>
    ImageList imlObj = new ImageList();
    ImageList imlSmallObj = new ImageList();
    /// <summary>
    /// Edge lengths currently in use. The icon-size dialog changes them and they are saved on
    /// close. On load, a stored value replaces the default only when it is above zero.
    /// </summary>
    int lngCurIconSizeLarge = DefIconSizeLarge;
    int lngCurIconSizeSmall = DefIconSizeSmall;

    /// <summary>
    /// Sorter installed on listView_Man in FormMain_Load. A column header click sets its Column and
    /// re-sorts. It is null until FormMain_Load creates it.
    /// </summary>
    ListViewItemComparer listViewItemSorter;

    /// <summary>
    /// RefWinPos is created in FormMain_Load, once the form exists, and is used again on close and
    /// by the reset command. RegParams, constructed with "Settings", is where every other saved key
    /// such as TreeWidth or ViewMode is read and written.
    /// </summary>
    MgRegistWindowPosition RefWinPos;
    MgRegistParams RegParams = new MgRegistParams("Settings");

    #endregion

    #region Initialize

    /// <summary>
    /// Runs after the designer code and replaces its "FormMain" title with the product name, and
    /// sets the window icon.
    /// </summary>
    public FormMain()
    {
      InitializeComponent();
      this.Icon = Resources.Icon;
      this.Text = Application.ProductName;
    }

    /// <summary>
    /// Builds the menus and strips, applies saved settings to them, prepares the list columns and
    /// sorter, then opens a path given on the command line. The order matters: the strips must
    /// exist before settings are applied to them, and cProgressBar.Create must run before
    /// tsFilterMsg is written further down.
    /// </summary>
    private void FormMain_Load(object sender, EventArgs e)
    {
      // Starts the window at the top-left corner; RestoreSize below may then move or resize it
      // from saved values.
      this.Location = new Point(0, 0);
      InitToolMenu();
      // The status strip is given the same name as its View menu item, and the toggle handler, the
      // reset command and FormClosed all find it by that name in this.Controls.
      StatusStrip stsStripSub = new StatusStrip();
      stsStripSub.Name = "ステータスバー";
      this.Controls.Add(stsStripSub);
      cProgressBar.Create(stsStripSub);
      // Recent files and bookmarks are loaded only after InitToolMenu has added the File and
      // Bookmark menus to the form.
      cRecentFile.LoadRecent(this);
      cBookMark.LoadBookMark(this);
      RefWinPos = new MgRegistWindowPosition(this, "FormMain");
      RefWinPos.RestoreSize();
      // Saved splitter width. Zero or less keeps the designer's value of 200.
      int lngRestored = RegParams.RestoreParamsInt("TreeWidth");
      if (lngRestored > 0)
      {
        // SplitContainer throws when a SplitterDistance does not fit the current panel sizes. Such
        // a saved width is dropped and the current distance stays.
        try
        {
          splitContainer.SplitterDistance = lngRestored;
        }
        catch (Exception) { }
      }
      // An empty result is taken as no saved view mode, and the large-icon view is used. A saved
      // name that is not one of the four modes leaves the list's View unchanged and no view item
      // checked (see ChangeListViewMode).
      string strRestored = RegParams.RestoreParams("ViewMode");
      if (strRestored != String.Empty)
      {
        ChangeListViewMode(strRestored);
      }
      else
      {
        ChangeListViewMode("大きいアイコン");
      }
      // Same pattern for the copy mode, where the object-copy mode is the default.
      strRestored = RegParams.RestoreParams("CopyMode");
      if (strRestored != String.Empty)
      {
        ChangeCopyMode(strRestored);
      }
      else
      {
        ChangeCopyMode("オブジェクトのコピー");
      }
      // Only a stored 0 hides the toolbar. This mirrors the View menu toggle: the menu check is
      // cleared, and splitContainer moves up and grows by the toolbar's height so that the list
      // area fills the freed space.
      lngRestored = RegParams.RestoreParamsInt("ViewToolbar");
      if (lngRestored == 0)
      {
        ToolStrip tlsStripTool = (ToolStrip)this.Controls["ツールメニュー"];
        ToolStripDropDownButton tsbItem = (ToolStripDropDownButton)tlsStripTool.Items["表示"];
        ToolStripMenuItem mniItem = (ToolStripMenuItem)tsbItem.DropDownItems["ツールバー"];
        mniItem.Checked = false;
        ToolStrip tlsStripSub = (ToolStrip)this.Controls["ツールバー"];
        tlsStripSub.Visible = false;
        splitContainer.Top -= tlsStripSub.Height;
        splitContainer.Height += tlsStripSub.Height;
      }
      // The status strip lies below the content, so hiding it only lengthens splitContainer and
      // its Top stays where it is.
      lngRestored = RegParams.RestoreParamsInt("ViewStatusBar");
      if (lngRestored == 0)
      {
        ToolStrip tlsStripTool = (ToolStrip)this.Controls["ツールメニュー"];
        ToolStripDropDownButton tsbItem = (ToolStripDropDownButton)tlsStripTool.Items["表示"];
        ToolStripMenuItem mniItem = (ToolStripMenuItem)tsbItem.DropDownItems["ステータスバー"];
        mniItem.Checked = false;
        StatusStrip stsStatusBar = (StatusStrip)this.Controls["ステータスバー"];
        stsStatusBar.Visible = false;
        splitContainer.Height += stsStatusBar.Height;
      }
      // Non-positive saved sizes are ignored and the defaults are kept.
      lngRestored = RegParams.RestoreParamsInt("IconSizeLarge");
      if (lngRestored > 0)
      {
        lngCurIconSizeLarge = lngRestored;
      }
      lngRestored = RegParams.RestoreParamsInt("IconSizeSmall");
      if (lngRestored > 0)
      {
        lngCurIconSizeSmall = lngRestored;
      }
      // Filter text and negation flag are restored separately, so a negated empty filter is
      // possible. Its tooltip then ends in "／Not " with no text after it.
      strRestored = RegParams.RestoreParams("LayFilter");
      if (strRestored != String.Empty)
      {
        strCurLayFilter = strRestored;
      }
      lngRestored = RegParams.RestoreParamsInt("LayIsNot");
      if (lngRestored == 1)
      {
        blnIsNotCurLay = true;
      }
      strRestored = RegParams.RestoreParams("ObjFilter");
      if (strRestored != String.Empty)
      {
        strCurObjFilter = strRestored;
      }
      lngRestored = RegParams.RestoreParamsInt("ObjIsNot");
      if (lngRestored == 1)
      {
        blnIsNotCurObj = true;
      }
      // The tooltips reflect the restored values. With the defaults the icon-size tooltip names 88
      // and 16 pixels. A layer filter "L1" that is negated gives "レイヤフィルタ／Not L1".
      ToolStrip tlsToolBar = (ToolStrip)this.Controls["ツールバー"];
      ToolStripMenuItem mniToolItem = (ToolStripMenuItem)tlsToolBar.Items["アイコンのサイズ"];
      mniToolItem.ToolTipText = "アイコンのサイズ／大（" + lngCurIconSizeLarge.ToString() + " ピクセル）／小（" + lngCurIconSizeSmall.ToString() + " ピクセル）";
      string strMessage = "レイヤフィルタ";
      if (strCurLayFilter != String.Empty || blnIsNotCurLay)
      {
        strMessage += "／";
        if (blnIsNotCurLay) { strMessage += "Not "; }
        strMessage += strCurLayFilter;
      }
      mniToolItem = (ToolStripMenuItem)tlsToolBar.Items["レイヤフィルタ"];
      mniToolItem.ToolTipText = strMessage;
      strMessage = "オブジェクトフィルタ";
      if (strCurObjFilter != String.Empty || blnIsNotCurObj)
      {
        strMessage += "／";
        if (blnIsNotCurObj) { strMessage += "Not "; }
        strMessage += strCurObjFilter;
      }
      mniToolItem = (ToolStripMenuItem)tlsToolBar.Items["オブジェクトフィルタ"];
      mniToolItem.ToolTipText = strMessage;
      // The status text is cleared only when both filters are empty and neither is negated. Any
      // other combination shows the filter-set message, and SetFilter applies the same rule.
      if (strCurLayFilter == String.Empty && blnIsNotCurLay == false)
      {
        if (strCurObjFilter == String.Empty && blnIsNotCurObj == false)
        {
          cProgressBar.tsFilterMsg.Text = String.Empty;
        }
        else
        {
          cProgressBar.tsFilterMsg.Text = "フィルタ設定";
        }
      }
      else
      {
        cProgressBar.tsFilterMsg.Text = "フィルタ設定";
      }
      // Keeps the selected tree node highlighted while focus is in the list, because that node is
      // the file whose objects are listed.
      mgTreeView.HideSelection = false;
      mgTreeView.InitMgTreeView();
      label_TreeView.Text = " シングルユーザーファイル( .MAN)";
      label_ListView.Text = String.Empty;
      // Columns are fixed by index, and other methods rely on this: 0 is object name, 1 layer
      // name, 2 layer number and 3 object number. funcViewMan fills them in this order,
      // listView_Man_DoubleClick parses 2 and 3 as integers, and SetFilter reads 0 or 1.
      listView_Man.Clear();
      listView_Man.Columns.Add("オブジェクト名", 260, HorizontalAlignment.Left);
      listView_Man.Columns.Add("レイヤ名", 80, HorizontalAlignment.Left);
      listView_Man.Columns.Add("レイヤNo", 60, HorizontalAlignment.Left);
      listView_Man.Columns.Add("オブジェクトNo", 80, HorizontalAlignment.Left);
      listView_Man.MultiSelect = false;
      // The handler runs only on a later header click, by which time listViewItemSorter has been
      // assigned below.
      listView_Man.ColumnClick += (sub_sender, sub_e) =>
      {
        listViewItemSorter.Column = sub_e.Column;
        listView_Man.Sort();
      };
      listViewItemSorter = new ListViewItemComparer();
      // One comparer mode per column, in column order: the two name columns are compared as
      // strings and the two number columns as integers.
      listViewItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[4] { ListViewItemComparer.ComparerMode.String, ListViewItemComparer.ComparerMode.String, ListViewItemComparer.ComparerMode.Integer, ListViewItemComparer.ComparerMode.Integer };
      listView_Man.ListViewItemSorter = listViewItemSorter;
      // Called before any file can be opened, whether here or later. FormMain_FormClosed makes the
      // matching Shutdown call.
      Dravarel.MGDS.CF.Initialise();
      // Element 0 is the program path, so element 1 is the first argument. A path that exists as a
      // file or folder is searched for in the tree, and only a found file ending in .man, in any
      // letter case, is also opened. A path that does not exist or is not found in the tree gives
      // the not-found message.
      string[] cmdArgs = Environment.GetCommandLineArgs();
      if (cmdArgs.Length > 1)
      {
        string strFullName = cmdArgs[1];
        bool blnRet = false;
        if (File.Exists(strFullName) == true || Directory.Exists(strFullName) == true)
        {
          blnRet = mgTreeView.SearchFile(strFullName);
        }
        if (blnRet == true)
        {
          if (File.Exists(strFullName) == true && strFullName.EndsWith(".man", StringComparison.CurrentCultureIgnoreCase) == true)
          {
            funcViewMan(strFullName);
          }
        }
        else
        {
          MessageBox.Show("指定のファイルが見つかりません。\nファイル：" + strFullName, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }
    #endregion
    #region Closing

    /// <summary>
    /// Clears the tree nodes and list items before CF.Shutdown, then saves window and setting
    /// state. Each group finds its checked item by name. If no item in a group is checked, nothing
    /// is written for that key and the previously stored value remains.
    /// </summary>
    private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
    {
      mgTreeView.Nodes.Clear();
      listView_Man.Items.Clear();
      Dravarel.MGDS.CF.Shutdown();
      RefWinPos.StoreSize();
      RegParams.StoreParamsInt("TreeWidth", splitContainer.SplitterDistance);
      // These names must match the Name values set in InitToolMenu. The first checked one is
      // saved, and FormMain_Load passes it back to ChangeListViewMode.
      string[] arySetting = { "大きいアイコン", "小さいアイコン", "一覧", "詳細" };
      ToolStrip tlsStripTool = (ToolStrip)this.Controls["ツールメニュー"];
      ToolStripDropDownButton tsbDropItem = (ToolStripDropDownButton)tlsStripTool.Items["表示"];
      for (int i = 0; i < arySetting.Length; i++)
      {
        ToolStripMenuItem mniViewItem = (ToolStripMenuItem)tsbDropItem.DropDownItems[arySetting[i]];
        if (mniViewItem.Checked == true)
        {
          RegParams.StoreParams("ViewMode", arySetting[i]);
          break;
        }
      }
      arySetting = new string[] { "オブジェクトのコピー", "インスタンスのコピー", "オブジェクトの連続コピー", "インスタンスの連続コピー" };
      tsbDropItem = (ToolStripDropDownButton)tlsStripTool.Items["コピーモード"];
      for (int i = 0; i < arySetting.Length; i++)
      {
        ToolStripMenuItem mniCopyItem = (ToolStripMenuItem)tsbDropItem.DropDownItems[arySetting[i]];
        if (mniCopyItem.Checked == true)
        {
          RegParams.StoreParams("CopyMode", arySetting[i]);
          break;
        }
      }
      // Visibility is stored as 1 or 0. FormMain_Load hides a strip only for 0.
      ToolStrip tlsStripSub = (ToolStrip)this.Controls["ツールバー"];
      if (tlsStripSub.Visible == true)
      {
        RegParams.StoreParamsInt("ViewToolbar", 1);
      }
      else
      {
        RegParams.StoreParamsInt("ViewToolbar", 0);
      }
      StatusStrip stsStripSub = (StatusStrip)this.Controls["ステータスバー"];
      if (stsStripSub.Visible == true)
      {
        RegParams.StoreParamsInt("ViewStatusBar", 1);
      }
      else
      {
        RegParams.StoreParamsInt("ViewStatusBar", 0);
      }
      // Saved as they stand. An empty filter text is written too, and Load then treats it as no
      // filter.
      RegParams.StoreParamsInt("IconSizeLarge", lngCurIconSizeLarge);
      RegParams.StoreParamsInt("IconSizeSmall", lngCurIconSizeSmall);
      RegParams.StoreParams("LayFilter", strCurLayFilter);
      if (blnIsNotCurLay == true)
      {
        RegParams.StoreParamsInt("LayIsNot", 1);
      }
      else
      {
        RegParams.StoreParamsInt("LayIsNot", 0);
      }
      RegParams.StoreParams("ObjFilter", strCurObjFilter);
      if (blnIsNotCurObj == true)
      {
        RegParams.StoreParamsInt("ObjIsNot", 1);
      }
      else
      {
        RegParams.StoreParamsInt("ObjIsNot", 0);
      }
    }
    #endregion

    #region TreeView
    /// <summary>
    /// Opens the list only for an existing .man file. Choosing a folder or any other file leaves
    /// the current list as it is.
    /// </summary>
    private void mgTreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      string strFullName = mgTreeView.GetSelectPath();
      if (File.Exists(strFullName) == true && strFullName.EndsWith(".man", StringComparison.CurrentCultureIgnoreCase) == true)
      {
        funcViewMan(strFullName);
      }
    }
    #endregion

    #region ListView

    /// <summary>
    /// Starts a copy drag of the selected items. AllowDrop is turned on so that the list receives
    /// DragEnter and DragLeave for its own drag.
    /// </summary>
    private void listView_Man_ItemDrag(object sender, ItemDragEventArgs e)
    {
      listView_Man.AllowDrop = true;
      listView_Man.DoDragDrop(listView_Man.SelectedItems, DragDropEffects.Copy);
    }

    /// <summary>
    /// Sets the Copy effect only when one of the data's formats is the full name of the list view's
    /// nested selected-items collection type, which is the object passed to DoDragDrop in
    /// listView_Man_ItemDrag.
    /// </summary>
    private void listView_Man_DragEnter(object sender, DragEventArgs e)
    {
      int lngLast = e.Data.GetFormats().Length - 1;
      for (int i = 0; i <= lngLast; i++)
      {
        if (e.Data.GetFormats()[i].Equals("System.Windows.Forms.ListView+SelectedListViewItemCollection"))
        {
          e.Effect = DragDropEffects.Copy;
        }
      }
    }

    /// <summary>
    /// When the drag leaves the list, the drag is ended with AllowDrop off and a None effect. The
    /// double-click handler then runs with the same sender, so dragging an object out of the list
    /// extracts it in the current copy mode, just as a double-click would.
    /// </summary>
    private void listView_Man_DragLeave(object sender, EventArgs e)
    {
      MouseControl.ForceLeftUp();
      listView_Man.AllowDrop = false;
      listView_Man.DoDragDrop(listView_Man.SelectedItems, DragDropEffects.None);
      listView_Man_DoubleClick(sender, e);
    }

    /// <summary>
    /// Extracts the one selected object from the selected .man file. The tree's selected path must
    /// be an existing file ending in .man, otherwise an error is shown. If the selection is not
    /// exactly one item, nothing happens.
    /// </summary>
    private void listView_Man_DoubleClick(object sender, EventArgs e)
    {
      string strFullName = mgTreeView.GetSelectPath();
      if (File.Exists(strFullName) == true)
      {
        if (strFullName.EndsWith(".man", StringComparison.CurrentCultureIgnoreCase) == false)
        {
          MessageBox.Show("MANファイルが選択されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
      }
      else
      {
        MessageBox.Show("MANファイルが選択されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      ListView liwSender = (ListView)sender;
      if (liwSender.SelectedItems.Count == 1)
      {
        // The form stays disabled while LibPack.afuncExtObject runs and is enabled again
        // afterwards.
        this.Enabled = false;
        ListViewItem liiSelect = liwSender.SelectedItems[0];
        // The pack is built from the row's columns: layer name from column 1, object name from
        // column 0, and the two numbers from columns 2 and 3. funcViewMan wrote those numbers with
        // int.ToString, so they parse back.
        cObjPack prmPack = new cObjPack(liiSelect.SubItems[1].Text, liiSelect.SubItems[0].Text, int.Parse(liiSelect.SubItems[2].Text), int.Parse(liiSelect.SubItems[3].Text));
        prmPack.ManFile = strFullName;
        string strMessage = String.Empty;
        // These defaults apply if no copy mode is checked: an empty status message, blnOut true
        // and blnLayLink false, which are the same flags as the first mode.
        bool blnOut = true;
        bool blnLayLink = false;
        string[] aryCopyMode = { "オブジェクトのコピー", "インスタンスのコピー", "オブジェクトの連続コピー", "インスタンスの連続コピー" };
        // Flags by mode index: blnOut is true for indexes 0 and 2, and blnLayLink is true for
        // indexes 2 and 3. For example, a checked mode at index 3 gives blnOut false and
        // blnLayLink true.
        bool[] aryLnkOut = { true, false, true, false };
        bool[] aryLayLnk = { false, false, true, true };
        ToolStrip tlsStripTool = (ToolStrip)this.Controls["ツールメニュー"];
        ToolStripDropDownButton tsbDropItem = (ToolStripDropDownButton)tlsStripTool.Items["コピーモード"];
        for (int i = 0; i < aryCopyMode.Length; i++)
        {
          ToolStripMenuItem mniCopyItem = (ToolStripMenuItem)tsbDropItem.DropDownItems[aryCopyMode[i]];
          if (mniCopyItem.Checked == true)
          {
            strMessage = aryCopyMode[i] + " (" + prmPack.ObjName + ")";
            blnOut = aryLnkOut[i];
            blnLayLink = aryLayLnk[i];
            break;
          }
        }
        cProgressBar.tsWorkMsg.Text = strMessage;
        // An empty string means success, and only then is the file moved in the recent list and
        // the File menu reloaded. Any other string is shown as the error text.
        string strRet = LibPack.afuncExtObject(this, prmPack, blnOut, blnLayLink);
        cProgressBar.tsWorkMsg.Text = String.Empty;
        if (strRet == String.Empty)
        {
          cRecentFile.ReplaceRecent(strFullName);
          cRecentFile.LoadRecent(this);
        }
        else
        {
          MessageBox.Show(strRet, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        this.Enabled = true;
      }
    }

    /// <summary>
    /// Handler for the recent-file menu items, which reads the item's Tag as the file's full path.
    /// The file is opened only if it exists and the tree can select it. Otherwise the not-found
    /// message names the path.
    /// </summary>
    public void ManItem_Click(object sender, EventArgs e)
    {
      ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
      string strFullName = mniThis.Tag.ToString();
      bool blnRet = false;
      if (File.Exists(strFullName) == true)
      {
        blnRet = mgTreeView.SearchFile(strFullName);
      }
      if (blnRet == true)
      {
        funcViewMan(strFullName);
      }
      else
      {
        MessageBox.Show("指定のファイルが見つかりません。\nファイル：" + strFullName, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
    #endregion

    #region ToolMenu

    /// <summary>
    /// Builds the toolbar, the menu strip and the list's context menu in code. Most items get a
    /// Name equal to their mode or command string, and other methods find them through Items[name]
    /// or DropDownItems[name], so these names must stay in step with those lookups. The same mode
    /// names appear in several strips, which is possible because each lookup stays within one
    /// collection.
    /// </summary>
    private void InitToolMenu()
    {
      ToolStripDropDownButton tsbDropItem;
      ToolStripMenuItem mniMenuItem, mniMenuSub;
      ToolStripButton tsbButtonItem;
      ToolStrip tlsToolBar = new ToolStrip();
      tlsToolBar.Name = "ツールバー";
      this.Controls.Add(tlsToolBar);
      mniMenuItem = new ToolStripMenuItem(Resources.icoFilterLay.ToBitmap());
      mniMenuItem.ToolTipText = "レイヤフィルタ";
      mniMenuItem.Name = "レイヤフィルタ";
      // The filter buttons pass their own Name to SetFilter. SetFilter uses it to tell the two
      // filters apart and to find the toolbar button whose tooltip it updates.
      mniMenuItem.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        SetFilter(mniThis.Name);
      };
      tlsToolBar.Items.Add(mniMenuItem);
      mniMenuItem = new ToolStripMenuItem(Resources.icoFilterObj.ToBitmap());
      mniMenuItem.ToolTipText = "オブジェクトフィルタ";
      mniMenuItem.Name = "オブジェクトフィルタ";
      mniMenuItem.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        SetFilter(mniThis.Name);
      };
      tlsToolBar.Items.Add(mniMenuItem);
      tlsToolBar.Items.Add(new ToolStripSeparator());
      tsbButtonItem = new ToolStripButton(Resources.icoModeObj.ToBitmap());
      tsbButtonItem.Name = "オブジェクトのコピー";
      tsbButtonItem.ToolTipText = "オブジェクトコピーモード";
      // CheckOnClick toggles the button before its Click handler runs. ChangeCopyMode then sets
      // every copy-mode check again, so only the clicked mode ends up checked, even when the
      // clicked button was already checked.
      tsbButtonItem.CheckOnClick = true;
      tsbButtonItem.Click += (sender, e) =>
      {
        ToolStripButton tsbThis = (ToolStripButton)sender;
        ChangeCopyMode(tsbThis.Name);
      };
      tlsToolBar.Items.Add(tsbButtonItem);
      tsbButtonItem = new ToolStripButton(Resources.icoModeIns.ToBitmap());
      tsbButtonItem.Name = "インスタンスのコピー";
      tsbButtonItem.ToolTipText = "インスタンスコピーモード";
      tsbButtonItem.CheckOnClick = true;
      tsbButtonItem.Click += (sender, e) =>
      {
        ToolStripButton tsbThis = (ToolStripButton)sender;
        ChangeCopyMode(tsbThis.Name);
      };
      tlsToolBar.Items.Add(tsbButtonItem);
      tsbButtonItem = new ToolStripButton(Resources.icoModeAnyObj.ToBitmap());
      tsbButtonItem.Name = "オブジェクトの連続コピー";
      tsbButtonItem.ToolTipText = "オブジェクト連続コピーモード";
      tsbButtonItem.CheckOnClick = true;
      tsbButtonItem.Click += (sender, e) =>
      {
        ToolStripButton tsbThis = (ToolStripButton)sender;
        ChangeCopyMode(tsbThis.Name);
      };
      tlsToolBar.Items.Add(tsbButtonItem);
      tsbButtonItem = new ToolStripButton(Resources.icoModeAnyIns.ToBitmap());
      tsbButtonItem.Name = "インスタンスの連続コピー";
      tsbButtonItem.ToolTipText = "インスタンス連続コピーモード";
      tsbButtonItem.CheckOnClick = true;
      tsbButtonItem.Click += (sender, e) =>
      {
        ToolStripButton tsbThis = (ToolStripButton)sender;
        ChangeCopyMode(tsbThis.Name);
      };
      tlsToolBar.Items.Add(tsbButtonItem);
      tlsToolBar.Items.Add(new ToolStripSeparator());
      mniMenuItem = new ToolStripMenuItem(Resources.icoBookAdd.ToBitmap());
      mniMenuItem.ToolTipText = "ブックマークに追加";
      // Bookmarks the tree's selected path only if it is an existing file ending in .man. The
      // Bookmark menu's add item uses the same check.
      mniMenuItem.Click += (sender, e) =>
      {
        string strFullName = mgTreeView.GetSelectPath();
        if (File.Exists(strFullName) == true)
        {
          if (strFullName.EndsWith(".man", StringComparison.CurrentCultureIgnoreCase) == false)
          {
            MessageBox.Show("MANファイルが選択されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }
        }
        else
        {
          MessageBox.Show("MANファイルが選択されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        cBookMark.AddBookMark(this, strFullName);
      };
      tlsToolBar.Items.Add(mniMenuItem);
      mniMenuItem = new ToolStripMenuItem(Resources.icoBookArrange.ToBitmap());
      mniMenuItem.ToolTipText = "ブックマークの整理";
      mniMenuItem.Click += (sender, e) =>
      {
        cBookMark.Arrange(this);
      };
      tlsToolBar.Items.Add(mniMenuItem);
      tlsToolBar.Items.Add(new ToolStripSeparator());

      // View buttons work like the copy-mode buttons: after the click's own toggle,
      // ChangeListViewMode sets all four checks again.
      tsbButtonItem = new ToolStripButton(Resources.icoVw1Icon.ToBitmap());
      tsbButtonItem.Name = "大きいアイコン";
      tsbButtonItem.ToolTipText = "大きいアイコン表示";
      tsbButtonItem.CheckOnClick = true;
      tsbButtonItem.Click += (sender, e) =>
      {
        ToolStripButton tsbThis = (ToolStripButton)sender;
        ChangeListViewMode(tsbThis.Name);
      };
      tlsToolBar.Items.Add(tsbButtonItem);
      tsbButtonItem = new ToolStripButton(Resources.icoVw2SmallIcon.ToBitmap());
      tsbButtonItem.Name = "小さいアイコン";
      tsbButtonItem.ToolTipText = "小さいアイコン表示";
      tsbButtonItem.CheckOnClick = true;
      tsbButtonItem.Click += (sender, e) =>
      {
        ToolStripButton tsbThis = (ToolStripButton)sender;
        ChangeListViewMode(tsbThis.Name);
      };
      tlsToolBar.Items.Add(tsbButtonItem);
      tsbButtonItem = new ToolStripButton(Resources.icoVw3List.ToBitmap());
      tsbButtonItem.Name = "一覧";
      tsbButtonItem.ToolTipText = "一覧表示";
      tsbButtonItem.CheckOnClick = true;
      tsbButtonItem.Click += (sender, e) =>
      {
        ToolStripButton tsbThis = (ToolStripButton)sender;
        ChangeListViewMode(tsbThis.Name);
      };
      tlsToolBar.Items.Add(tsbButtonItem);
      tsbButtonItem = new ToolStripButton(Resources.icoVw4Details.ToBitmap());
      tsbButtonItem.Name = "詳細";
      tsbButtonItem.ToolTipText = "詳細表示";
      tsbButtonItem.CheckOnClick = true;
      tsbButtonItem.Click += (sender, e) =>
      {
        ToolStripButton tsbThis = (ToolStripButton)sender;
        ChangeListViewMode(tsbThis.Name);
      };
      tlsToolBar.Items.Add(tsbButtonItem);
      tlsToolBar.Items.Add(new ToolStripSeparator());
      // Named so that Load, ChangeIconSize and the reset command can find it and put the current
      // sizes in its tooltip.
      mniMenuItem = new ToolStripMenuItem(Resources.icoArrIcon.ToBitmap());
      mniMenuItem.Name = "アイコンのサイズ";
      mniMenuItem.ToolTipText = "アイコンのサイズ";
      mniMenuItem.Click += (sender, e) =>
      {
        ChangeIconSize();
      };
      tlsToolBar.Items.Add(mniMenuItem);
      mniMenuItem = new ToolStripMenuItem(Resources.icoVwRenew.ToBitmap());
      mniMenuItem.ToolTipText = "最新の情報に更新";
      mniMenuItem.Click += (sender, e) =>
      {
        RenewTreeView();
      };
      tlsToolBar.Items.Add(mniMenuItem);
      tlsToolBar.Items.Add(new ToolStripSeparator());
      ToolStrip tlsMenu = new ToolStrip();
      tlsMenu.Name = "ツールメニュー";
      this.Controls.Add(tlsMenu);
      tsbDropItem = new ToolStripDropDownButton("ファイル(&F)");
      tsbDropItem.Name = "ファイル";
      tsbDropItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      tlsMenu.Items.Add(tsbDropItem);
      // Eight hidden recent-file placeholders, RecentFile0 to RecentFile7, and a hidden separator
      // are added before the exit item. Clicking a placeholder goes to ManItem_Click, which reads
      // the path from the item's Tag.
      const int RecentLst = 8;
      for (int i = 0; i < RecentLst; i++)
      {
        mniMenuSub = new ToolStripMenuItem("RecentFile" + i.ToString());
        mniMenuSub.Name = "RecentFile" + i.ToString();
        mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
        mniMenuSub.Visible = false;
        mniMenuSub.Click += ManItem_Click;
        tsbDropItem.DropDownItems.Add(mniMenuSub);
      }
      ToolStripSeparator tssLine = new ToolStripSeparator();
      tssLine.Name = "RecentFileSep";
      tssLine.Visible = false;
      tsbDropItem.DropDownItems.Add(tssLine);
      mniMenuSub = new ToolStripMenuItem("終了(&X)");
      // Ctrl+X closes the form. That runs FormMain_FormClosed as any other close does, so settings
      // are saved.
      mniMenuSub.ShortcutKeys = Keys.X | Keys.Control;
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        this.Close();
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      tsbDropItem = new ToolStripDropDownButton("編集(&E)");
      tsbDropItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      tlsMenu.Items.Add(tsbDropItem);
      // F2 and F3 open the layer and object filters. These items share their Names with the
      // toolbar filter buttons, and SetFilter relies on this when it looks up the toolbar button
      // by the same name.
      mniMenuSub = new ToolStripMenuItem("レイヤフィルタ(&L)...");
      mniMenuSub.ShortcutKeys = Keys.F2;
      mniMenuSub.Name = "レイヤフィルタ";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        SetFilter(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      mniMenuSub = new ToolStripMenuItem("オブジェクトフィルタ(&O)...");
      mniMenuSub.ShortcutKeys = Keys.F3;
      mniMenuSub.Name = "オブジェクトフィルタ";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        SetFilter(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      tsbDropItem = new ToolStripDropDownButton("コピーモード(&C)");
      tsbDropItem.Name = "コピーモード";
      tsbDropItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      tlsMenu.Items.Add(tsbDropItem);
      mniMenuSub = new ToolStripMenuItem("オブジェクトのコピー(&O)");
      mniMenuSub.Name = "オブジェクトのコピー";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeCopyMode(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      mniMenuSub = new ToolStripMenuItem("インスタンスのコピー(&I)");
      mniMenuSub.Name = "インスタンスのコピー";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeCopyMode(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      tsbDropItem.DropDownItems.Add(new ToolStripSeparator());
      mniMenuSub = new ToolStripMenuItem("オブジェクトの連続コピー(&B)");
      mniMenuSub.Name = "オブジェクトの連続コピー";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeCopyMode(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      mniMenuSub = new ToolStripMenuItem("インスタンスの連続コピー(&N)");
      mniMenuSub.Name = "インスタンスの連続コピー";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeCopyMode(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      tsbDropItem = new ToolStripDropDownButton("ブックマーク(&B)");
      tsbDropItem.Name = "ブックマーク";
      tsbDropItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      tlsMenu.Items.Add(tsbDropItem);
      mniMenuSub = new ToolStripMenuItem("ブックマークに追加(&A)");
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        string strFullName = mgTreeView.GetSelectPath();
        if (File.Exists(strFullName) == true)
        {
          if (strFullName.EndsWith(".man", StringComparison.CurrentCultureIgnoreCase) == false)
          {
            MessageBox.Show("MANファイルが選択されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }
        }
        else
        {
          MessageBox.Show("MANファイルが選択されていません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        cBookMark.AddBookMark(this, strFullName);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      mniMenuSub = new ToolStripMenuItem("ブックマークの整理(&R)...");
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        cBookMark.Arrange(this);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      ToolStripSeparator tssBmkLine = new ToolStripSeparator();
      tssBmkLine.Name = "BookMarkSep";
      tssBmkLine.Visible = false;
      tsbDropItem.DropDownItems.Add(tssBmkLine);
      tsbDropItem = new ToolStripDropDownButton("表示(&V)");
      tsbDropItem.Name = "表示";
      tsbDropItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      tlsMenu.Items.Add(tsbDropItem);
      mniMenuSub = new ToolStripMenuItem("ツールバー(&T)");
      mniMenuSub.Name = "ツールバー";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      // Toggles the toolbar and keeps the menu check in step with it. Showing the toolbar moves
      // splitContainer down and shrinks it by the toolbar's height, and hiding it does the
      // reverse. FormMain_Load and the reset command make the same adjustment, so Top and Height
      // stay balanced only while every show or hide goes through one of these paths.
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStrip tlsThis = (ToolStrip)this.Controls["ツールバー"];
        tlsThis.Visible = !tlsThis.Visible;
        ToolStrip tlsParent = (ToolStrip)this.Controls["ツールメニュー"];
        ToolStripDropDownButton tsbViewItem = (ToolStripDropDownButton)tlsParent.Items["表示"];
        ToolStripMenuItem mniViewItem = (ToolStripMenuItem)tsbViewItem.DropDownItems["ツールバー"];
        mniViewItem.Checked = tlsThis.Visible;
        if (tlsThis.Visible == true)
        {
          splitContainer.Height -= tlsThis.Height;
          splitContainer.Top += tlsThis.Height;
        }
        else
        {
          splitContainer.Top -= tlsThis.Height;
          splitContainer.Height += tlsThis.Height;
        }
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      // Checked after being added because the toolbar starts out visible. FormMain_Load clears the
      // check when the saved setting hides the toolbar.
      mniMenuSub.Checked = true;
      mniMenuSub = new ToolStripMenuItem("ステータスバー(&B)");
      mniMenuSub.Name = "ステータスバー";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      // Same toggle for the status strip, but only Height changes because the strip lies below the
      // content.
      mniMenuSub.Click += (sender, e) =>
      {
        StatusStrip stsThis = (StatusStrip)this.Controls["ステータスバー"];
        stsThis.Visible = !stsThis.Visible;
        ToolStrip tlsParent = (ToolStrip)this.Controls["ツールメニュー"];
        ToolStripDropDownButton tsbViewItem = (ToolStripDropDownButton)tlsParent.Items["表示"];
        ToolStripMenuItem mniViewItem = (ToolStripMenuItem)tsbViewItem.DropDownItems["ステータスバー"];
        mniViewItem.Checked = stsThis.Visible;
        if (stsThis.Visible == true)
        {
          splitContainer.Height -= stsThis.Height;
        }
        else
        {
          splitContainer.Height += stsThis.Height;
        }
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      mniMenuSub.Checked = true;
      tsbDropItem.DropDownItems.Add(new ToolStripSeparator());
      mniMenuSub = new ToolStripMenuItem("大きいアイコン(&G)");
      mniMenuSub.Name = "大きいアイコン";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeListViewMode(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      mniMenuSub = new ToolStripMenuItem("小さいアイコン(&M)");
      mniMenuSub.Name = "小さいアイコン";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeListViewMode(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      mniMenuSub = new ToolStripMenuItem("一覧(&L)");
      mniMenuSub.Name = "一覧";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeListViewMode(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      mniMenuSub = new ToolStripMenuItem("詳細(&D)");
      mniMenuSub.Name = "詳細";
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeListViewMode(mniThis.Name);
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      tsbDropItem.DropDownItems.Add(new ToolStripSeparator());
      mniMenuSub = new ToolStripMenuItem("アイコンのサイズ(&S)...");
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        ChangeIconSize();
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      mniMenuSub = new ToolStripMenuItem("最新の情報に更新(&R)");
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        RenewTreeView();
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      tsbDropItem.DropDownItems.Add(new ToolStripSeparator());
      mniMenuSub = new ToolStripMenuItem("初期設定に戻す(&C)");
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      // Asks for confirmation, with Cancel as the default button, then deletes every saved setting
      // and restores the starting state. That state is a 650 by 450 window at the top-left, a
      // splitter at 200, large-icon view, object copy mode, both strips shown, default icon sizes
      // and no filters.
      mniMenuSub.Click += (sender, e) =>
      {
        string strMessage = "以下の設定を初期値に戻します。\n\n－ ウィンドウの大きさ・位置\n－ ファイルのリーセント情報\n－ フィルタの設定\n－ コピーのモード\n－ ブックマークの定義\n－ ツールバーの表示設定\n－ ステータスバーの表示設定\n－ リストの表示設定\n－ アイコンのサイズ";
        DialogResult ret = MessageBox.Show(strMessage, Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        if (ret != System.Windows.Forms.DialogResult.OK) { return; }

        cRecentFile.DeleteRecent(this);
        cBookMark.DeleteBookMark(this);

        RefWinPos.DeleteParams();
        this.WindowState = FormWindowState.Normal;
        this.Location = new Point(0, 0);
        this.Size = new Size(650, 450);

        RegParams.DeleteParams("TreeWidth");
        splitContainer.SplitterDistance = 200;

        RegParams.DeleteParams("ViewMode");
        ChangeListViewMode("大きいアイコン");

        RegParams.DeleteParams("CopyMode");
        ChangeCopyMode("オブジェクトのコピー");

        // A hidden toolbar or status strip is shown again with the same layout shift the View
        // toggles use. A strip that is already visible is left as it is, so nothing moves twice.
        RegParams.DeleteParams("ViewToolbar");
        ToolStrip tlsToolStrip = (ToolStrip)this.Controls["ツールバー"];
        if (tlsToolStrip.Visible == false)
        {
          ToolStrip tlsStripTool = (ToolStrip)this.Controls["ツールメニュー"];
          ToolStripDropDownButton tsbViewItem = (ToolStripDropDownButton)tlsStripTool.Items["表示"];
          ToolStripMenuItem mniViewItem = (ToolStripMenuItem)tsbViewItem.DropDownItems["ツールバー"];
          mniViewItem.Checked = true;
          tlsToolStrip.Visible = true;
          splitContainer.Height -= tlsToolStrip.Height;
          splitContainer.Top += tlsToolStrip.Height;
        }

        RegParams.DeleteParams("ViewStatusBar");
        StatusStrip stsStatusBar = (StatusStrip)this.Controls["ステータスバー"];
        if (stsStatusBar.Visible == false)
        {
          ToolStrip tlsStripTool = (ToolStrip)this.Controls["ツールメニュー"];
          ToolStripDropDownButton tsbViewItem = (ToolStripDropDownButton)tlsStripTool.Items["表示"];
          ToolStripMenuItem mniViewItem = (ToolStripMenuItem)tsbViewItem.DropDownItems["ステータスバー"];
          mniViewItem.Checked = true;
          stsStatusBar.Visible = true;
          splitContainer.Height -= stsStatusBar.Height;
        }

        RegParams.DeleteParams("IconSizeLarge");
        lngCurIconSizeLarge = DefIconSizeLarge;
        RegParams.DeleteParams("IconSizeSmall");
        lngCurIconSizeSmall = DefIconSizeSmall;

        RegParams.DeleteParams("LayIsNot");
        blnIsNotCurLay = false;
        RegParams.DeleteParams("LayFilter");
        strCurLayFilter = String.Empty;
        RegParams.DeleteParams("ObjIsNot");
        blnIsNotCurObj = false;
        RegParams.DeleteParams("ObjFilter");
        strCurObjFilter = String.Empty;
        // Tooltips and status text are reset to match the cleared filters and default sizes. An
        // open .man file is then reloaded so the list uses them.
        ToolStrip tlsBar = (ToolStrip)this.Controls["ツールバー"];
        ToolStripMenuItem mniToolItem = (ToolStripMenuItem)tlsBar.Items["アイコンのサイズ"];
        mniToolItem.ToolTipText = "アイコンのサイズ／大（" + lngCurIconSizeLarge.ToString() + " ピクセル）／小（" + lngCurIconSizeSmall.ToString() + " ピクセル）";
        mniToolItem = (ToolStripMenuItem)tlsBar.Items["レイヤフィルタ"];
        mniToolItem.ToolTipText = "レイヤフィルタ";
        mniToolItem = (ToolStripMenuItem)tlsBar.Items["オブジェクトフィルタ"];
        mniToolItem.ToolTipText = "オブジェクトフィルタ";
        cProgressBar.tsFilterMsg.Text = String.Empty;
        string strFullName = mgTreeView.GetSelectPath();
        if (File.Exists(strFullName) == true && strFullName.EndsWith(".man", StringComparison.CurrentCultureIgnoreCase) == true)
        {
          funcViewMan(strFullName);
        }
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      tsbDropItem = new ToolStripDropDownButton("ヘルプ(&H)");
      tsbDropItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      tlsMenu.Items.Add(tsbDropItem);
      mniMenuSub = new ToolStripMenuItem("バージョン情報(&A)...");
      mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuSub.Click += (sender, e) =>
      {
        MgAbout.ShowAbout();
      };
      tsbDropItem.DropDownItems.Add(mniMenuSub);
      // The list's context menu offers the four copy modes under the same names, and
      // ChangeCopyMode looks them up there.
      ContextMenuStrip ctxListParam = new ContextMenuStrip();
      listView_Man.ContextMenuStrip = ctxListParam;
      mniMenuItem = new ToolStripMenuItem("オブジェクトのコピー(&O)");
      mniMenuItem.Name = "オブジェクトのコピー";
      mniMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuItem.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeCopyMode(mniThis.Name);
      };
      ctxListParam.Items.Add(mniMenuItem);
      mniMenuItem = new ToolStripMenuItem("インスタンスのコピー(&I)");
      mniMenuItem.Name = "インスタンスのコピー";
      mniMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuItem.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeCopyMode(mniThis.Name);
      };
      ctxListParam.Items.Add(mniMenuItem);
      ctxListParam.Items.Add(new ToolStripSeparator());
      mniMenuItem = new ToolStripMenuItem("オブジェクトの連続コピー(&B)");
      mniMenuItem.Name = "オブジェクトの連続コピー";
      mniMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuItem.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeCopyMode(mniThis.Name);
      };
      ctxListParam.Items.Add(mniMenuItem);
      mniMenuItem = new ToolStripMenuItem("インスタンスの連続コピー(&N)");
      mniMenuItem.Name = "インスタンスの連続コピー";
      mniMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mniMenuItem.Click += (sender, e) =>
      {
        ToolStripMenuItem mniThis = (ToolStripMenuItem)sender;
        ChangeCopyMode(mniThis.Name);
      };
      ctxListParam.Items.Add(mniMenuItem);
    }

    /// <summary>
    /// Checks the named copy mode and unchecks the rest, in all three places that show it: the
    /// context menu, the toolbar buttons and the copy-mode menu. The mode is kept only in these
    /// check marks, and listView_Man_DoubleClick and FormMain_FormClosed read it back from the
    /// menu. A name that is not one of the four unchecks every mode.
    /// </summary>
    private void ChangeCopyMode(string TarName)
    {
      ContextMenuStrip ctxListParam = listView_Man.ContextMenuStrip;
      string[] aryCopyMode = { "オブジェクトのコピー", "インスタンスのコピー", "オブジェクトの連続コピー", "インスタンスの連続コピー" };
      ToolStrip tlsToolBar = (ToolStrip)this.Controls["ツールバー"];
      ToolStrip tlsStripTool = (ToolStrip)this.Controls["ツールメニュー"];
      ToolStripDropDownButton tsbDropItem = (ToolStripDropDownButton)tlsStripTool.Items["コピーモード"];
      foreach (string ModeName in aryCopyMode)
      {
        ToolStripMenuItem mniCtxItem = (ToolStripMenuItem)ctxListParam.Items[ModeName];
        ToolStripButton tsbToolItem = (ToolStripButton)tlsToolBar.Items[ModeName];
        ToolStripMenuItem mniMenuItem = (ToolStripMenuItem)tsbDropItem.DropDownItems[ModeName];
        if (TarName == ModeName)
        {
          mniCtxItem.Checked = true;
          tsbToolItem.Checked = true;
          mniMenuItem.Checked = true;
        }
        else
        {
          mniCtxItem.Checked = false;
          tsbToolItem.Checked = false;
          mniMenuItem.Checked = false;
        }
      }
    }

    /// <summary>
    /// Sets the list's View from a mode name using the two parallel arrays by index, so for example
    /// the third name maps to View.List. It then updates the toolbar and View menu checks the same
    /// way ChangeCopyMode does. An unknown name leaves View as it was but still unchecks every
    /// mode.
    /// </summary>
    private void ChangeListViewMode(string TarName)
    {
      string[] aryViewMode = { "大きいアイコン", "小さいアイコン", "一覧", "詳細" };
      View[] lviView = {View.LargeIcon, View.SmallIcon, View.List, View.Details };
      for (int i = 0; i < aryViewMode.Length; i++)
      {
        if (aryViewMode[i] == TarName)
        {
          listView_Man.View = lviView[i];
          break;
        }
      }
      ToolStrip tlsToolBar = (ToolStrip)this.Controls["ツールバー"];
      ToolStrip tlsStripTool = (ToolStrip)this.Controls["ツールメニュー"];
      ToolStripDropDownButton tsbDropItem = (ToolStripDropDownButton)tlsStripTool.Items["表示"];
      foreach (string ModeName in aryViewMode)
      {
        ToolStripButton tsbToolItem = (ToolStripButton)tlsToolBar.Items[ModeName];
        ToolStripMenuItem mniMenuItem = (ToolStripMenuItem)tsbDropItem.DropDownItems[ModeName];
        if (TarName == ModeName)
        {
          tsbToolItem.Checked = true;
          mniMenuItem.Checked = true;
        }
        else
        {
          tsbToolItem.Checked = false;
          mniMenuItem.Checked = false;
        }
      }
    }

    /// <summary>
    /// Opens the filter dialog for the layer filter (column 1) or, for any other name, the object
    /// filter (column 0). The distinct values of that column in the current list are offered as
    /// choices. If the negation check or the text changed, the new values are kept, the tooltip and
    /// status text are updated, and the open .man file is reloaded. Otherwise the method returns
    /// with nothing changed.
    /// </summary>
    private void SetFilter(string TarName)
    {
      int lngColumn = 0; // オブジェクトフィルタ
      if (TarName == "レイヤフィルタ")
      {
        lngColumn = 1;
      }
      else if (TarName == "オブジェクトフィルタ")
      {
        lngColumn = 0;
      }
      // Choices come only from the rows now listed, which are already filtered. An empty list
      // therefore offers no choices.
      List<string> aryList = new List<string>();
      int lngCount = listView_Man.Items.Count;
      if (lngCount > 0)
      {
        for (int i = 0; i < lngCount; i++)
        {
          ListViewItem liiItem = listView_Man.Items[i];
          string strText = liiItem.SubItems[lngColumn].Text;
          if (aryList.Contains(strText) == false)
          {
            aryList.Add(strText);
          }
          if (lngColumn == 0)
          {
            // Only the object-name column is split on ':'. The text before the first ':' plus
            // ":**" is also offered as a choice. For example, "A:B" adds both "A:B" and "A:**".
            // RemoveEmptyEntries means a name that begins with ':' uses its first non-empty part
            // instead; a name with no such part (empty or only ':') keeps its text, which is
            // already offered.
            string[] aryNames = strText.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            strText = aryNames.Length > 0 ? aryNames[0] + ":**" : strText;
            if (aryList.Contains(strText) == false)
            {
              aryList.Add(strText);
            }
          }
        }
        // The list is sorted once, after all values, including the ":**" entries, have been
        // collected.
        aryList.Sort();
      }
      // DialogFilter is used through static members: title, choices and current state are set
      // before ShowDialog and read back afterwards. The dialog's return value is not checked, so
      // only a difference in the values counts as a change.
      DialogFilter.DialogTitle = TarName;
      DialogFilter.FilterList = aryList;
      if (lngColumn == 1)
      {
        DialogFilter.IsChecked = blnIsNotCurLay;
        DialogFilter.CurFilter = strCurLayFilter;
      }
      else
      {
        DialogFilter.IsChecked = blnIsNotCurObj;
        DialogFilter.CurFilter = strCurObjFilter;
      }
      DialogFilter.ShowDialog();
      string strMessage = String.Empty;
      if (lngColumn == 1)
      {
        if (DialogFilter.IsChecked == blnIsNotCurLay && DialogFilter.CurFilter == strCurLayFilter)
        {
          return; // チェックと値に変更はなし。
        }
        blnIsNotCurLay = DialogFilter.IsChecked;
        strCurLayFilter = DialogFilter.CurFilter;
        strMessage = "レイヤフィルタ";
        if (strCurLayFilter != String.Empty || blnIsNotCurLay == true)
        {
          strMessage += "／";
          if (blnIsNotCurLay) { strMessage += "Not "; }
          strMessage += strCurLayFilter;
        }
      }
      else
      {
        // Object filters use ':' as the separator, so ';' and the full-width '：' and '；' are
        // turned into ':' before the comparison. For example, "A；B" becomes "A:B" and counts as
        // unchanged if "A:B" is already set.
        string strCurrent = DialogFilter.CurFilter;
        strCurrent = strCurrent.Replace(";", ":");
        strCurrent = strCurrent.Replace("：", ":");
        strCurrent = strCurrent.Replace("；", ":");
        DialogFilter.CurFilter = strCurrent;
        if (DialogFilter.IsChecked == blnIsNotCurObj && strCurrent == strCurObjFilter)
        {
          return; // チェックと値に変更はなし。
        }
        blnIsNotCurObj = DialogFilter.IsChecked;
        strCurObjFilter = strCurrent;
        strMessage = "オブジェクトフィルタ";
        if (strCurObjFilter != String.Empty || blnIsNotCurObj == true)
        {
          strMessage += "／";
          if (blnIsNotCurObj) { strMessage += "Not "; }
          strMessage += strCurObjFilter;
        }
      }
      // The toolbar button whose Name equals TarName receives the new tooltip, which is why the
      // filter menu items and the toolbar buttons share names.
      ToolStrip tlsToolBar = (ToolStrip)this.Controls["ツールバー"];
      ToolStripMenuItem mniToolItem = (ToolStripMenuItem)tlsToolBar.Items[TarName];
      mniToolItem.ToolTipText = strMessage;
      // Same status rule as in FormMain_Load: the text is empty only when neither filter has text
      // or negation.
      if (strCurLayFilter == String.Empty && blnIsNotCurLay == false)
      {
        if (strCurObjFilter == String.Empty && blnIsNotCurObj == false)
        {
          cProgressBar.tsFilterMsg.Text = String.Empty;
        }
        else
        {
          cProgressBar.tsFilterMsg.Text = "フィルタ設定";
        }
      }
      else
      {
        cProgressBar.tsFilterMsg.Text = "フィルタ設定";
      }
            
      // Reloads only when an existing .man file is selected, so the new filter applies to the list
      // at once.
      string strFullName = mgTreeView.GetSelectPath();
      if (File.Exists(strFullName) == true && strFullName.EndsWith(".man", StringComparison.CurrentCultureIgnoreCase) == true)
      {
        funcViewMan(strFullName);
      }
    }

    /// <summary>
    /// Shows the icon-size dialog with the default and current sizes. Nothing changes unless the
    /// dialog returns OK with at least one size different. In that case the sizes and tooltip are
    /// updated and the open .man file is reloaded at the new size. The using block disposes the
    /// dialog.
    /// </summary>
    private void ChangeIconSize()
    {
      using (FormIconSize formIcon = new FormIconSize())
      {
        formIcon.DefSizeLarge = DefIconSizeLarge;
        formIcon.DefSizeSmall = DefIconSizeSmall;
        formIcon.CurSizeLarge = lngCurIconSizeLarge;
        formIcon.CurSizeSmall = lngCurIconSizeSmall;
        DialogResult ret = formIcon.ShowDialog();
        if (ret == DialogResult.OK)
        {
          if (formIcon.CurSizeLarge != lngCurIconSizeLarge || formIcon.CurSizeSmall != lngCurIconSizeSmall)
          {
            lngCurIconSizeLarge = formIcon.CurSizeLarge;
            lngCurIconSizeSmall = formIcon.CurSizeSmall;
            ToolStrip tlsToolBar = (ToolStrip)this.Controls["ツールバー"];
            ToolStripMenuItem mniToolItem = (ToolStripMenuItem)tlsToolBar.Items["アイコンのサイズ"];
            mniToolItem.ToolTipText = "アイコンのサイズ／大（" + lngCurIconSizeLarge.ToString() + " ピクセル）／小（" + lngCurIconSizeSmall.ToString() + " ピクセル）";
            string strFullName = mgTreeView.GetSelectPath();
            if (File.Exists(strFullName) == true && strFullName.EndsWith(".man", StringComparison.CurrentCultureIgnoreCase) == true)
            {
              funcViewMan(strFullName);
            }
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds the tree after a Yes answer and tries to select the same path again. The path is
    /// read before InitMgTreeView rebuilds the tree, and an empty path means nothing was selected,
    /// so nothing more is done. A path that no longer exists or cannot be found gives the not-found
    /// message, while a found .man file is reopened.
    /// </summary>
    private void RenewTreeView()
    {
      string strMessage = "フォルダおよびファイルのリストを最新の情報に更新しますか？";
      DialogResult ret = MessageBox.Show(strMessage, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
      if (ret != DialogResult.Yes) { return; }
      string strFullName = mgTreeView.GetSelectPath();
      mgTreeView.InitMgTreeView();
      if (strFullName != String.Empty)
      {
        bool blnRet = false;
        if (File.Exists(strFullName) == true || Directory.Exists(strFullName) == true)
        {
          blnRet = mgTreeView.SearchFile(strFullName);
        }
        if (blnRet == true)
        {
          if (File.Exists(strFullName) == true && strFullName.EndsWith(".man", StringComparison.CurrentCultureIgnoreCase) == true)
          {
            funcViewMan(strFullName);
          }
        }
        else
        {
          MessageBox.Show("指定のファイルが見つかりません。\nファイル：" + strFullName, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    #endregion

    #region 内部処理

    /// <summary>
    /// Loads the objects of one .man file into the list. The tree is disabled for the duration and
    /// re-enabled after the catch, so an exception during loading shows its message and the tree is
    /// still enabled again.
    /// </summary>
    private void funcViewMan(string strFullName)
    {
      mgTreeView.Enabled = false;
      try
      {
        // The header shows the file name, and the entry count is appended further down.
        string strFileName = Path.GetFileName(strFullName);
        if (strFileName != String.Empty)
        {
          label_ListView.Text = " 開いているファイル : " + strFileName;
        }
        else
        {
          label_ListView.Text = String.Empty;
        }
        listView_Man.Items.Clear();
        // Image lists are detached before being cleared and resized, then attached again, so the
        // list does not display from an image list while its images are replaced.
        listView_Man.LargeImageList = null;
        listView_Man.SmallImageList = null;
        // Empty filters become wildcards: "*" for layers and "**" for objects. Object negation
        // goes into the text itself, so a negated "A:**" becomes "Not A:**". Layer negation is
        // passed separately as blnIsNotCurLay.
        string strLayFil = strCurLayFilter;
        if (strLayFil == String.Empty)
        {
          strLayFil = "*"; // ALL
        }
        string strObjFil = strCurObjFilter;
        if (strObjFil == String.Empty)
        {
          strObjFil = "**";
        }
        if (blnIsNotCurObj == true)
        {
          strObjFil = "Not " + strObjFil;
        }
        imlObj.Images.Clear();
        imlObj.ImageSize = new Size(lngCurIconSizeLarge, lngCurIconSizeLarge);
        listView_Man.LargeImageList = imlObj;
        imlSmallObj.Images.Clear();
        imlSmallObj.ImageSize = new Size(lngCurIconSizeSmall, lngCurIconSizeSmall);
        listView_Man.SmallImageList = imlSmallObj;
        List<cObjPack> aryData = new List<cObjPack>();
        // LibPack fills aryData and both image lists. A non-empty return is shown as an error, but
        // any entries it did return are still listed.
        string strRet = LibPack.afuncGetObjImage(aryData, strFullName, imlObj, imlSmallObj, strLayFil, strObjFil, blnIsNotCurLay);
        if (strRet != String.Empty)
        {
          MessageBox.Show(strRet, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        int lngErrorCount = 0;
        if (aryData.Count > 0)
        {
          for (int i = 0; i < aryData.Count; i++)
          {
            // An ImageNo below 0 marks an entry without an image. Such an entry is counted as an
            // error and not listed.
            if (aryData[i].ImageNo > -1)
            {
              // Rows follow aryData's order until the sort, with subitems added in column order:
              // layer name, layer number, object number.
              ListViewItem liiItem = listView_Man.Items.Add(aryData[i].ObjName, aryData[i].ImageNo);
              liiItem.SubItems.Add(aryData[i].LayName);
              liiItem.SubItems.Add(aryData[i].LayLink.ToString());
              liiItem.SubItems.Add(aryData[i].ObjLink.ToString());
            }
            else
            {
              lngErrorCount++;
            }
          }
          // Sorted by the sorter's current column. The first row after sorting is then selected.
          listView_Man.Sort();
          if (listView_Man.Items.Count > 0)
          {
            listView_Man.Items[0].Selected = true;
          }
        }
        // The count includes every returned entry, errors too. For example, 10 entries with 2 at
        // ImageNo -1 list 8 rows, and the header ends in "(10)" followed by an error count of 2.
        // Both are appended only when the header shows a file name.
        if (label_ListView.Text != String.Empty)
        {
          label_ListView.Text += " (" + aryData.Count.ToString() + ")";
          if (lngErrorCount > 0)
          {
            label_ListView.Text += " (エラー数：" + lngErrorCount.ToString() + ")";
          }
        }
        aryData.Clear();
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      mgTreeView.Enabled = true;
    }

    #endregion

  }

}
