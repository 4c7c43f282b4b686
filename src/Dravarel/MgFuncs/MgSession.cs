using System;
using Dravarel.MGDS;

namespace Dravarel.MgFuncs
{
  /// <summary>
  /// The access to the running MicroGDS: Initialize and Shutdown enclose a session, ConvStart and
  /// ConvStop a conversation within it.
  /// </summary>
  public static class MgSession
  {
    public static void Initialize()
    {
      try
      {
        Conv.Connect();
      }
      catch (ApiException e)
      {
        throw new Exception("MicroGDSが起動していません。\n" + e.Message);
      }
    }

    public static void ConvStart()
    {
      Conv.Start();
    }

    public static void ConvStop()
    {
      Conv.Stop();
    }

    public static void RestoreMicroGDSWindow()
    {
      Conv.RestoreWindow();
    }

    public static void Shutdown()
    {
      Conv.Disconnect();
    }
  }
}
