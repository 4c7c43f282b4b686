/*
 * Starts the application: enables visual styles, sets the GDI+ text-rendering default off, then
 * runs FormMain until it closes.
 */
#region Using ディレクティブ

using System;
using System.Windows.Forms;

#endregion

namespace LibExplorer
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
