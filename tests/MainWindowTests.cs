/*
 * Drives the program end to end through MainWindow: opening libraries, filters, copy modes,
 * bookmarks, recent files, views, icon sizes and stored settings. A modal dialog is answered by an
 * Action<Form> passed next to the click that opens it, and Filter and Answer build those handlers.
 * Each test opens MainWindow in a using block. The restart tests close it and open a second
 * MainWindow(false) to check what MgRegistParams("Settings") kept. Open, DoubleClick and the
 * clicks return lists of message strings, which the tests search.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dravarel.MgFuncs;
using Xunit;

namespace LibExplorer.Tests
{
  /// <summary>
  /// The jobs, through the main window as the program starts it.
  /// </summary>
  public class MainWindowTests
  {
    static Action<Form> Filter(string text, bool not, List<string> choices = null)
    {
      return form =>
      {
        ComboBox box = Ui.Find<ComboBox>(form);
        // Choices are copied before any text is typed, so they record what the dialog offered.
        if (choices != null) choices.AddRange(box.Items.Cast<string>());
        box.Text = text;
        Ui.Find<CheckBox>(form).Checked = not;
        Ui.Click(form, "OK");
      };
    }

    static void Answer(Form form, DialogResult result)
    {
      // Setting DialogResult on a modal form closes it with that result, as if its button had been
      // pressed.
      form.DialogResult = result;
    }

    [Fact]
    public void StartShowsTreeListBarsWithDefaultSettings()
    {
      using (MainWindow main = new MainWindow())
      {
        Ui.Run(() =>
        {
          // These titles match what Shell32's Folder and FolderItem give the desktop and the
          // computer item. The desktop lists the computer before the desktop directory's entries.
          Assert.Equal("デスクトップ", main.Tree.Nodes[0].Text);
          Assert.Contains(main.Tree.Nodes[0].Nodes.Cast<TreeNode>(), n => n.Text == "コンピュータ");
          Assert.True(main.List.Visible && main.Bar("ツールバー").Visible && main.Bar("ツールメニュー").Visible);
          Assert.True(main.Form.Controls["ステータスバー"].Visible);
          Assert.Equal(View.LargeIcon, main.List.View);
          Assert.True(((ToolStripButton)main.Bar("ツールバー").Items["オブジェクトのコピー"]).Checked);
        });
      }
    }

    [Fact]
    public void StartWithUnknownPathSaysNotFound()
    {
      // The test host's first argument is no file or folder.
      using (MainWindow main = new MainWindow())
      {
        // This needs the host to pass at least one argument; the message quotes it as the missing
        // file after a line break.
        Assert.Contains(main.StartMessages, m => m.Contains("指定のファイルが見つかりません。\nファイル：" + Environment.GetCommandLineArgs()[1]));
      }
    }

    [Fact]
    public void SelectingLibraryInTreeListsItsObjects()
    {
      using (MainWindow main = new MainWindow())
      {
        Ui.Run(() =>
        {
          // SearchFile returns whether it found the path and leaves that folder's node selected.
          // The node is then expanded so that sample.man's node exists.
          Assert.True(main.Tree.SearchFile(main.Dir));
          TreeNode folder = main.Tree.SelectedNode;
          folder.Expand();
          main.Tree.SelectedNode = folder.Nodes.Cast<TreeNode>().First(n => n.Text == "sample.man");
        });
        // The label counts four objects and one error while only three names are listed, so one
        // sample object is counted but not listed.
        Assert.Equal(" 開いているファイル : sample.man (4) (エラー数：1)", main.Label);
        Assert.Equal(new[] { "Door:Double", "Door:Single", "Wall:Straight" }, main.Names());
        Assert.False(cProgressBar.Stop);
      }
    }

    [Fact]
    public void LayerFilterNarrowsListAndNotInvertsIt()
    {
      using (MainWindow main = new MainWindow())
      {
        main.Open(main.Sample);
        List<string> choices = new List<string>();
        // The toolbar button and the 編集 menu item open the same dialog. The choices offered are
        // the sample's two layer names.
        Ui.Run(() => main.Tool("レイヤフィルタ").PerformClick(), Filter("Doors", false, choices));
        Assert.Equal(new[] { "Doors", "Walls" }, choices);
        Assert.Equal(new[] { "Door:Double", "Door:Single" }, main.Names());
        Ui.Run(() => main.MenuByText("編集", "レイヤフィルタ").PerformClick(), Filter("Doors", true));
        Assert.Equal(new[] { "Wall:Straight" }, main.Names());
        // Not turns the same text into an exclusion, and both the tooltip and the filter status
        // text show the active filter.
        Assert.Equal("レイヤフィルタ／Not Doors", main.Tool("レイヤフィルタ").ToolTipText);
        Assert.Equal("フィルタ設定", cProgressBar.tsFilterMsg.Text);
      }
    }

    [Fact]
    public void ObjectFilterOffersPartChoicesAndReadsSeparators()
    {
      using (MainWindow main = new MainWindow())
      {
        main.Open(main.Sample);
        List<string> choices = new List<string>();
        // A full-width semicolon is read as the colon separator, so this filters like Door:**. The
        // choices give a part:** entry for each name part, then the full names, in sorted order.
        Ui.Run(() => main.Tool("オブジェクトフィルタ").PerformClick(), Filter("Door；**", false, choices));
        Assert.Equal(new[] { "Door:**", "Door:Double", "Door:Single", "Wall:**", "Wall:Straight" }, choices);
        Assert.Equal(new[] { "Door:Double", "Door:Single" }, main.Names());
        Ui.Run(() => main.Tool("オブジェクトフィルタ").PerformClick(), Filter("Door:**", true));
        // Not Door:** yields Wall:Straight, which the earlier Door list could not, so each filter
        // runs over the whole library rather than the previous result.
        Assert.Equal(new[] { "Wall:Straight" }, main.Names());
        Assert.Equal("オブジェクトフィルタ／Not Door:**", main.Tool("オブジェクトフィルタ").ToolTipText);
      }
    }

    [Fact]
    public void CopyModeStaysInStepInAllThreePlaces()
    {
      using (MainWindow main = new MainWindow())
      {
        Ui.Run(() =>
        {
          // Choosing a mode in any one of the context menu, the toolbar or the コピーモード menu checks
          // it in the other two and unchecks the previous mode.
          main.List.ContextMenuStrip.Items["インスタンスの連続コピー"].PerformClick();
          Assert.True(((ToolStripButton)main.Bar("ツールバー").Items["インスタンスの連続コピー"]).Checked);
          Assert.True(((ToolStripMenuItem)main.Menu("コピーモード", "インスタンスの連続コピー")).Checked);
          main.Bar("ツールバー").Items["インスタンスのコピー"].PerformClick();
          Assert.True(((ToolStripMenuItem)main.Menu("コピーモード", "インスタンスのコピー")).Checked);
          Assert.False(((ToolStripMenuItem)main.List.ContextMenuStrip.Items["インスタンスの連続コピー"]).Checked);
        });
      }
    }

    [Fact]
    public void DoubleClickCopiesObjectIntoDrawingAndHeadsRecentFiles()
    {
      using (MainWindow main = new MainWindow())
      {
        string drawing = Path.Combine(main.Dir, "drawing.txt");
        File.WriteAllText(drawing, "");
        Environment.SetEnvironmentVariable("MGDS_DRAWING", drawing);
        main.Open(main.Sample);
        // No messages means the copy went through. The line holds the full library path, and the
        // library becomes the first recent file.
        Assert.Empty(main.DoubleClick("Door:Single"));
        Assert.Equal(new[] { "object\tDoors\tDoor:Single\t" + main.Sample }, File.ReadAllLines(drawing));
        Assert.Equal(main.Sample, main.Menu("ファイル", "RecentFile0").Tag);
      }
    }

    [Fact]
    public void CopyWithFolderSelectedSaysNoLibrary()
    {
      using (MainWindow main = new MainWindow())
      {
        main.Open(main.Sample);
        Ui.Run(() => main.Tree.SearchFile(main.Dir));
        // The folder selection leaves the earlier list in place but no library selected, so the
        // double-click refuses to copy.
        Assert.Contains(main.DoubleClick("Door:Single"), m => m.Contains("MANファイルが選択されていません。"));
      }
    }

    [Fact]
    public void RecentFileOpensAndVanishedOneSaysNotFound()
    {
      using (MainWindow main = new MainWindow())
      {
        cRecentFile.ReplaceRecent(main.Sample);
        // ReplaceRecent stores the path and LoadRecent builds the ファイル menu items from it; both
        // must run before RecentFile0 can be clicked.
        Ui.Run(() => cRecentFile.LoadRecent(main.Form));
        Assert.Empty(Ui.Run(() => main.Menu("ファイル", "RecentFile0").PerformClick()));
        Assert.StartsWith(" 開いているファイル : sample.man (4)", main.Label);
        File.Delete(main.Sample);
        // The file is deleted after it has been listed, so the second click checks it again and
        // reports it missing.
        Assert.Contains(Ui.Run(() => main.Menu("ファイル", "RecentFile0").PerformClick()), m => m.Contains("指定のファイルが見つかりません。"));
      }
    }

    [Fact]
    public void BookmarksAreAddedRenamedAndDeleted()
    {
      using (MainWindow main = new MainWindow())
      {
        string other = MainWindow.Library(main.Dir, "other.man");
        main.Open(main.Sample);
        Ui.Run(() => main.Tool("ブックマークに追加").PerformClick());
        main.Open(other);
        // One bookmark is added from the toolbar and one from the menu, so both ways of adding are
        // exercised.
        Ui.Run(() => main.MenuByText("ブックマーク", "ブックマークに追加").PerformClick());
        Ui.Run(() => main.Tool("ブックマークの整理").PerformClick(), form =>
        {
          Ui.Find<TextBox>(form, t => !t.ReadOnly).Text = "Doors and walls";
          Ui.Click(form, "名称変更");
          Ui.Find<ListBox>(form).SelectedIndex = 1;
          Ui.Click(form, "削除");
          Ui.Click(form, "閉じる");
        });
        ToolStripItemCollection items = ((ToolStripDropDownButton)main.Bar("ツールメニュー").Items["ブックマーク"]).DropDownItems;
        ToolStripItem last = items[items.Count - 1];
        // These asserts show the rename went to sample.man's entry and the delete to other.man's,
        // leaving one bookmark after BookMarkSep.
        Assert.Equal("BookMarkSep", items[items.Count - 2].Name);
        Assert.Equal("Doors and walls", last.Text);
        Assert.Equal(main.Sample, last.Tag);
        Ui.Run(() => main.Tree.SearchFile(main.Dir));
        // With a folder selected, adding a bookmark gives the same no-library message as copying.
        Assert.Contains(Ui.Run(() => main.Tool("ブックマークに追加").PerformClick()), m => m.Contains("MANファイルが選択されていません。"));
      }
    }

    [Fact]
    public void ViewModesStayInStepAndColumnClickSortsByNumber()
    {
      using (MainWindow main = new MainWindow())
      {
        string mixed = Path.Combine(main.Dir, "mixed.man");
        File.WriteAllText(mixed, "Doors\tDoor:Single\t0,0 5,0\nWalls\tWall:Straight\t0,0 10,0\nWalls\tWall:Curved\t0,0 10,5\n");
        main.Open(main.Sample);
        Ui.Run(() =>
        {
          main.MenuByText("表示", "詳細").PerformClick();
          Assert.Equal(View.Details, main.List.View);
          Assert.True(((ToolStripButton)main.Bar("ツールバー").Items["詳細"]).Checked);
          // OnColumnClick is protected, so it is called through reflection to act as a click on
          // the header of column 2, which holds layer numbers.
          MethodInfo click = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.Instance | BindingFlags.NonPublic);
          click.Invoke(main.List, new object[] { new ColumnClickEventArgs(2) });
          Assert.Equal("Walls", main.List.Items[0].SubItems[1].Text);
          click.Invoke(main.List, new object[] { new ColumnClickEventArgs(2) });
          // The first click puts Walls on top and the second puts Doors on top, so repeated clicks
          // flip the order.
          Assert.Equal("Doors", main.List.Items[0].SubItems[1].Text);
        });
        // A library opened after the sort is listed whole in that order, its last object (layer 2) near the top.
        Assert.Empty(main.Open(mixed));
        Assert.Equal(" 開いているファイル : mixed.man (3)", main.Label);
        // In mixed.man, Doors is layer 1 and Walls is layer 2, so the kept order gives 2, 2, 1.
        Assert.Equal(new[] { "2", "2", "1" }, main.List.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
      }
    }

    [Fact]
    public void IconSizeDialogReloadsAtNewSize()
    {
      using (MainWindow main = new MainWindow())
      {
        main.Open(main.Sample);
        List<decimal> defaults = new List<decimal>();
        Ui.Run(() => main.Tool("アイコンのサイズ").PerformClick(), form =>
        {
          // Both spinners share one parent. The asserts show that the first sets the large icon
          // size and the second the small one.
          List<NumericUpDown> sizes = Ui.Find<NumericUpDown>(form).Parent.Controls.OfType<NumericUpDown>().ToList();
          sizes[0].Value = 20;
          // 既定値 restores 88 and 16, replacing the 20 typed just before.
          Ui.Click(form, "既定値");
          defaults.AddRange(sizes.Select(s => s.Value));
          sizes[0].Value = 48;
          sizes[1].Value = 24;
          Ui.Click(form, "OK");
        });
        Assert.Equal(new decimal[] { 88, 16 }, defaults);
        Assert.Equal(48, main.List.LargeImageList.ImageSize.Width);
        Assert.Equal(24, main.List.SmallImageList.ImageSize.Width);
        // Reloading at 48 and 24 pixels keeps the same three listed objects.
        Assert.Equal(3, main.List.Items.Count);
        Assert.Equal("アイコンのサイズ／大（48 ピクセル）／小（24 ピクセル）", main.Tool("アイコンのサイズ").ToolTipText);
      }
    }

    [Fact]
    public void RefreshShowsLibraryAddedOnDiskAndReselects()
    {
      using (MainWindow main = new MainWindow())
      {
        main.Open(main.Sample);
        MainWindow.Library(main.Dir, "added.man");
        // Answering Yes lets the refresh rebuild the tree with added.man while sample.man stays
        // selected and open.
        Ui.Run(() => main.Tool("最新の情報に更新").PerformClick(), form => Answer(form, DialogResult.Yes));
        Ui.Run(() =>
        {
          Assert.Equal(main.Sample, main.Tree.GetSelectPath());
          Assert.Contains(main.Tree.SelectedNode.Parent.Nodes.Cast<TreeNode>(), n => n.Text == "added.man");
        });
        Assert.StartsWith(" 開いているファイル : sample.man (4)", main.Label);
      }
    }

    [Fact]
    public void HidingBarsGivesTheirRoomToTheList()
    {
      using (MainWindow main = new MainWindow())
      {
        Ui.Run(() =>
        {
          SplitContainer split = main.Field<SplitContainer>("splitContainer");
          // Bounds are read before the bars are hidden, to check that the split container takes
          // exactly the room of the toolbar and status bar and gives it back.
          int top = split.Top, height = split.Height;
          main.MenuByText("表示", "ツールバー").PerformClick();
          main.MenuByText("表示", "ステータスバー").PerformClick();
          Assert.False(main.Bar("ツールバー").Visible || main.Form.Controls["ステータスバー"].Visible);
          Assert.Equal(top - main.Bar("ツールバー").Height, split.Top);
          Assert.Equal(height + main.Bar("ツールバー").Height + main.Form.Controls["ステータスバー"].Height, split.Height);
          main.MenuByText("表示", "ツールバー").PerformClick();
          main.MenuByText("表示", "ステータスバー").PerformClick();
          Assert.Equal(top, split.Top);
          Assert.Equal(height, split.Height);
        });
      }
    }

    [Fact]
    public void SettingsSurviveRestart()
    {
      using (MainWindow main = new MainWindow())
      {
        Ui.Run(() =>
        {
          main.MenuByText("表示", "詳細").PerformClick();
          main.MenuByText("コピーモード", "オブジェクトの連続コピー").PerformClick();
          main.MenuByText("表示", "ツールバー").PerformClick();
          // Each of these settings is checked again after the restart.
          main.Field<SplitContainer>("splitContainer").SplitterDistance = 150;
          main.Form.Location = new System.Drawing.Point(30, 40);
        });
        Ui.Run(() => main.Tool("レイヤフィルタ").PerformClick(), Filter("Walls", true));
        // Close comes before the second instance, so the settings are stored before they are read
        // back.
        main.Close();
      }
      using (MainWindow main = new MainWindow(false))
      {
        Ui.Run(() =>
        {
          Assert.Equal(View.Details, main.List.View);
          Assert.True(((ToolStripMenuItem)main.Menu("コピーモード", "オブジェクトの連続コピー")).Checked);
          Assert.False(main.Bar("ツールバー").Visible);
          Assert.Equal(150, main.Field<SplitContainer>("splitContainer").SplitterDistance);
          Assert.Equal(new System.Drawing.Point(30, 40), main.Form.Location);
          Assert.Equal("レイヤフィルタ／Not Walls", main.Tool("レイヤフィルタ").ToolTipText);
        });
        // A value never stored reads as missing, which FormMain tells from a stored 0.
        MgRegistParams settings = new MgRegistParams("Settings");
        // The hidden toolbar is stored as 0.
        Assert.Equal(0, settings.RestoreParamsInt("ViewToolbar"));
        Assert.True(settings.RestoreParamsInt("NeverStored") < 0);
        Assert.Equal(String.Empty, settings.RestoreParams("NeverStored"));
      }
    }

    [Fact]
    public void ResetBringsBackDefaultsAndEmptiesLists()
    {
      using (MainWindow main = new MainWindow())
      {
        main.Open(main.Sample);
        Ui.Run(() =>
        {
          // A recent file and a bookmark are added first, so their absence after the reset shows
          // that both lists were emptied.
          cRecentFile.ReplaceRecent(main.Sample);
          cRecentFile.LoadRecent(main.Form);
          cBookMark.AddBookMark(main.Form, main.Sample);
          main.MenuByText("表示", "一覧").PerformClick();
          main.MenuByText("表示", "ツールバー").PerformClick();
        });
        // The reset asks first, and answering OK lets it go ahead.
        Ui.Run(() => main.MenuByText("表示", "初期設定に戻す").PerformClick(), form => Answer(form, DialogResult.OK));
        main.Close();
      }
      using (MainWindow main = new MainWindow(false))
      {
        Ui.Run(() =>
        {
          Assert.Equal(View.LargeIcon, main.List.View);
          Assert.True(main.Bar("ツールバー").Visible);
          // Available false means neither a recent-file entry nor the bookmark separator is shown.
          Assert.False(main.Menu("ファイル", "RecentFile0").Available);
          Assert.False(main.Menu("ブックマーク", "BookMarkSep").Available);
        });
      }
    }

    [Fact]
    public void AboutBoxShowsNameVersionCopyrightAndDescription()
    {
      using (MainWindow main = new MainWindow())
      {
        List<string> seen = Ui.Run(() => main.MenuByText("ヘルプ", "バージョン情報").PerformClick());
        Assert.Contains(seen, m => m.Contains("LibExplorer Ver 1.0.0\nCopyright (C) Dravarel\n\nMicroGDS ライブラリ エクスプローラ"));
      }
    }

    [Fact]
    public void ExitClosesAndStoresSettings()
    {
      using (MainWindow main = new MainWindow())
      {
        Ui.Run(() => main.MenuByText("ファイル", "終了").PerformClick());
        Assert.True(main.Form.IsDisposed);
        // The view mode is stored under its display name for large icons.
        Assert.Equal("大きいアイコン", new MgRegistParams("Settings").RestoreParams("ViewMode"));
      }
    }
  }
}
