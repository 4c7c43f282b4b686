/*
 * Keeps the bookmarks as parallel name and path lists in the registry and rebuilds the menu from
 * them. Every change reads both lists with RestoreLists, alters them, writes them back with
 * StoreLists and then calls LoadBookMark, so the registry is the lasting copy and the menu follows
 * it. Each menu item shows a file name and carries the full path in Tag for frmMain.ManItem_Click.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Dravarel.MgFuncs;

namespace LibExplorer
{
  /// <summary>
  /// The bookmarks of the ブックマーク menu, kept in the registry as Count, Name0.. and Man0..
  /// </summary>
  public static class cBookMark
  {
    static MgRegistParams RegParams = new MgRegistParams("BookMark");

    private static void RestoreLists(List<string> aryName, List<string> aryMan)
    {
      // With no Count stored this is -1, so the loop runs no times and the lists stay empty.
      int lngCount = RegParams.RestoreParamsInt("Count");
      for (int i = 0; i < lngCount; i++)
      {
        aryName.Add(RegParams.RestoreParams("Name" + i.ToString()));
        aryMan.Add(RegParams.RestoreParams("Man" + i.ToString()));
      }
    }

    private static void StoreLists(List<string> aryName, List<string> aryMan)
    {
      // Clears every slot of the old count before writing, so a shorter list leaves no old entries
      // behind: an old Count of 5 with three names deletes slots 0 to 4, writes 0 to 2 and stores
      // Count 3.
      int lngCount = RegParams.RestoreParamsInt("Count");
      for (int i = 0; i < lngCount; i++)
      {
        RegParams.DeleteParams("Name" + i.ToString());
        RegParams.DeleteParams("Man" + i.ToString());
      }
      // aryMan is read at each index of aryName, so both lists must have the same length.
      for (int i = 0; i < aryName.Count; i++)
      {
        RegParams.StoreParams("Name" + i.ToString(), aryName[i]);
        RegParams.StoreParams("Man" + i.ToString(), aryMan[i]);
      }
      RegParams.StoreParamsInt("Count", aryName.Count);
    }

    public static void LoadBookMark(FormMain frmMain)
    {
      ToolStrip tlsStripTool = (ToolStrip)frmMain.Controls["ツールメニュー"];
      ToolStripDropDownButton tsbDropItem = (ToolStripDropDownButton)tlsStripTool.Items["ブックマーク"];
      ToolStripItem tssLine = tsbDropItem.DropDownItems["BookMarkSep"];
      // The bookmark items are all the items after the separator.
      int lngSep = tsbDropItem.DropDownItems.IndexOf(tssLine);
      while (tsbDropItem.DropDownItems.Count > lngSep + 1)
      {
        tsbDropItem.DropDownItems.RemoveAt(lngSep + 1);
      }
      List<string> aryName = new List<string>();
      List<string> aryMan = new List<string>();
      RestoreLists(aryName, aryMan);
      for (int i = 0; i < aryName.Count; i++)
      {
        ToolStripMenuItem mniMenuSub = new ToolStripMenuItem(aryName[i]);
        mniMenuSub.Tag = aryMan[i];
        mniMenuSub.DisplayStyle = ToolStripItemDisplayStyle.Text;
        mniMenuSub.Click += frmMain.ManItem_Click;
        tsbDropItem.DropDownItems.Add(mniMenuSub);
      }
      tssLine.Visible = (aryName.Count > 0);
    }

    public static void AddBookMark(FormMain frmMain, string strFullName)
    {
      List<string> aryName = new List<string>();
      List<string> aryMan = new List<string>();
      RestoreLists(aryName, aryMan);
      // The menu shows the file name alone, and a path that is already bookmarked is added again.
      aryName.Add(Path.GetFileName(strFullName));
      aryMan.Add(strFullName);
      StoreLists(aryName, aryMan);
      LoadBookMark(frmMain);
    }

    public static void Arrange(FormMain frmMain)
    {
      List<string> aryName = new List<string>();
      List<string> aryMan = new List<string>();
      RestoreLists(aryName, aryMan);
      // The dialog renames and deletes in the lists it is given.
      using (FormBookArrange frmArrange = new FormBookArrange())
      {
        frmArrange.strBookMarkName = aryName;
        frmArrange.strBookMarkMan = aryMan;
        frmArrange.ShowDialog(frmMain);
      }
      // The lists are stored however the dialog was closed, since the result of ShowDialog is not
      // checked.
      StoreLists(aryName, aryMan);
      LoadBookMark(frmMain);
    }

    public static void DeleteBookMark(FormMain frmMain)
    {
      StoreLists(new List<string>(), new List<string>());
      RegParams.DeleteParams("Count");
      LoadBookMark(frmMain);
    }
  }
}
