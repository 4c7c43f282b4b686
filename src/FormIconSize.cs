/*
 * Shows a modal dialog with two numeric boxes for the large and the small icon size, each limited
 * to 1 to 256 pixels. The caller sets DefSizeLarge, DefSizeSmall, CurSizeLarge and CurSizeSmall
 * before showing it, because Load reads the current sizes into the boxes and the default button
 * reads the defaults. Only OK, by a click or by Enter, copies the boxes back into CurSizeLarge and
 * CurSizeSmall. Cancel or Escape leaves those fields as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LibExplorer.Properties;

namespace LibExplorer
{
  /// <summary>
  /// Asks for the large and the small icon size. CurSizeLarge and CurSizeSmall are read into the
  /// fields when the dialog opens and set from them on OK.
  /// </summary>
  public class FormIconSize : Form
  {
    public int DefSizeLarge;
    public int DefSizeSmall;
    public int CurSizeLarge;
    public int CurSizeSmall;

    NumericUpDown numLarge = new NumericUpDown();
    NumericUpDown numSmall = new NumericUpDown();

    public FormIconSize()
    {
      this.Text = "アイコンのサイズ";
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Icon = Resources.Icon;
      this.ClientSize = new Size(300, 100);

      Label lblLarge = new Label();
      lblLarge.Text = "大きいアイコン（ピクセル）";
      lblLarge.Location = new Point(8, 12);
      lblLarge.AutoSize = true;
      Label lblSmall = new Label();
      lblSmall.Text = "小さいアイコン（ピクセル）";
      lblSmall.Location = new Point(8, 40);
      lblSmall.AutoSize = true;
      // An ImageList takes image sizes from 1 to 256 pixels.
      numLarge.Minimum = numSmall.Minimum = 1;
      numLarge.Maximum = numSmall.Maximum = 256;
      numLarge.Location = new Point(180, 10);
      numSmall.Location = new Point(180, 38);
      numLarge.Width = numSmall.Width = 60;

      Button btnDefault = new Button();
      btnDefault.Text = "既定値";
      btnDefault.Location = new Point(8, 68);
      // Fills the boxes without closing the dialog, so the caller's fields change only if OK
      // follows.
      btnDefault.Click += (sender, e) =>
      {
        numLarge.Value = DefSizeLarge;
        numSmall.Value = DefSizeSmall;
      };
      Button btnOk = new Button();
      btnOk.Text = "OK";
      btnOk.DialogResult = DialogResult.OK;
      btnOk.Location = new Point(136, 68);
      btnOk.Click += (sender, e) =>
      {
        CurSizeLarge = (int)numLarge.Value;
        CurSizeSmall = (int)numSmall.Value;
      };
      Button btnCancel = new Button();
      btnCancel.Text = "キャンセル";
      btnCancel.DialogResult = DialogResult.Cancel;
      btnCancel.Location = new Point(btnOk.Right + 4, 68);

      this.Controls.AddRange(new Control[] { lblLarge, numLarge, lblSmall, numSmall, btnDefault, btnOk, btnCancel });
      // Enter clicks btnOk, so its Click handler also runs then and copies the values.
      this.AcceptButton = btnOk;
      this.CancelButton = btnCancel;
      // Clamped first because NumericUpDown rejects a Value outside Minimum to Maximum: a stored
      // 300 becomes 256 and a stored 0 becomes 1.
      this.Load += (sender, e) =>
      {
        numLarge.Value = Math.Max(numLarge.Minimum, Math.Min(numLarge.Maximum, CurSizeLarge));
        numSmall.Value = Math.Max(numSmall.Minimum, Math.Min(numSmall.Maximum, CurSizeSmall));
      };
    }
  }
}
