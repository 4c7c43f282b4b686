using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LibExplorer.Tests
{
  /// <summary>
  /// Runs every test's window work on one thread, as the program runs it on its UI thread.
  /// </summary>
  static class Ui
  {
    static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

    static Ui()
    {
      Thread thread = new Thread(() => { foreach (Action action in queue.GetConsumingEnumerable()) action(); });
      thread.IsBackground = true;
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
    }

    /// <summary>
    /// Runs the action on the window thread; each modal box it opens is handed to answer (closed
    /// unanswered when there is none), so that none stays open. Returns the texts of the boxes.
    /// </summary>
    public static List<string> Run(Action action, Action<Form> answer = null)
    {
      List<string> seen = new List<string>();
      Exception error = null;
      using (ManualResetEventSlim done = new ManualResetEventSlim())
      {
        queue.Add(() =>
        {
          System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
          timer.Interval = 200;
          timer.Tick += (sender, e) =>
          {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
              timer.Stop();
              seen.Add(form.Text + "|" + string.Join("|", Texts(form)));
              try
              {
                if (answer != null) answer(form);
                else form.Close();
              }
              catch (Exception e2) { error = e2; form.Close(); }
              timer.Start();
            }
          };
          timer.Start();
          try { action(); }
          catch (Exception e) { error = error ?? e; }
          timer.Stop();
          timer.Dispose();
          done.Set();
        });
        done.Wait();
      }
      if (error != null) throw new Exception(error.Message, error);
      return seen;
    }

    /// <summary>
    /// The texts a box shows: its controls' texts, and a message box's message.
    /// </summary>
    static IEnumerable<string> Texts(Control control)
    {
      foreach (FieldInfo field in control.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
      {
        if (field.FieldType == typeof(string)) yield return (string)field.GetValue(control);
      }
      foreach (Control child in control.Controls)
      {
        yield return child.Text;
      }
    }

    public static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control
    {
      return All(parent).OfType<T>().First(c => match == null || match(c));
    }

    static IEnumerable<Control> All(Control parent)
    {
      foreach (Control child in parent.Controls)
      {
        yield return child;
        foreach (Control grandChild in All(child)) yield return grandChild;
      }
    }

    public static void Click(Form form, string text)
    {
      Find<Button>(form, b => b.Text == text).PerformClick();
    }
  }

  /// <summary>
  /// The main window as the program starts it, on a clean registry section and a temporary
  /// folder holding the sample library.
  /// </summary>
  class MainWindow : IDisposable
  {
    public FormMain Form;
    public string Dir = Path.Combine(Path.GetTempPath(), "libexplorer-" + Guid.NewGuid().ToString("N"));
    public string Sample;
    public List<string> StartMessages;

    /// <summary>
    /// A stand-in library of four objects on two layers; Door:Frame has no figure.
    /// </summary>
    public static string Library(string dir, string name)
    {
      string path = Path.Combine(dir, name);
      File.WriteAllText(path, "# test library\nWalls\tWall:Straight\t0,0 10,0 10,2 0,2 0,0\nDoors\tDoor:Single\t0,0 5,0 5,10\nDoors\tDoor:Double\t0,0 10,0 10,10\nDoors\tDoor:Frame\t\n");
      return path;
    }

    public static void ClearSettings()
    {
      // The tests' home folder is their own (test.runsettings), and so is its registry.
      Registry.CurrentUser.DeleteSubKeyTree("Software", false);
    }

    public MainWindow(bool clear = true)
    {
      Directory.CreateDirectory(Dir);
      Sample = Library(Dir, "sample.man");
      Ui.Run(() =>
      {
        if (clear) ClearSettings();
        Form = new FormMain();
      });
      StartMessages = Ui.Run(() => { Form.Show(); Application.DoEvents(); });
    }

    public T Field<T>(string name)
    {
      return (T)typeof(FormMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
    }

    public ToolStrip Bar(string name)
    {
      return (ToolStrip)Form.Controls[name];
    }

    public ToolStripItem Menu(string menu, string item)
    {
      return ((ToolStripDropDownButton)Bar("ツールメニュー").Items[menu]).DropDownItems[item];
    }

    public ToolStripItem MenuByText(string menu, string text)
    {
      ToolStripDropDownButton button = (ToolStripDropDownButton)Bar("ツールメニュー").Items.Cast<ToolStripItem>().First(i => i.Text.StartsWith(menu));
      return button.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.StartsWith(text));
    }

    public ToolStripItem Tool(string tip)
    {
      return Bar("ツールバー").Items.Cast<ToolStripItem>().First(i => i.ToolTipText != null && i.ToolTipText.StartsWith(tip));
    }

    public List<string> Names()
    {
      return List.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).ToList();
    }

    public MgTreeView Tree { get { return Field<MgTreeView>("mgTreeView"); } }
    public ListView List { get { return Field<ListView>("listView_Man"); } }
    public string Label { get { return Field<Label>("label_ListView").Text; } }

    /// <summary>
    /// Runs the list's double-click, as a double-click on its selected item does.
    /// </summary>
    public List<string> DoubleClick(string name)
    {
      return Ui.Run(() =>
      {
        List.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
        typeof(FormMain).GetMethod("listView_Man_DoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, new object[] { List, EventArgs.Empty });
      });
    }
    public List<string> Open(string path)
    {
      ToolStripMenuItem item = new ToolStripMenuItem();
      item.Tag = path;
      return Ui.Run(() => Form.ManItem_Click(item, EventArgs.Empty));
    }

    public void Close()
    {
      Ui.Run(() => { if (!Form.IsDisposed) Form.Close(); });
      Environment.SetEnvironmentVariable("MGDS_DRAWING", null);
      Environment.SetEnvironmentVariable("MGDS_PICKS", null);
    }

    public void Dispose()
    {
      Close();
      Directory.Delete(Dir, true);
    }
  }
}
