/*
 * Shows a single reusable modal dialog that asks for a filter string in an editable combo box,
 * plus a "Not" check box. Callers set DialogTitle and FilterList, then call ShowDialog. The form
 * and its controls are built on the first call, kept in static fields, and reused. Later calls
 * only refresh the title, the list items and the starting values. Pressing OK copies the check box
 * state and the trimmed text into IsChecked and CurFilter, which also seed the controls on the
 * next call. ShowDialog discards the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using LibExplorer.Properties;

namespace LibExplorer
{
	public sealed class DialogFilter
	{
		private static readonly DialogFilter _instance = new DialogFilter();
		private DialogFilter() { }
		public static DialogFilter Instance { get { return _instance; } }

		/// <summary>
		/// Write-only, and read only when ShowDialog next runs.
		/// </summary>
		private static string _DialogTitle = string.Empty;
		public static string DialogTitle
		{
			set { _DialogTitle = value; }
		}

		private static List<string> _FilterList = new List<string>();
		public static List<string> FilterList
		{
			set { _FilterList = value; }
		}

		/// <summary>
		/// Both the starting state of the check box and the value saved when OK is pressed.
		/// </summary>
		private static bool _IsChecked = false;
		public static bool IsChecked
		{
			get { return _IsChecked; }
			set { _IsChecked = value; }
		}

		/// <summary>
		/// Both the text placed in the combo box on opening and the trimmed text saved when OK is
		/// pressed.
		/// </summary>
		private static string _CurFilter = string.Empty;
		public static string CurFilter
		{
			get { return _CurFilter; }
			set { _CurFilter = value; }
		}

		#region 非同期オブジェクト

		/// <summary>
		/// Null until the first ShowDialog call, which creates all of these together.
		/// </summary>
		private static Form NewForm = null;
		private static Button c_ok = null;
		private static Button c_can = null;
		private static Button c_clear = null;
		private static ComboBox c_sel = null;
		private static CheckBox c_check = null;

		public static void ShowDialog()
		{
			if (NewForm == null)
			{
				NewForm = new Form();
				NewForm.FormBorderStyle = FormBorderStyle.FixedDialog;
				NewForm.MaximizeBox = false;
				NewForm.MinimizeBox = false;
				NewForm.StartPosition = FormStartPosition.CenterParent;
				NewForm.Size = new System.Drawing.Size(400, 110);

				NewForm.Icon = Resources.Icon;

				c_check = new CheckBox();
				c_check.AutoSize = true;
				c_check.Text = "Not";
				c_check.Location = new System.Drawing.Point(16, 18);

				c_sel = new ComboBox();
				c_sel.Location = new System.Drawing.Point(64, 16);
				c_sel.Width = 318;

				c_ok = new Button();
				c_ok.Text = "OK";
				c_ok.DialogResult = DialogResult.OK;
				c_ok.Location = new System.Drawing.Point(150, 44);
				// Pressing Enter also raises this handler, because this button becomes the
				// AcceptButton.
				c_ok.Click += (sender, e) =>
				{
					IsChecked = c_check.Checked;
					CurFilter = c_sel.Text.Trim();
				};
				c_can = new Button();
				c_can.Text = "キャンセル";
				c_can.DialogResult = DialogResult.Cancel;
				// Each button sits 4 px right of the previous one. With the default 75 px width,
				// OK spans 150–225, Cancel starts at 229 and Clear at 308.
				c_can.Location = new System.Drawing.Point(c_ok.Left + c_ok.Width + 4, c_ok.Top);

				c_clear = new Button();
				c_clear.Text = "クリア";
				// None keeps the dialog open, so Clear only resets the controls and nothing is
				// saved until OK.
				c_clear.DialogResult = DialogResult.None;
				c_clear.Location = new System.Drawing.Point(c_can.Left + c_can.Width + 4, c_can.Top);
				c_clear.Click += (sender, e) =>
				{
					c_check.Checked = false;
					c_sel.SelectedIndex = -1;
					c_sel.Text = string.Empty;
				};

				NewForm.Controls.Add(c_check);
				NewForm.Controls.Add(c_sel);
				NewForm.Controls.Add(c_ok);
				NewForm.Controls.Add(c_can);
				NewForm.Controls.Add(c_clear);

				NewForm.AcceptButton = c_ok;
				NewForm.CancelButton = c_can;
			}

			NewForm.Text = _DialogTitle;
			c_sel.Text = string.Empty;
			c_sel.Items.Clear();
			if (_FilterList.Count > 0)
			{
				for (int n = 0;n < _FilterList.Count;n++)
				{
					c_sel.Items.Add(_FilterList[n]);
				}
				// No list item is preselected, so the text set below is the previous filter, even
				// when it is not one of the items.
				c_sel.SelectedIndex = -1;
			}

			c_check.Checked = IsChecked;
			c_sel.Text = CurFilter;

			NewForm.ShowDialog();
		}
		#endregion
	}
}
