/*
 * Checks the folder tree, the list comparer and the recent-file menu against expected results. The
 * tree test runs on the shared window thread through Ui.Run, in a throwaway folder; the comparer
 * cases sort three rows through one helper; the recent-file case uses a fresh main window on
 * cleared settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LibExplorer.Tests
{
  public class TreeAndListTests
  {
    [Fact]
    public void TreeShowsFoldersAndLibrariesOnlyAndFindsALibrary()
    {
      string dir = Path.Combine(Path.GetTempPath(), "tree-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(dir, "sub"));
      string library = MainWindow.Library(dir, "a.man");
      // The text file is there so that the child list checked below shows non-library files are
      // left out of the tree.
      File.WriteAllText(Path.Combine(dir, "notes.txt"), "");
      try
      {
        Ui.Run(() =>
        {
          using (MgTreeView tree = new MgTreeView())
          {
            tree.InitMgTreeView();
            Assert.True(tree.SearchFile(library));
            Assert.Equal(library, tree.GetSelectPath());
            Assert.Equal(new[] { "sub", "a.man" }, tree.SelectedNode.Parent.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // A failed search returns false and, as the test expects, leaves the first root node
            // selected.
            Assert.False(tree.SearchFile(Path.Combine(dir, "gone.man")));
            Assert.Same(tree.Nodes[0], tree.SelectedNode);
          }
        });
      }
      finally
      {
        Directory.Delete(dir, true);
      }
    }

    static List<string> Sort(ListViewItemComparer.ComparerMode mode, params int[] columns)
    {
      ListViewItemComparer comparer = new ListViewItemComparer();
      // Column 0 compares as strings; column 1, the one being sorted, uses the given mode.
      comparer.ColumnModes = new[] { ListViewItemComparer.ComparerMode.String, mode };
      List<ListViewItem> items = new[] { "10", "2", "1" }.Select(t => new ListViewItem(new[] { "x", t })).ToList();
      // Setting Column acts like a header click, so setting the same column twice reverses the
      // order, as the second case shows.
      foreach (int column in columns)
      {
        comparer.Column = column;
      }
      items.Sort(comparer.Compare);
      return items.Select(i => i.SubItems[1].Text).ToList();
    }

    [Fact]
    public void ComparerSortsNumbersAsNumbersAndReversesOnSameColumn()
    {
      Assert.Equal(new[] { "1", "2", "10" }, Sort(ListViewItemComparer.ComparerMode.Integer, 1));
      Assert.Equal(new[] { "10", "2", "1" }, Sort(ListViewItemComparer.ComparerMode.Integer, 1, 1));
      // String mode compares character by character, so "10" falls between "1" and "2".
      Assert.Equal(new[] { "1", "10", "2" }, Sort(ListViewItemComparer.ComparerMode.String, 1));
    }

    [Fact]
    public void RecentFilesKeepEightNewestFirstOnceEach()
    {
      using (MainWindow main = new MainWindow())
      {
        // Nine paths, 0 to 8, are more than the eight kept, so 0, the oldest, drops out; adding 3
        // again moves it to the front without a second entry.
        for (int i = 0; i < 9; i++)
        {
          cRecentFile.ReplaceRecent("/libs/" + i + ".man");
        }
        cRecentFile.ReplaceRecent("/libs/3.man");
        Ui.Run(() => cRecentFile.LoadRecent(main.Form));
        List<object> shown = Enumerable.Range(0, 8).Select(i => main.Menu("ファイル", "RecentFile" + i)).Where(m => m.Available).Select(m => m.Tag).ToList();
        Assert.Equal(new object[] { "/libs/3.man", "/libs/8.man", "/libs/7.man", "/libs/6.man", "/libs/5.man", "/libs/4.man", "/libs/2.man", "/libs/1.man" }, shown);
        Assert.True(main.Menu("ファイル", "RecentFileSep").Available);
      }
    }
  }
}
