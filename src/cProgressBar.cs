using System;
using System.Drawing;
using System.Windows.Forms;

namespace LibExplorer
{
  /// <summary>
  /// The status bar's work message, filter message, progress bar and stop button.
  /// </summary>
  public static class cProgressBar
  {
    public static ToolStripStatusLabel tsWorkMsg;
    public static ToolStripStatusLabel tsFilterMsg;
    static ToolStripProgressBar tspBar;
    static ToolStripButton tsbStop;
    static bool blnStop = false;

    /// <summary>
    /// True once the user has pressed the stop button; Init clears it.
    /// </summary>
    public static bool Stop
    {
      get { return blnStop; }
    }

    public static void Create(StatusStrip stsStrip)
    {
      tsWorkMsg = new ToolStripStatusLabel();
      tsWorkMsg.Spring = true;
      tsWorkMsg.TextAlign = ContentAlignment.MiddleLeft;
      tsFilterMsg = new ToolStripStatusLabel();
      tspBar = new ToolStripProgressBar();
      tspBar.Visible = false;
      tsbStop = new ToolStripButton("中止");
      tsbStop.DisplayStyle = ToolStripItemDisplayStyle.Text;
      tsbStop.Visible = false;
      tsbStop.Click += (sender, e) =>
      {
        blnStop = true;
      };
      stsStrip.Items.AddRange(new ToolStripItem[] { tsWorkMsg, tsFilterMsg, tspBar, tsbStop });
    }

    public static void Init(int lngMin, int lngMax)
    {
      tspBar.Minimum = lngMin;
      tspBar.Maximum = lngMax;
      tspBar.Value = lngMin;
      tspBar.Visible = true;
      tsbStop.Visible = true;
      blnStop = false;
      // Under Mono the control whose click started the load (the tree, a menu's drop-down) keeps
      // the mouse capture while its handler runs, so the stop button would get no click. Taking
      // the capture to the status strip and letting it go hands the mouse back.
      tsbStop.Owner.Capture = true;
      tsbStop.Owner.Capture = false;
    }

    public static void Increment()
    {
      tspBar.Increment(1);
    }

    public static void Clear()
    {
      tspBar.Visible = false;
      tsbStop.Visible = false;
    }
  }
}
