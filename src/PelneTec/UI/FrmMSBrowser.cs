/*
 * A picker that lists the securities found in a chosen directory and hands back the one the user
 * selects. Before showing the form, the caller sets DialogTitle, PreselectedMetaStockDirectory and
 * a MetaLib in Tag. Each change to the read-only directory text reloads the list, whether the
 * change comes from the load handler or from the Browse dialog. OK stores the selected row's
 * Security and sets DialogResult.OK.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices;

namespace PelneTec.UI
{
	[LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
	public class frmMSBrowser : Form
	{
		IContainer components = null;


		DirectorySearcher directorySearcher;
		
		private FolderBrowserDialog folderBrowserDialog;
		
		private Panel pnlTop;
		private Button btnBrowse;
		private TextBox txtDirectory;
		private Label lblDirectory;
		private Panel pnlBottom;
		private Label lblStatus;
		private ListView lvSecurities;
		private ColumnHeader colName;
		private ColumnHeader colSymbol;
		private ColumnHeader colPeriodicity;
		private ColumnHeader colFirstDate;
		private ColumnHeader colLastDate;
		private Button btnCancel;
		private Button btnOk;

		public string DialogTitle;

		public string PreselectedMetaStockDirectory;

		public Security Security;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.pnlTop = new Panel();
			this.folderBrowserDialog = new FolderBrowserDialog();
			this.btnBrowse = new Button();
			this.txtDirectory = new TextBox();
			this.lblDirectory = new Label();
			this.pnlBottom = new Panel();
			this.lblStatus = new Label();
			this.lvSecurities = new ListView();
			this.colName = new ColumnHeader();
			this.colSymbol = new ColumnHeader();
			this.colPeriodicity = new ColumnHeader();
			this.colFirstDate = new ColumnHeader();
			this.colLastDate = new ColumnHeader();
			this.btnCancel = new Button();
			this.btnOk = new Button();
			this.directorySearcher = new DirectorySearcher();
			this.pnlTop.SuspendLayout();
			this.pnlBottom.SuspendLayout();
			this.SuspendLayout();
			//
			//pnlTop
			//
			this.pnlTop.Controls.Add(this.btnCancel);
			this.pnlTop.Controls.Add(this.btnOk);
			this.pnlTop.Controls.Add(this.btnBrowse);
			this.pnlTop.Controls.Add(this.txtDirectory);
			this.pnlTop.Controls.Add(this.lblDirectory);
			this.pnlTop.Dock = DockStyle.Top;
			this.pnlTop.Location = new Point(0, 0);
			this.pnlTop.Name = StringResources.Lookup.GetString(274);
			this.pnlTop.Size = new Size(732, 40);
			this.pnlTop.TabIndex = 0;
			//
			//btnBrowse
			//
			this.btnBrowse.Location = new Point(469, 9);
			this.btnBrowse.Name = StringResources.Lookup.GetString(290);
			this.btnBrowse.Size = new Size(75, 23);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = StringResources.Lookup.GetString(312);
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new EventHandler(btnBrowse_Click);
			//
			//txtDirectory
			//
			this.txtDirectory.Location = new Point(118, 11);
			this.txtDirectory.Name = StringResources.Lookup.GetString(328);
			this.txtDirectory.ReadOnly = true;
			this.txtDirectory.Size = new Size(345, 20);
			this.txtDirectory.TabIndex = 1;
			this.txtDirectory.TextChanged += new EventHandler(txtDirectory_TextChanged);
			//
			//lblDirectory
			//
			this.lblDirectory.AutoSize = true;
			this.lblDirectory.Font = new Font(StringResources.Lookup.GetString(368), 8.25f, FontStyle.Bold, GraphicsUnit.Point, Convert.ToByte(0));
			this.lblDirectory.Location = new Point(12, 14);
			this.lblDirectory.Name = StringResources.Lookup.GetString(412);
			this.lblDirectory.Size = new Size(104, 13);
			this.lblDirectory.TabIndex = 0;
			this.lblDirectory.Text = StringResources.Lookup.GetString(428);
			//
			//pnlBottom
			//
			this.pnlBottom.Controls.Add(this.lblStatus);
			this.pnlBottom.Dock = DockStyle.Bottom;
			this.pnlBottom.Location = new Point(0, 387);
			this.pnlBottom.Name = StringResources.Lookup.GetString(464);
			this.pnlBottom.Size = new Size(732, 27);
			this.pnlBottom.TabIndex = 1;
			//
			//lblStatus
			//
			this.lblStatus.AutoSize = true;
			this.lblStatus.Location = new Point(6, 7);
			this.lblStatus.Name = StringResources.Lookup.GetString(480);
			this.lblStatus.Size = new Size(0, 13);
			this.lblStatus.TabIndex = 0;
			//
			//lvSecurities
			//
			this.lvSecurities.Columns.AddRange(new ColumnHeader[] {
				this.colName,
				this.colSymbol,
				this.colPeriodicity,
				this.colFirstDate,
				this.colLastDate
			});
			this.lvSecurities.Dock = DockStyle.Fill;
			this.lvSecurities.FullRowSelect = true;
			this.lvSecurities.Location = new Point(0, 40);
			this.lvSecurities.Name = StringResources.Lookup.GetString(498);
			this.lvSecurities.Size = new Size(732, 347);
			this.lvSecurities.TabIndex = 2;
			this.lvSecurities.UseCompatibleStateImageBehavior = false;
			this.lvSecurities.View = View.Details;
			this.lvSecurities.SelectedIndexChanged += new EventHandler(lvSecurities_SelectedIndexChanged);
			//
			//colName
			//
			this.colName.Text = StringResources.Lookup.GetString(528);
			this.colName.Width = 294;
			//
			//colSymbol
			//
			this.colSymbol.Text = StringResources.Lookup.GetString(540);
			this.colSymbol.Width = 161;
			//
			//colPeriodicity
			//
			this.colPeriodicity.Text = StringResources.Lookup.GetString(556);
			//
			//colFirstDate
			//
			this.colFirstDate.Text = StringResources.Lookup.GetString(582);
			this.colFirstDate.Width = 95;
			//
			//colLastDate
			//
			this.colLastDate.Text = StringResources.Lookup.GetString(606);
			this.colLastDate.Width = 95;
			//
			//btnCancel
			//
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(654, 9);
			this.btnCancel.Name = StringResources.Lookup.GetString(658);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = StringResources.Lookup.GetString(680);
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			//btnOk
			//
			this.btnOk.Location = new Point(573, 9);
			this.btnOk.Name = StringResources.Lookup.GetString(628);
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = StringResources.Lookup.GetString(646);
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new EventHandler(btnOk_Click);
			//
			//directorySearcher
			//
			this.directorySearcher.ClientTimeout = TimeSpan.Parse(StringResources.Lookup.GetString(208));
			this.directorySearcher.ServerPageTimeLimit = TimeSpan.Parse(StringResources.Lookup.GetString(230));
			this.directorySearcher.ServerTimeLimit = TimeSpan.Parse(StringResources.Lookup.GetString(252));
			//
			//frmMSBrowser
			//
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(732, 414);
			this.Controls.Add(this.lvSecurities);
			this.Controls.Add(this.pnlBottom);
			this.Controls.Add(this.pnlTop);
			this.Name = StringResources.Lookup.GetString(696);
			this.ShowInTaskbar = false;
			this.Text = StringResources.Lookup.GetString(724);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Load += new EventHandler(frmMSBrowser_Load);
			this.pnlTop.ResumeLayout(false);
			this.pnlTop.PerformLayout();
			this.pnlBottom.ResumeLayout(false);
			this.pnlBottom.PerformLayout();
			this.ResumeLayout(false);
		}

		[DebuggerNonUserCode()]
		public frmMSBrowser()
		{
			// Validation runs before any control is built, so a failed license check throws before
			// the form has any state.
			LicenseManager.Validate(typeof(frmMSBrowser));
			this.InitializeComponent();
		}

		private void frmMSBrowser_Load(System.Object sender, System.EventArgs e)
		{
			this.Text = DialogTitle;
			// Assigning the text raises TextChanged, which fills the list here, so Tag must
			// already hold a MetaLib.
			txtDirectory.Text = PreselectedMetaStockDirectory;
		}

		private void btnBrowse_Click(System.Object sender, System.EventArgs e)
		{
			// The folder dialog starts at the current directory, and cancelling it leaves the text
			// and the list unchanged.
			folderBrowserDialog.SelectedPath = txtDirectory.Text;
			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
			{
				txtDirectory.Text = folderBrowserDialog.SelectedPath;
			}
		}

		private void txtDirectory_TextChanged(System.Object sender, System.EventArgs e)
		{
			LoadSecurities();
		}

		private void LoadSecurities()
		{
			MetaLib metaLib = new MetaLib();
			// Clearing before the open means a failed open leaves an empty list rather than the
			// previous directory's rows.
			lvSecurities.Items.Clear();
			// A null or non-MetaLib Tag throws at this cast.
			metaLib.SetRegistrationInfo(((MetaLib)this.Tag).User, ((MetaLib)this.Tag).Key);
			if (!metaLib.OpenDirectory(txtDirectory.Text, FileAccess.Read))
			{
				MessageBox.Show(metaLib.LastError.Message);
				return;
			}
			lvSecurities.BeginUpdate();
			foreach (Security security in metaLib.Securities)
			{
				ListViewItem item = lvSecurities.Items.Add(security.Name);
				// The Security is kept on the row so that the selection handlers can read it back.
				item.Tag = security;
				item.SubItems.Add(security.Symbol);
				item.SubItems.Add(security.Periodicity.ToString());
				item.SubItems.Add(security.StartDate.Date.ToShortDateString());
				item.SubItems.Add(security.LastDate.Date.ToShortDateString());
			}
			lvSecurities.EndUpdate();
		}

		private void lvSecurities_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			ShowSelectedFile();
		}

		private void ShowSelectedFile()
		{
			Security selected;
			// Only the first selected row is used, and the status line is cleared when nothing is
			// selected.
			if (lvSecurities.SelectedItems.Count > 0)
			{
				selected = (Security)lvSecurities.SelectedItems[0].Tag;
			}
			else
			{
				lblStatus.Text = "";
				return;
			}
			lblStatus.Text = StringResources.Lookup.GetString(730)+selected.FileName;
		}

		private void btnOk_Click(System.Object sender, System.EventArgs e)
		{
			AcceptSelection();
		}

		private void AcceptSelection()
		{
			// With no selection the dialog stays open after the message.
			if (lvSecurities.SelectedItems.Count == 0)
			{
				MessageBox.Show(StringResources.Lookup.GetString(754), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
 			}
			this.Security = (Security)lvSecurities.SelectedItems[0].Tag;
			
			this.DialogResult = DialogResult.OK;
		}
	}
}
