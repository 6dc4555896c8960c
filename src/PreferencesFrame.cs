/*
 * Shows a modal preferences dialog that edits a caller-supplied Hashtable of designer settings in
 * place. The constructor that takes the table copies its values into the controls. Apply writes
 * the control values back into the same table and closes with OK, while Cancel closes without
 * writing, so the caller sees changes only after Apply. Picking a node in the category tree
 * empties the right-hand panel and puts back just the matching group box. Toggling Show Grid
 * enables or disables the grid size and snap fields.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace StampaDesigner
{
	internal class PreferencesFrame : System.Windows.Forms.Form
	{
		/// <summary>
		/// Caller's table, kept by reference; values must be boxed bools, an int under gridSize and
		/// a string under defaultDocumentRoot, matching the casts below.
		/// </summary>
		private System.Collections.Hashtable settings;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.TreeView categoryView;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.GroupBox showGridGroup;
		private System.Windows.Forms.NumericUpDown gridSizeField;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.GroupBox printPreviewGroup;
		private System.Windows.Forms.CheckBox showParameterFormOnPreviewBox;
		private System.Windows.Forms.CheckBox showGridBox;
		private System.Windows.Forms.GroupBox exportGroup;
		private System.Windows.Forms.CheckBox showParameterFormOnExportBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.GroupBox newReportsGroup;
		private System.Windows.Forms.TextBox defaultDocumentRootField;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.CheckBox snapToGridField;
		private System.Windows.Forms.CheckBox highlightBox;
		private System.Windows.Forms.GroupBox highlightGroup;
		private System.ComponentModel.Container components = null;

		public PreferencesFrame()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Only this constructor assigns settings, which SetDisplayValues and ApplyDisplayValues
		/// both read.
		/// </summary>
		public PreferencesFrame(Hashtable settings) : this()
		{
			this.settings = settings;

			SetDisplayValues();

			// Runs after InitializeComponent, so it replaces the designer's 636x393 client size.
			Size = new Size(550, 400);
		}

		#region Display Values
		private void SetDisplayValues()
		{
			showParameterFormOnPreviewBox.Checked = (bool)settings["showParameterFormOnPrintPreview"];
			showParameterFormOnExportBox.Checked = (bool)settings["showParameterFormOnExport"];
			showGridBox.Checked = (bool)settings["showGrid"];
			// Checked may be unchanged, so the fields are enabled to match here too.
			showGridBox_CheckedChanged(this, EventArgs.Empty);
			// The field only accepts 2 to 32; a stored value such as 40 makes this setter throw
			// ArgumentOutOfRangeException.
			gridSizeField.Value = (int)settings["gridSize"];
			snapToGridField.Checked = (bool)settings["snapToGrid"];
			defaultDocumentRootField.Text = (string)settings["defaultDocumentRoot"];
			highlightBox.Checked = (bool)settings["designHighlight"];
		}

		private void ApplyDisplayValues()
		{
			settings["showParameterFormOnPrintPreview"] = showParameterFormOnPreviewBox.Checked;
			settings["showParameterFormOnExport"] = showParameterFormOnExportBox.Checked;
			settings["showGrid"] = showGridBox.Checked;
			// Stored back as a boxed int so the (int) unboxing in SetDisplayValues succeeds on the
			// next open.
			settings["gridSize"] = (int)gridSizeField.Value;
			settings["snapToGrid"] = snapToGridField.Checked;
			settings["defaultDocumentRoot"] = defaultDocumentRootField.Text;
			settings["designHighlight"] = highlightBox.Checked;
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PreferencesFrame));
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.categoryView = new System.Windows.Forms.TreeView();
			this.mainPanel = new System.Windows.Forms.Panel();
			this.newReportsGroup = new System.Windows.Forms.GroupBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.defaultDocumentRootField = new System.Windows.Forms.TextBox();
			this.printPreviewGroup = new System.Windows.Forms.GroupBox();
			this.showParameterFormOnPreviewBox = new System.Windows.Forms.CheckBox();
			this.showGridGroup = new System.Windows.Forms.GroupBox();
			this.highlightBox = new System.Windows.Forms.CheckBox();
			this.snapToGridField = new System.Windows.Forms.CheckBox();
			this.showGridBox = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.gridSizeField = new System.Windows.Forms.NumericUpDown();
			this.exportGroup = new System.Windows.Forms.GroupBox();
			this.showParameterFormOnExportBox = new System.Windows.Forms.CheckBox();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.highlightGroup = new System.Windows.Forms.GroupBox();
			this.bottomPanel.SuspendLayout();
			this.mainPanel.SuspendLayout();
			this.newReportsGroup.SuspendLayout();
			this.printPreviewGroup.SuspendLayout();
			this.showGridGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridSizeField)).BeginInit();
			this.exportGroup.SuspendLayout();
			this.highlightGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Controls.Add(this.okButton);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(5, 361);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(626, 32);
			this.bottomPanel.TabIndex = 2;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.cancelButton.Location = new System.Drawing.Point(468, 4);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.okButton.Location = new System.Drawing.Point(548, 4);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Apply";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// categoryView
			// 
			this.categoryView.Dock = System.Windows.Forms.DockStyle.Left;
			this.categoryView.ImageIndex = -1;
			this.categoryView.Location = new System.Drawing.Point(5, 5);
			this.categoryView.Name = "categoryView";
			this.categoryView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																					 new System.Windows.Forms.TreeNode("General", new System.Windows.Forms.TreeNode[] {
																																										   new System.Windows.Forms.TreeNode("Print Preview"),
																																										   new System.Windows.Forms.TreeNode("Export")}),
																					 new System.Windows.Forms.TreeNode("Design", new System.Windows.Forms.TreeNode[] {
																																										  new System.Windows.Forms.TreeNode("Grid"),
																																										  new System.Windows.Forms.TreeNode("Highlight")})});
			this.categoryView.SelectedImageIndex = -1;
			this.categoryView.ShowLines = false;
			this.categoryView.Size = new System.Drawing.Size(148, 356);
			this.categoryView.TabIndex = 0;
			this.categoryView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.categoryView_AfterSelect);
			// 
			// mainPanel
			// 
			this.mainPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.mainPanel.Controls.Add(this.newReportsGroup);
			this.mainPanel.Controls.Add(this.printPreviewGroup);
			this.mainPanel.Controls.Add(this.showGridGroup);
			this.mainPanel.Controls.Add(this.exportGroup);
			this.mainPanel.Controls.Add(this.highlightGroup);
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Location = new System.Drawing.Point(158, 5);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Size = new System.Drawing.Size(473, 356);
			this.mainPanel.TabIndex = 1;
			// 
			// newReportsGroup
			// 
			this.newReportsGroup.Controls.Add(this.browseButton);
			this.newReportsGroup.Controls.Add(this.defaultDocumentRootField);
			this.newReportsGroup.Location = new System.Drawing.Point(8, 268);
			this.newReportsGroup.Name = "newReportsGroup";
			this.newReportsGroup.Size = new System.Drawing.Size(332, 60);
			this.newReportsGroup.TabIndex = 3;
			this.newReportsGroup.TabStop = false;
			this.newReportsGroup.Text = " Default Document Root Folder";
			this.newReportsGroup.Visible = false;
			// 
			// browseButton
			// 
			this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.browseButton.Location = new System.Drawing.Point(256, 30);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(68, 23);
			this.browseButton.TabIndex = 1;
			this.browseButton.Text = "Browse ...";
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// defaultDocumentRootField
			// 
			this.defaultDocumentRootField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.defaultDocumentRootField.Location = new System.Drawing.Point(12, 24);
			this.defaultDocumentRootField.Name = "defaultDocumentRootField";
			this.defaultDocumentRootField.Size = new System.Drawing.Size(232, 21);
			this.defaultDocumentRootField.TabIndex = 0;
			this.defaultDocumentRootField.Text = "";
			// 
			// printPreviewGroup
			// 
			this.printPreviewGroup.Controls.Add(this.showParameterFormOnPreviewBox);
			this.printPreviewGroup.Location = new System.Drawing.Point(8, 96);
			this.printPreviewGroup.Name = "printPreviewGroup";
			this.printPreviewGroup.Size = new System.Drawing.Size(288, 80);
			this.printPreviewGroup.TabIndex = 1;
			this.printPreviewGroup.TabStop = false;
			this.printPreviewGroup.Text = " Print Preview";
			this.printPreviewGroup.Visible = false;
			// 
			// showParameterFormOnPreviewBox
			// 
			this.showParameterFormOnPreviewBox.Location = new System.Drawing.Point(20, 24);
			this.showParameterFormOnPreviewBox.Name = "showParameterFormOnPreviewBox";
			this.showParameterFormOnPreviewBox.Size = new System.Drawing.Size(252, 24);
			this.showParameterFormOnPreviewBox.TabIndex = 0;
			this.showParameterFormOnPreviewBox.Text = "Show parameter form before Print Preview";
			// 
			// showGridGroup
			// 
			this.showGridGroup.Controls.Add(this.snapToGridField);
			this.showGridGroup.Controls.Add(this.showGridBox);
			this.showGridGroup.Controls.Add(this.label1);
			this.showGridGroup.Controls.Add(this.gridSizeField);
			this.showGridGroup.Location = new System.Drawing.Point(212, 4);
			this.showGridGroup.Name = "showGridGroup";
			this.showGridGroup.Size = new System.Drawing.Size(256, 108);
			this.showGridGroup.TabIndex = 0;
			this.showGridGroup.TabStop = false;
			this.showGridGroup.Text = " Design grid";
			this.showGridGroup.Visible = false;
			// 
			// highlightBox
			// 
			this.highlightBox.Location = new System.Drawing.Point(20, 28);
			this.highlightBox.Name = "highlightBox";
			this.highlightBox.Size = new System.Drawing.Size(224, 24);
			this.highlightBox.TabIndex = 5;
			this.highlightBox.Text = "Highlight elements when mouse hover"; 
			//
			// snapToGridField
			// 
			this.snapToGridField.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.snapToGridField.Location = new System.Drawing.Point(36, 76);
			this.snapToGridField.Name = "snapToGridField";
			this.snapToGridField.Size = new System.Drawing.Size(108, 24);
			this.snapToGridField.TabIndex = 4;
			this.snapToGridField.Text = "Snap To Grid :";
			// 
			// showGridBox
			// 
			this.showGridBox.Location = new System.Drawing.Point(20, 24);
			this.showGridBox.Name = "showGridBox";
			this.showGridBox.TabIndex = 3;
			this.showGridBox.Text = "Show Grid";
			this.showGridBox.CheckedChanged += new System.EventHandler(this.showGridBox_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(36, 52);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Grid size : ";
			// 
			// gridSizeField
			// 
			this.gridSizeField.Location = new System.Drawing.Point(104, 48);
			this.gridSizeField.Maximum = new System.Decimal(new int[] {
																		  32,
																		  0,
																		  0,
																		  0});
			this.gridSizeField.Minimum = new System.Decimal(new int[] {
																		  2,
																		  0,
																		  0,
																		  0});
			this.gridSizeField.Name = "gridSizeField";
			this.gridSizeField.Size = new System.Drawing.Size(40, 21);
			this.gridSizeField.TabIndex = 1;
			this.gridSizeField.Value = new System.Decimal(new int[] {
																		4,
																		0,
																		0,
																		0});
			// 
			// exportGroup
			// 
			this.exportGroup.Controls.Add(this.showParameterFormOnExportBox);
			this.exportGroup.Location = new System.Drawing.Point(8, 184);
			this.exportGroup.Name = "exportGroup";
			this.exportGroup.Size = new System.Drawing.Size(288, 80);
			this.exportGroup.TabIndex = 2;
			this.exportGroup.TabStop = false;
			this.exportGroup.Text = " Export";
			this.exportGroup.Visible = false;
			// 
			// showParameterFormOnExportBox
			// 
			this.showParameterFormOnExportBox.Location = new System.Drawing.Point(20, 24);
			this.showParameterFormOnExportBox.Name = "showParameterFormOnExportBox";
			this.showParameterFormOnExportBox.Size = new System.Drawing.Size(252, 24);
			this.showParameterFormOnExportBox.TabIndex = 0;
			this.showParameterFormOnExportBox.Text = "Show parameter form before Export";
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(153, 5);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(5, 356);
			this.splitter1.TabIndex = 3;
			this.splitter1.TabStop = false;
			// 
			// highlightGroup
			// 
			this.highlightGroup.Controls.Add(this.highlightBox);
			this.highlightGroup.Location = new System.Drawing.Point(8, 24);
			this.highlightGroup.Name = "highlightGroup";
			this.highlightGroup.Size = new System.Drawing.Size(288, 64);
			this.highlightGroup.TabIndex = 3;
			this.highlightGroup.TabStop = false;
			this.highlightGroup.Text = " Highlight";
			this.highlightGroup.Visible = false;
			// 
			// PreferencesFrame
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(636, 393);
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.categoryView);
			this.Controls.Add(this.bottomPanel);
			this.DockPadding.Left = 5;
			this.DockPadding.Right = 5;
			this.DockPadding.Top = 5;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PreferencesFrame";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Preferences";
			this.Load += new System.EventHandler(this.PreferencesFrame_Load);
			this.bottomPanel.ResumeLayout(false);
			this.mainPanel.ResumeLayout(false);
			this.newReportsGroup.ResumeLayout(false);
			this.printPreviewGroup.ResumeLayout(false);
			this.showGridGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridSizeField)).EndInit();
			this.exportGroup.ResumeLayout(false);
			this.highlightGroup.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Matches on node text, so these strings must stay identical to the labels built in
		/// InitializeComponent.
		/// </summary>
		private void categoryView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (e.Node.Text == "Grid")
			{
				ShowGridProperties();
			}
			else if (e.Node.Text == "Highlight")
			{
				ShowHighlightProperties();
			}
			else if (e.Node.Text == "Print Preview")
			{
				ShowPrintPreviewProperties();
			}
			else if (e.Node.Text == "Export")
			{
				ShowExportProperties();
			}
			else if (e.Node.Text == "General")
			{
				ShowGeneralProperties();
			}
			else
			{
				mainPanel.Controls.Clear();
			}
		}

		#region Show Properties
		/// <summary>
		/// Clear detaches the other groups without disposing them, so they can be re-added later;
		/// the width leaves a 15-pixel margin each side, e.g. a 473-wide panel gives 443.
		/// </summary>
		private void ShowGridProperties()
		{
			mainPanel.Controls.Clear();
			// Every group starts hidden in InitializeComponent, so it must be made visible here.
			showGridGroup.Visible = true;
			showGridGroup.Left = 15;
			showGridGroup.Top = 15;
			showGridGroup.Width = mainPanel.Width - 30;
			mainPanel.Controls.Add(showGridGroup);
		}

		private void ShowHighlightProperties()
		{
			mainPanel.Controls.Clear();
			highlightGroup.Visible = true;
			highlightGroup.Left = 15;
			highlightGroup.Top = 15;
			highlightGroup.Width = mainPanel.Width - 30;
			mainPanel.Controls.Add(highlightGroup);
		}

		private void ShowPrintPreviewProperties()
		{
			mainPanel.Controls.Clear();
			printPreviewGroup.Visible = true;
			printPreviewGroup.Left = 15;
			printPreviewGroup.Top = 15;
			printPreviewGroup.Width = mainPanel.Width - 30;
			mainPanel.Controls.Add(printPreviewGroup);
		}

		private void ShowExportProperties()
		{
			mainPanel.Controls.Clear();
			exportGroup.Visible = true;
			exportGroup.Left = 15;
			exportGroup.Top = 15;
			exportGroup.Width = mainPanel.Width - 30;
			mainPanel.Controls.Add(exportGroup);
		}

		private void ShowGeneralProperties()
		{
			mainPanel.Controls.Clear();
			newReportsGroup.Visible = true;
			newReportsGroup.Left = 15;
			newReportsGroup.Top = 15;
			newReportsGroup.Width = mainPanel.Width - 30;
			mainPanel.Controls.Add(newReportsGroup);
		}
		#endregion

		private void PreferencesFrame_Load(object sender, System.EventArgs e)
		{
			// Expands the tree so every category node can be seen and selected as soon as the
			// dialog opens.
			categoryView.ExpandAll();
		}

		private void showGridBox_CheckedChanged(object sender, System.EventArgs e)
		{
			gridSizeField.Enabled = showGridBox.Checked;
			snapToGridField.Enabled = showGridBox.Checked;
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// Writing happens before Close so the caller reads updated values once the dialog
			// returns OK.
			ApplyDisplayValues();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// Leaves the settings table untouched.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void browseButton_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			// The browser opens on the current path, and the field changes only if the user
			// confirms with OK.
			dialog.SelectedPath = defaultDocumentRootField.Text;

			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				defaultDocumentRootField.Text = dialog.SelectedPath;
			}
			dialog.Dispose();
		}
	}
}
