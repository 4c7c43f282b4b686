#region Using ディレクティブ

using System;

using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Permissions;

#endregion

namespace Dravarel.MgFuncs
{
    /// <summary>
    /// アプリケーション情報ダイアログ
    /// </summary>
    public sealed class MgAbout
    {
        #region 公開メンバ

        /// <summary>
        /// インスタンスプロパティ
        /// </summary>
        /// <value>クラスオブジェクト</value>
        public static MgAbout Instance
        {
            // Returns the single instance created by the static initializer; ShowAbout itself is
            // static and reads none of its state.
            get { return _instance; }
        }

        /// <summary>
        /// パブリック関数
        /// </summary>
        public static void ShowAbout()
        {
            // Only the first call builds the dialog; later calls reuse the form in NewForm, so its
            // text keeps the values read at that first call.
            if (NewForm == null)
            {
                System.Version Version = new System.Version(Application.ProductVersion);
                Assembly Asm = Assembly.GetExecutingAssembly();
                AssemblyCopyrightAttribute CopyRightElem = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Asm, typeof(AssemblyCopyrightAttribute));
                AssemblyDescriptionAttribute DescriptionElem = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(Asm, typeof(AssemblyDescriptionAttribute));

                NewForm = new System.Windows.Forms.Form();
                NewForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                NewForm.ControlBox = false;
                NewForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                NewForm.Size = new System.Drawing.Size(320, 148);
                NewForm.Text = Application.ProductName + " について";

                System.Windows.Forms.Button okButton = new Button();
                okButton.Text = "OK";
                okButton.DialogResult = DialogResult.OK;
                // Centres the button using the form's outer width; with the 320-pixel form and the
                // default 75-pixel button width this gives x = 122.
                okButton.Location = new System.Drawing.Point((NewForm.Width - okButton.Width) / 2, 80);
                c_ok = okButton;

                System.Windows.Forms.Label label = new Label();
                label.Text = Application.ProductName + " Ver " + Version.Major + "." + Version.Minor + "." + Version.Build + "\n" + CopyRightElem.Copyright + "\n\n" + DescriptionElem.Description;
                label.Location = new System.Drawing.Point(48, 8);
                label.Size = new System.Drawing.Size(264, 70);
                c_label = label;

                System.Windows.Forms.PictureBox pic = new PictureBox();
                pic.Location = new System.Drawing.Point(8, 8);
                pic.Image = LibExplorer.Properties.Resources.Icon.ToBitmap();
                c_image = pic;

                NewForm.Controls.Add(c_ok);
                NewForm.Controls.Add(c_label);
                NewForm.Controls.Add(c_image);
                // OK is both accept and cancel button, so Enter and Esc both close the dialog with
                // DialogResult.OK; with ControlBox off there is no title-bar close box.
                NewForm.AcceptButton = NewForm.CancelButton = okButton;
            }
            NewForm.ShowDialog();
        }

        #endregion

        #region 非公開の非静的メソッドとプロパティ

        /// <summary>
        /// コンストラクタ
        /// クラスのインスタンスの生成を防ぐため、あえてプライベートとする
        /// </summary>
        private MgAbout()
        {
        }

        #endregion

        #region 非公開フィールド

        /// <summary>
        /// シングルトンパターンのため、実体化クラスオブジェクトにアクセスできるのはクラスの中だけ
        /// </summary>
        private static readonly MgAbout _instance = new MgAbout();

        private static System.Windows.Forms.Form NewForm = null;
        private static System.Windows.Forms.PictureBox c_image = null;
        private static System.Windows.Forms.Label c_label = null;
        private static System.Windows.Forms.Button c_ok = null;
        #endregion
    }
}
