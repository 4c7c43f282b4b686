using System;
using System.Runtime.InteropServices;

namespace LibExplorer
{
  /// <summary>
  /// Ends a drag begun in ItemDrag by releasing the left mouse button.
  /// </summary>
  public static class MouseControl
  {
    const int MOUSEEVENTF_LEFTUP = 0x0004;

    [DllImport("user32.dll")]
    static extern void mouse_event(int dwFlags, int dx, int dy, int dwData, IntPtr dwExtraInfo);

    public static void ForceLeftUp()
    {
      // Only Windows has user32. Elsewhere the drag ends on its own when the pointer leaves the
      // list.
      if (Environment.OSVersion.Platform == PlatformID.Win32NT)
      {
        mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
      }
    }
  }
}
