using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dravarel.MgFuncs
{
  /// <summary>
  /// Keeps a form's location, size and window state in the registry, in a section named after the
  /// form.
  /// </summary>
  public class MgRegistWindowPosition
  {
    Form frmTarget;
    MgRegistParams RegParams;
    string[] aryNames = { "Left", "Top", "Width", "Height", "WindowState" };

    public MgRegistWindowPosition(Form frmForm, string strName)
    {
      frmTarget = frmForm;
      RegParams = new MgRegistParams(strName);
    }

    public void RestoreSize()
    {
      // Left and Top may be negative on a second screen, so they are stored as text and a missing
      // value is told by the empty string.
      string strLeft = RegParams.RestoreParams("Left");
      string strTop = RegParams.RestoreParams("Top");
      if (strLeft != String.Empty && strTop != String.Empty)
      {
        frmTarget.Location = new Point(int.Parse(strLeft), int.Parse(strTop));
      }
      int lngWidth = RegParams.RestoreParamsInt("Width");
      int lngHeight = RegParams.RestoreParamsInt("Height");
      if (lngWidth > 0 && lngHeight > 0)
      {
        frmTarget.Size = new Size(lngWidth, lngHeight);
      }
      string strState = RegParams.RestoreParams("WindowState");
      if (strState != String.Empty)
      {
        frmTarget.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), strState);
      }
    }

    public void StoreSize()
    {
      // A maximized or minimized window keeps its normal place in RestoreBounds, and a minimized
      // one comes back as a normal window.
      Rectangle recBounds = frmTarget.Bounds;
      FormWindowState fwsState = frmTarget.WindowState;
      if (fwsState != FormWindowState.Normal)
      {
        recBounds = frmTarget.RestoreBounds;
      }
      if (fwsState == FormWindowState.Minimized)
      {
        fwsState = FormWindowState.Normal;
      }
      RegParams.StoreParams("Left", recBounds.Left.ToString());
      RegParams.StoreParams("Top", recBounds.Top.ToString());
      RegParams.StoreParamsInt("Width", recBounds.Width);
      RegParams.StoreParamsInt("Height", recBounds.Height);
      RegParams.StoreParams("WindowState", fwsState.ToString());
    }

    public void DeleteParams()
    {
      foreach (string strName in aryNames)
      {
        RegParams.DeleteParams(strName);
      }
    }
  }
}
