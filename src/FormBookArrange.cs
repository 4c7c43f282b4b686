/*
 * Lets the user delete and rename bookmarks held in two parallel lists set by the caller: display
 * names, and MAN file names matched by index. Load fills the list box from the names and selects
 * the first entry, which shows that entry's name and read-only MAN file name. Delete removes the
 * same index from the list box and both lists. Rename writes the trimmed text into the list box
 * and the name list. These edits change the caller's own list objects, so the caller sees the
 * changes after the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LibExplorer.Properties;

namespace LibExplorer
{
	public class FormBookArrange : Form
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナーで生成されたコード

		/// <summary>
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.label_ListName = new System.Windows.Forms.Label();
            this.listBox_Name = new System.Windows.Forms.ListBox();
            this.label_Name = new System.Windows.Forms.Label();
            this.textBox_Name = new System.Windows.Forms.TextBox();
            this.label_Man = new System.Windows.Forms.Label();
            this.textBox_Man = new System.Windows.Forms.TextBox();
            this.button_Delete = new System.Windows.Forms.Button();
            this.button_Rename = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_ListName
            // 
            this.label_ListName.AutoSize = true;
            this.label_ListName.Location = new System.Drawing.Point(8, 8);
            this.label_ListName.Name = "label_ListName";
            this.label_ListName.Size = new System.Drawing.Size(90, 12);
            this.label_ListName.TabIndex = 0;
            this.label_ListName.Text = "ブックマークの一覧";
            // 
            // listBox_Name
            // 
            this.listBox_Name.FormattingEnabled = true;
            this.listBox_Name.ItemHeight = 12;
            this.listBox_Name.Location = new System.Drawing.Point(8, 24);
            this.listBox_Name.Name = "listBox_Name";
            this.listBox_Name.Size = new System.Drawing.Size(385, 124);
            this.listBox_Name.TabIndex = 1;
            this.listBox_Name.SelectedIndexChanged += new System.EventHandler(this.listBox_Name_SelectedIndexChanged);
            // 
            // label_Name
            // 
            this.label_Name.AutoSize = true;
            this.label_Name.Location = new System.Drawing.Point(8, 153);
            this.label_Name.Name = "label_Name";
            this.label_Name.Size = new System.Drawing.Size(29, 12);
            this.label_Name.TabIndex = 2;
            this.label_Name.Text = "名称";
            // 
            // textBox_Name
            // 
            this.textBox_Name.Location = new System.Drawing.Point(8, 168);
            this.textBox_Name.Name = "textBox_Name";
            this.textBox_Name.Size = new System.Drawing.Size(385, 19);
            this.textBox_Name.TabIndex = 3;
            // 
            // label_Man
            // 
            this.label_Man.AutoSize = true;
            this.label_Man.Location = new System.Drawing.Point(8, 193);
            this.label_Man.Name = "label_Man";
            this.label_Man.Size = new System.Drawing.Size(76, 12);
            this.label_Man.TabIndex = 4;
            this.label_Man.Text = "MANファイル名";
            // 
            // textBox_Man
            // 
            this.textBox_Man.Location = new System.Drawing.Point(8, 208);
            this.textBox_Man.Name = "textBox_Man";
            this.textBox_Man.ReadOnly = true;
            this.textBox_Man.Size = new System.Drawing.Size(385, 19);
            this.textBox_Man.TabIndex = 5;
            // 
            // button_Delete
            // 
            this.button_Delete.Location = new System.Drawing.Point(8, 233);
            this.button_Delete.Name = "button_Delete";
            this.button_Delete.Size = new System.Drawing.Size(75, 23);
            this.button_Delete.TabIndex = 6;
            this.button_Delete.Text = "削除";
            this.button_Delete.UseVisualStyleBackColor = true;
            this.button_Delete.Click += new System.EventHandler(this.button_Delete_Click);
            // 
            // button_Rename
            // 
            this.button_Rename.Location = new System.Drawing.Point(89, 233);
            this.button_Rename.Name = "button_Rename";
            this.button_Rename.Size = new System.Drawing.Size(75, 23);
            this.button_Rename.TabIndex = 7;
            this.button_Rename.Text = "名称変更";
            this.button_Rename.UseVisualStyleBackColor = true;
            this.button_Rename.Click += new System.EventHandler(this.button_Rename_Click);
            // 
            // button_Close
            // 
            this.button_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Close.Location = new System.Drawing.Point(318, 233);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(75, 23);
            this.button_Close.TabIndex = 8;
            this.button_Close.Text = "閉じる";
            this.button_Close.UseVisualStyleBackColor = true;
            // 
            // FormBookArrange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Close;
            this.ClientSize = new System.Drawing.Size(399, 262);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.button_Rename);
            this.Controls.Add(this.button_Delete);
            this.Controls.Add(this.textBox_Man);
            this.Controls.Add(this.label_Man);
            this.Controls.Add(this.textBox_Name);
            this.Controls.Add(this.label_Name);
            this.Controls.Add(this.listBox_Name);
            this.Controls.Add(this.label_ListName);
            this.Name = "FormBookArrange";
            this.Text = "FormBookArrange";
            this.Load += new System.EventHandler(this.FormBookArrange_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label_ListName;
        private System.Windows.Forms.ListBox listBox_Name;
        private System.Windows.Forms.Label label_Name;
        private System.Windows.Forms.TextBox textBox_Name;
        private System.Windows.Forms.Label label_Man;
        private System.Windows.Forms.TextBox textBox_Man;
        private System.Windows.Forms.Button button_Delete;
        private System.Windows.Forms.Button button_Rename;
        private System.Windows.Forms.Button button_Close;

        /// <summary>
        /// Matched index for index with strBookMarkName, so it needs at least as many entries.
        /// </summary>
        List<string> _strBookMarkMan = null;
        public List<string> strBookMarkMan
        {
            get { return _strBookMarkMan; }
            set { _strBookMarkMan = value; }
        }

        List<string> _strBookMarkName = null;
        public List<string> strBookMarkName
        {
            get { return _strBookMarkName; }
            set { _strBookMarkName = value; }
        }

        /// <summary>
        /// Settings here override the designer values, including the title.
        /// </summary>
        public FormBookArrange()
		{
			InitializeComponent();

			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;

			Icon = Resources.Icon;

			this.Text = "ブックマークの整理";
		}

		/// <summary>
		/// Both lists must be set before the form loads; Load reads strBookMarkName.Count directly.
		/// Selecting index 0 raises SelectedIndexChanged, which fills the text boxes.
		/// </summary>
		private void FormBookArrange_Load(object sender, EventArgs e)
		{
			listBox_Name.Items.Clear();

			for (int n = 0;n < strBookMarkName.Count;n++)
			{
				listBox_Name.Items.Add(strBookMarkName[n]);
			}

			if (listBox_Name.Items.Count > 0)
			{
				listBox_Name.SelectedIndex = 0;
			}
			else
			{
				// With no bookmarks, there is nothing to act on, so editing and both action
				// buttons are disabled.
				textBox_Man.Text = textBox_Name.Text = string.Empty;
				button_Delete.Enabled = button_Rename.Enabled = textBox_Name.Enabled = false;
			}
		}

		private void listBox_Name_SelectedIndexChanged(object sender, EventArgs e)
		{
			int sel = listBox_Name.SelectedIndex;

			// With nothing selected the index is -1, and the text boxes keep their previous
			// contents.
			if (sel > -1)
			{
				textBox_Name.Text = strBookMarkName[sel];
				textBox_Man.Text = strBookMarkMan[sel];
			}
		}

		private void button_Delete_Click(object sender, EventArgs e)
		{
			int sel = listBox_Name.SelectedIndex;

			// The same index is removed from all three collections so they stay aligned.
			if (sel > -1)
			{
				listBox_Name.Items.RemoveAt(sel);
				strBookMarkName.RemoveAt(sel);
				strBookMarkMan.RemoveAt(sel);

				if (listBox_Name.Items.Count > 0)
				{
					// The selection stays at the same position when an entry follows, otherwise it
					// moves back one. With 3 entries, deleting index 2 selects 1, while deleting
					// index 0 selects the new index 0.
					if (listBox_Name.Items.Count > sel)
					{
						listBox_Name.SelectedIndex = sel;
					}
					else
					{
						listBox_Name.SelectedIndex = sel - 1;
					}
				}
				else
				{
					textBox_Man.Text = textBox_Name.Text = string.Empty;
					button_Delete.Enabled = button_Rename.Enabled = textBox_Name.Enabled = false;
				}
			}
		}

		private void button_Rename_Click(object sender, EventArgs e)
		{
			string str = textBox_Name.Text.Trim();

			// A name that is empty or only whitespace is ignored.
			if (str != string.Empty)
			{
				int sel = listBox_Name.SelectedIndex;

				if (sel > -1)
				{
					listBox_Name.Items[sel] = str;
					strBookMarkName[sel] = str;
				}
			}
		}
	}
}
