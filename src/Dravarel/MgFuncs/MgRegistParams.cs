using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Dravarel.MgFuncs
{
  /// <summary>
  /// Named settings of one section, kept in the current user's registry under
  /// Software\company\product\section.
  /// </summary>
  public class MgRegistParams
  {
    string strKeyName;

    public MgRegistParams(string strSection)
    {
      strKeyName = "Software\\" + Application.CompanyName + "\\" + Application.ProductName + "\\" + strSection;
    }

    /// <summary>
    /// The stored value, or null when nothing is stored.
    /// </summary>
    private object RestoreValue(string strName)
    {
      using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(strKeyName))
      {
        if (regKey == null)
        {
          return null;
        }
        return regKey.GetValue(strName);
      }
    }

    /// <summary>
    /// String.Empty when nothing is stored.
    /// </summary>
    public string RestoreParams(string strName)
    {
      object objValue = RestoreValue(strName);
      if (objValue == null)
      {
        return String.Empty;
      }
      return objValue.ToString();
    }

    /// <summary>
    /// -1 when nothing is stored.
    /// </summary>
    public int RestoreParamsInt(string strName)
    {
      object objValue = RestoreValue(strName);
      if (objValue is int)
      {
        return (int)objValue;
      }
      return -1;
    }

    public void StoreParams(string strName, string strValue)
    {
      using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(strKeyName))
      {
        regKey.SetValue(strName, strValue, RegistryValueKind.String);
      }
    }

    public void StoreParamsInt(string strName, int lngValue)
    {
      using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(strKeyName))
      {
        regKey.SetValue(strName, lngValue, RegistryValueKind.DWord);
      }
    }

    public void DeleteParams(string strName)
    {
      using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(strKeyName, true))
      {
        if (regKey != null)
        {
          regKey.DeleteValue(strName, false);
        }
      }
    }
  }
}
