/*
 * Keeps up to eight recent file paths in the registry slots File0 to File7 and shows them in the
 * ファイル menu's items RecentFile0 to RecentFile7. ReplaceRecent only writes the registry, so the
 * menu changes on the next LoadRecent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dravarel.MgFuncs;

namespace LibExplorer
{
  /// <summary>
  /// The recent files of the File menu, newest first, kept in the registry as File0 to File7.
  /// </summary>
  public static class cRecentFile
  {
    const int RecentLst = 8;
    static MgRegistParams RegParams = new MgRegistParams("RecentFile");

    private static List<string> RestoreList()
    {
      List<string> aryList = new List<string>();
      for (int i = 0; i < RecentLst; i++)
      {
        string strFullName = RegParams.RestoreParams("File" + i.ToString());
        // Empty slots are skipped, so the returned list has no gaps.
        if (strFullName != String.Empty)
        {
          aryList.Add(strFullName);
        }
      }
      return aryList;
    }

    public static void LoadRecent(FormMain frmMain)
    {
      List<string> aryList = RestoreList();
      ToolStrip tlsStripTool = (ToolStrip)frmMain.Controls["ツールメニュー"];
      ToolStripDropDownButton tsbDropItem = (ToolStripDropDownButton)tlsStripTool.Items["ファイル"];
      for (int i = 0; i < RecentLst; i++)
      {
        ToolStripMenuItem mniItem = (ToolStripMenuItem)tsbDropItem.DropDownItems["RecentFile" + i.ToString()];
        if (i < aryList.Count)
        {
          // The leading & makes the number the item's access key, as in "&1 path".
          mniItem.Text = "&" + (i + 1).ToString() + " " + aryList[i];
          mniItem.Tag = aryList[i];
          mniItem.Visible = true;
        }
        else
        {
          mniItem.Visible = false;
        }
      }
      tsbDropItem.DropDownItems["RecentFileSep"].Visible = (aryList.Count > 0);
    }

    public static void ReplaceRecent(string strFullName)
    {
      List<string> aryList = RestoreList();
      // Matching ignores case, so a path opened again moves to the front: A, B, C with "b" gives
      // b, A, C.
      aryList.RemoveAll(strItem => strItem.Equals(strFullName, StringComparison.CurrentCultureIgnoreCase));
      aryList.Insert(0, strFullName);
      // Entries past the eighth are not written and drop out of the list.
      for (int i = 0; i < RecentLst; i++)
      {
        if (i < aryList.Count)
        {
          RegParams.StoreParams("File" + i.ToString(), aryList[i]);
        }
      }
    }

    public static void DeleteRecent(FormMain frmMain)
    {
      for (int i = 0; i < RecentLst; i++)
      {
        RegParams.DeleteParams("File" + i.ToString());
      }
      LoadRecent(frmMain);
    }
  }
}
