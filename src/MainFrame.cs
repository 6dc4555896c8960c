/*
 * The main editor window: it registers the shared services, holds the preferences and one
 * DesignContainer at a time, and routes selection among the pane, the object browser, the property
 * grid and the status bar. A report enters through SetDocument, which replaces the container,
 * reapplies the preferences and refills the browser. Every selection change passes through the
 * selection service, whose SelectionChanged handler pushes it to all views. Edits made through the
 * section menu or the property grid set the container's Modified flag, which ConfirmDiscard checks
 * before New, Open or closing drop the report.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Stampa;
using StampaDesigner.Serialization;

namespace StampaDesigner
{
	/// <summary>
	/// The main window: object browser, design container and property grid, joined through the
	/// services, with the menus that open, save, export and preview the report.
	/// </summary>
	internal class MainFrame : System.Windows.Forms.Form
	{
		/// <summary>
		/// The plain settings file, a line "key=value" for each preference.
		/// </summary>
		internal static string SettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "StampaDesigner", "settings.txt");

		/// <summary>
		/// Handed to each DesignContainer and to RegisterFrame, so the pane and dialogs reach the
		/// same four service instances this form uses.
		/// </summary>
		private ServiceContainer services = new ServiceContainer();
		private SelectionService selectionService = new SelectionService();
		private KeyboardService keyboardService = new KeyboardService();
		private LicenseService licenseService = new LicenseService();
		private PrintService printService = new PrintService();
		/// <summary>
		/// Preference name to typed value; PreferencesFrame edits this same table in place.
		/// </summary>
		private Hashtable settings;
		/// <summary>
		/// Replaced by each SetDocument; null only until the constructor's NewReport runs.
		/// </summary>
		private DesignContainer designContainer;

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem fileMenu;
		private System.Windows.Forms.MenuItem printPreviewItem;
		private System.Windows.Forms.MenuItem sectionMenu;
		private System.Windows.Forms.MenuItem deleteSectionItem;
		private System.Windows.Forms.MenuItem toolsMenu;
		private System.Windows.Forms.MenuItem helpMenu;
		private ObjectBrowser objectBrowser;
		private System.Windows.Forms.Splitter leftSplitter;
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.Windows.Forms.Splitter rightSplitter;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel selectionPanel;
		private System.ComponentModel.Container components = null;

		public MainFrame(string filename)
		{
			InitializeComponent();

			// Services go in before NewReport, because the DesignContainer built there receives
			// this container.
			this.services.AddService(typeof(SelectionService), this.selectionService);
			this.services.AddService(typeof(KeyboardService), this.keyboardService);
			this.services.AddService(typeof(LicenseService), this.licenseService);
			this.services.AddService(typeof(PrintService), this.printService);
			this.selectionService.SelectionChanged += new EventHandler(this.selectionService_SelectionChanged);
			// The status panel shows the count passed to Display under the "selection" key,
			// formatted by this pattern.
			DisplayService.Instance.Register("selection", this.selectionPanel, "{0} object(s) selected");
			// Print preview stays disabled when the print service reports no printer installed.
			this.printPreviewItem.Enabled = this.printService.PrinterInstalled;

			// Settings load before NewReport, because NewReport reads the default document root
			// and SetDocument applies the grid preferences.
			this.settings = LoadSettings();
			// A new report is set first, so a file that fails to open still leaves a usable
			// report.
			this.NewReport();
			if(filename != null)
				this.OpenFile(filename);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.fileMenu = new System.Windows.Forms.MenuItem();
			this.printPreviewItem = new System.Windows.Forms.MenuItem();
			this.sectionMenu = new System.Windows.Forms.MenuItem();
			this.deleteSectionItem = new System.Windows.Forms.MenuItem();
			this.toolsMenu = new System.Windows.Forms.MenuItem();
			this.helpMenu = new System.Windows.Forms.MenuItem();
			this.objectBrowser = new StampaDesigner.ObjectBrowser();
			this.leftSplitter = new System.Windows.Forms.Splitter();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.rightSplitter = new System.Windows.Forms.Splitter();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.selectionPanel = new System.Windows.Forms.StatusBarPanel();
			((System.ComponentModel.ISupportInitialize)(this.selectionPanel)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.fileMenu,
																					 this.sectionMenu,
																					 this.toolsMenu,
																					 this.helpMenu});
			// 
			// fileMenu
			// 
			this.fileMenu.Index = 0;
			this.fileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 new System.Windows.Forms.MenuItem("&New", new System.EventHandler(this.newItem_Click), System.Windows.Forms.Shortcut.CtrlN),
																					 new System.Windows.Forms.MenuItem("&Open ...", new System.EventHandler(this.openItem_Click), System.Windows.Forms.Shortcut.CtrlO),
																					 new System.Windows.Forms.MenuItem("&Save", new System.EventHandler(this.saveItem_Click), System.Windows.Forms.Shortcut.CtrlS),
																					 new System.Windows.Forms.MenuItem("Save &As ...", new System.EventHandler(this.saveAsItem_Click)),
																					 new System.Windows.Forms.MenuItem("-"),
																					 new System.Windows.Forms.MenuItem("&Export XSL-FO ...", new System.EventHandler(this.exportItem_Click)),
																					 this.printPreviewItem,
																					 new System.Windows.Forms.MenuItem("-"),
																					 new System.Windows.Forms.MenuItem("E&xit", new System.EventHandler(this.exitItem_Click))});
			this.fileMenu.Text = "&File";
			// 
			// printPreviewItem
			// 
			this.printPreviewItem.Index = 6;
			this.printPreviewItem.Text = "Print Pre&view ...";
			this.printPreviewItem.Click += new System.EventHandler(this.printPreviewItem_Click);
			// 
			// sectionMenu
			// 
			this.sectionMenu.Index = 1;
			this.sectionMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						new System.Windows.Forms.MenuItem("&Add Section", new System.EventHandler(this.addSectionItem_Click)),
																						new System.Windows.Forms.MenuItem("Insert &First", new System.EventHandler(this.insertFirstItem_Click)),
																						new System.Windows.Forms.MenuItem("Insert &Before", new System.EventHandler(this.insertBeforeItem_Click)),
																						new System.Windows.Forms.MenuItem("Insert A&fter", new System.EventHandler(this.insertAfterItem_Click)),
																						this.deleteSectionItem,
																						new System.Windows.Forms.MenuItem("-"),
																						new System.Windows.Forms.MenuItem("Move Forwa&rd", new System.EventHandler(this.moveForwardItem_Click)),
																						new System.Windows.Forms.MenuItem("Move Bac&kward", new System.EventHandler(this.moveBackwardItem_Click))});
			this.sectionMenu.Text = "&Section";
			this.sectionMenu.Popup += new System.EventHandler(this.sectionMenu_Popup);
			// 
			// deleteSectionItem
			// 
			this.deleteSectionItem.Index = 4;
			this.deleteSectionItem.Text = "&Delete";
			this.deleteSectionItem.Click += new System.EventHandler(this.deleteSectionItem_Click);
			// 
			// toolsMenu
			// 
			this.toolsMenu.Index = 2;
			this.toolsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  new System.Windows.Forms.MenuItem("&Code Wizard ...", new System.EventHandler(this.codeWizardItem_Click)),
																					  new System.Windows.Forms.MenuItem("&Preferences ...", new System.EventHandler(this.preferencesItem_Click))});
			this.toolsMenu.Text = "&Tools";
			// 
			// helpMenu
			// 
			this.helpMenu.Index = 3;
			this.helpMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 new System.Windows.Forms.MenuItem("&Register ...", new System.EventHandler(this.registerItem_Click)),
																					 new System.Windows.Forms.MenuItem("&About ...", new System.EventHandler(this.aboutItem_Click))});
			this.helpMenu.Text = "&Help";
			// 
			// objectBrowser
			// 
			this.objectBrowser.Dock = System.Windows.Forms.DockStyle.Left;
			this.objectBrowser.Location = new System.Drawing.Point(0, 0);
			this.objectBrowser.Name = "objectBrowser";
			this.objectBrowser.Size = new System.Drawing.Size(220, 578);
			this.objectBrowser.TabIndex = 0;
			this.objectBrowser.AfterCustomSelect += new StampaDesigner.AfterCustomSelectHandler(this.objectBrowser_AfterCustomSelect);
			// 
			// leftSplitter
			// 
			this.leftSplitter.Location = new System.Drawing.Point(220, 0);
			this.leftSplitter.Name = "leftSplitter";
			this.leftSplitter.Size = new System.Drawing.Size(4, 578);
			this.leftSplitter.TabIndex = 1;
			this.leftSplitter.TabStop = false;
			// 
			// propertyGrid
			// 
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Right;
			this.propertyGrid.Location = new System.Drawing.Point(744, 0);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.Size = new System.Drawing.Size(280, 578);
			this.propertyGrid.TabIndex = 3;
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// rightSplitter
			// 
			this.rightSplitter.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightSplitter.Location = new System.Drawing.Point(740, 0);
			this.rightSplitter.Name = "rightSplitter";
			this.rightSplitter.Size = new System.Drawing.Size(4, 578);
			this.rightSplitter.TabIndex = 2;
			this.rightSplitter.TabStop = false;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 578);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.selectionPanel});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(1024, 22);
			this.statusBar.TabIndex = 4;
			// 
			// selectionPanel
			// 
			this.selectionPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			// 
			// MainFrame
			// 
			this.ClientSize = new System.Drawing.Size(1024, 600);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.rightSplitter,
																		  this.propertyGrid,
																		  this.leftSplitter,
																		  this.objectBrowser,
																		  this.statusBar});
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.Name = "MainFrame";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Stampa Designer";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainFrame_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainFrame_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainFrame_KeyUp);
			this.Shown += new System.EventHandler(this.MainFrame_Shown);
			((System.ComponentModel.ISupportInitialize)(this.selectionPanel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Settings
		/// <summary>
		/// The seven preferences that PreferencesFrame edits, read from the settings file where it
		/// holds them.
		/// </summary>
		internal static Hashtable LoadSettings()
		{
			// Each key is seeded with a default whose type decides how its text in the file
			// converts; gridSize stays an int, the flags stay bools.
			Hashtable settings = new Hashtable();
			settings["showParameterFormOnPrintPreview"] = false;
			settings["showParameterFormOnExport"] = false;
			settings["showGrid"] = false;
			settings["gridSize"] = 8;
			settings["snapToGrid"] = false;
			settings["defaultDocumentRoot"] = String.Empty;
			settings["designHighlight"] = false;
			// A missing file leaves all defaults.
			if(File.Exists(SettingsPath))
				foreach(string line in File.ReadAllLines(SettingsPath))
				{
					// For "gridSize=16", i is 8, the key is "gridSize" and "16" converts to the
					// int 16. A line without '=' or starting with it yields no key and is skipped,
					// as are unknown keys; a repeated key keeps its last value. Text that doesn't
					// convert, such as "gridSize=x", throws from Convert.ChangeType.
					int i = line.IndexOf('=');
					string key = i > 0 ? line.Substring(0, i) : null;
					if(key != null && settings.Contains(key))
						settings[key] = Convert.ChangeType(line.Substring(i + 1), settings[key].GetType(), CultureInfo.InvariantCulture);
				}
			return settings;
		}

		private void SaveSettings()
		{
			// Creates the settings folder on first save; an existing folder is left as it is.
			Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
			// Writes with the invariant culture, so LoadSettings can convert each value back to
			// its type; the line order follows the Hashtable's enumeration.
			using(StreamWriter writer = new StreamWriter(SettingsPath))
				foreach(DictionaryEntry entry in this.settings)
					writer.WriteLine(entry.Key + "=" + Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
		}

		private void ApplySettings()
		{
			// The casts require the value types set by LoadSettings.
			DesignPane pane = this.designContainer.DesignPane;
			pane.ShowGrid = (bool)this.settings["showGrid"];
			pane.GridSize = (int)this.settings["gridSize"];
			pane.SnapToGrid = (bool)this.settings["snapToGrid"];
			pane.Highlight = (bool)this.settings["designHighlight"];
		}
		#endregion

		#region Document
		/// <summary>
		/// Puts a report on a new design container, in place of the one before.
		/// </summary>
		private void SetDocument(ReportDocument document, string filename)
		{
			// The new container is built and wired before the old one is removed, and the
			// parameters are copied into a new ArrayList.
			DesignContainer container = new DesignContainer(this.services, document, new ArrayList(document.Parameters));
			container.Dock = DockStyle.Fill;
			container.Filename = filename;
			container.OnSectionChanged += new EventHandler(this.designContainer_OnSectionChanged);
			if(this.designContainer != null)
			{
				this.Controls.Remove(this.designContainer);
				this.designContainer.Dispose();
			}
			// The field must point at the new container before ApplySettings and the section
			// refresh, which both read it.
			this.designContainer = container;
			this.Controls.Add(container);
			// Brought to the front so it docks last and fills the space left by the docked
			// browser, splitters, grid and status bar.
			container.BringToFront();
			this.ApplySettings();
			this.designContainer_OnSectionChanged(container, EventArgs.Empty);
			// A null selection leaves the property grid on the report itself.
			this.selectionService.SetSelectedObjects(this, null);
			this.UpdateTitle();
		}

		private void UpdateTitle()
		{
			this.Text = "Stampa Designer - " + (this.designContainer.Filename == null ? "New report" : this.designContainer.Filename);
		}

		/// <summary>
		/// True when the report is unmodified or the user lets its changes go.
		/// </summary>
		private bool ConfirmDiscard()
		{
			// Short-circuits, so the question appears only for a modified report.
			return !this.designContainer.Modified
				|| MessageBox.Show(this, "The report has changed. Discard the changes?", "Stampa Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		private void NewReport()
		{
			ReportDocument document = new ReportDocument();
			document.DocRoot = (string)this.settings["defaultDocumentRoot"];
			this.SetDocument(document, null);
		}

		/// <summary>
		/// Opens a template; one that can't be read gives a message and leaves the open report.
		/// </summary>
		internal void OpenFile(string filename)
		{
			// Reading into a fresh document keeps the current report untouched if setXML throws.
			ReportDocument document = new ReportDocument();
			try
			{
				document.setXML(filename);
			}
			catch(Exception error)
			{
				MessageBox.Show(this, "The file " + filename + " can't be opened: " + error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			this.SetDocument(document, filename);
		}

		internal void SaveFile(string filename)
		{
			Serializer serializer = new TemplateSerializer();
			// If writing throws, the filename and Modified flag stay as they were.
			File.WriteAllText(filename, (string)serializer.Serialize(this.designContainer.Document));
			this.designContainer.Filename = filename;
			this.designContainer.Modified = false;
			this.UpdateTitle();
		}
		#endregion

		#region File menu
		private void newItem_Click(object sender, System.EventArgs e)
		{
			if(this.ConfirmDiscard())
				this.NewReport();
		}

		private void openItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Report templates (*.xml)|*.xml|All files (*.*)|*.*";
			// Declining to discard ends here without showing the file dialog.
			if(this.ConfirmDiscard() && dialog.ShowDialog(this) == DialogResult.OK)
				this.OpenFile(dialog.FileName);
		}

		private void saveItem_Click(object sender, System.EventArgs e)
		{
			// A report never saved has no filename, so Save behaves as Save As.
			if(this.designContainer.Filename == null)
				this.saveAsItem_Click(sender, e);
			else
				this.SaveFile(this.designContainer.Filename);
		}

		private void saveAsItem_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "Report templates (*.xml)|*.xml";
			if(dialog.ShowDialog(this) == DialogResult.OK)
				this.SaveFile(dialog.FileName);
		}

		private void exportItem_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "XSL-FO files (*.fo)|*.fo";
			if(dialog.ShowDialog(this) == DialogResult.OK)
				File.WriteAllText(dialog.FileName, (string)new XSLFOSerializer().Serialize(this.designContainer.Document));
			// Runs even when the dialog is cancelled.
			this.RewindTables();
		}

		/// <summary>
		/// Export and printing leave each table at its last page of rows; the pane shows the first.
		/// </summary>
		private void RewindTables()
		{
			// StartPrinting is what brings the tables back to their first rows; the invalidate
			// redraws the pane with them.
			this.designContainer.Document.StartPrinting();
			this.designContainer.DesignPane.Invalidate();
		}

		private void printPreviewItem_Click(object sender, System.EventArgs e)
		{
			PrintPreviewDialog dialog = new PrintPreviewDialog();
			// The report document itself is what the preview prints.
			dialog.Document = this.designContainer.Document;
			dialog.ShowDialog(this);
			this.RewindTables();
		}

		private void exitItem_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void MainFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Choosing No keeps the window open.
			e.Cancel = !this.ConfirmDiscard();
		}
		#endregion

		#region Section menu
		private void sectionMenu_Popup(object sender, System.EventArgs e)
		{
			// Delete is offered only while more than one section remains.
			this.deleteSectionItem.Enabled = this.designContainer.Sections.Length > 1;
		}

		private void addSectionItem_Click(object sender, System.EventArgs e)
		{
			this.designContainer.AddSection();
			this.designContainer.Modified = true;
		}

		private void insertFirstItem_Click(object sender, System.EventArgs e)
		{
			this.designContainer.InsertSectionFirst();
			this.designContainer.Modified = true;
		}

		private void insertBeforeItem_Click(object sender, System.EventArgs e)
		{
			this.designContainer.InsertSectionBefore();
			this.designContainer.Modified = true;
		}

		private void insertAfterItem_Click(object sender, System.EventArgs e)
		{
			this.designContainer.InsertSectionAfter();
			this.designContainer.Modified = true;
		}

		private void deleteSectionItem_Click(object sender, System.EventArgs e)
		{
			this.designContainer.DeleteSection();
			this.designContainer.Modified = true;
		}

		private void moveForwardItem_Click(object sender, System.EventArgs e)
		{
			this.designContainer.MoveSectionForward();
			this.designContainer.Modified = true;
		}

		private void moveBackwardItem_Click(object sender, System.EventArgs e)
		{
			this.designContainer.MoveSectionBackward();
			this.designContainer.Modified = true;
		}

		/// <summary>
		/// Lists the sections as they now are. The update brackets keep Mono's TreeView from
		/// scrolling its window for each node it expands.
		/// </summary>
		private void designContainer_OnSectionChanged(object sender, System.EventArgs e)
		{
			// SetData and MultipleSelect run inside the update bracket, so the tree redraws once
			// at EndUpdate.
			this.objectBrowser.BeginUpdate();
			this.objectBrowser.SetData(this.designContainer.Parameters, this.designContainer.Sections);
			// Reapplies the current selection to the rebuilt tree.
			this.objectBrowser.MultipleSelect(this.selectionService.GetSelectedObjects());
			this.objectBrowser.EndUpdate();
		}
		#endregion

		#region Tools and Help menus
		private void codeWizardItem_Click(object sender, System.EventArgs e)
		{
			new CodeGeneratorFrame(this.designContainer.Document, this.designContainer.Filename).ShowDialog(this);
		}

		private void preferencesItem_Click(object sender, System.EventArgs e)
		{
			// PreferencesFrame writes into this.settings; only OK applies the values to the pane
			// and saves them.
			if(new PreferencesFrame(this.settings).ShowDialog(this) == DialogResult.OK)
			{
				this.ApplySettings();
				this.SaveSettings();
			}
		}

		private void registerItem_Click(object sender, System.EventArgs e)
		{
			new RegisterFrame(this.services).ShowDialog(this);
		}

		private void aboutItem_Click(object sender, System.EventArgs e)
		{
			new AboutFrame().ShowDialog(this);
		}

		/// <summary>
		/// Unlicensed, the register dialog comes up once at start.
		/// </summary>
		private void MainFrame_Shown(object sender, System.EventArgs e)
		{
			// The check runs in Shown, so the dialog appears over the visible main window.
			if(!this.licenseService.Licensed)
				this.registerItem_Click(sender, e);
		}
		#endregion

		#region Selection and editing
		/// <summary>
		/// Puts the selection on the pane, in the browser, in the property grid (the report when
		/// nothing is selected) and its count in the status bar.
		/// </summary>
		private void selectionService_SelectionChanged(object sender, System.EventArgs e)
		{
			ICustomPaint[] selection = this.selectionService.GetSelectedObjects();
			DesignPane pane = this.designContainer.DesignPane;
			// The pane draws the selection from this array, and the grid edits the same objects.
			pane.Selection = selection;
			this.objectBrowser.MultipleSelect(selection);
			if(selection.Length > 0)
				this.propertyGrid.SelectedObjects = selection;
			else
				this.propertyGrid.SelectedObject = this.designContainer.Document;
			DisplayService.Instance.Display("selection", selection.Length);

			// The primary object's bounds are offset by the pane's position inside the container,
			// as DesignPane does for dragging, before the container scrolls to them.
			ICustomPaint primary = this.selectionService.PrimarySelection;
			if(primary != null)
				this.designContainer.ScrollToArea(new Rectangle(primary.X + pane.Left, primary.Y + pane.Top, primary.Width, primary.Height));
		}

		/// <summary>
		/// The root node shows the report, a section node switches to that section, an object's
		/// node selects that object in its section.
		/// </summary>
		private void objectBrowser_AfterCustomSelect(TreeNode node, int flags)
		{
			// Passing null clears the selection, which puts the report in the property grid.
			if(this.objectBrowser.IsRootNode(node))
				this.selectionService.SetSelectedObjects(this.objectBrowser, null);
			else if(node.Tag is Section)
				this.designContainer.SelectSection((Section)node.Tag);
			else if(node.Tag is ICustomPaint)
			{
				ICustomPaint paint = (ICustomPaint)node.Tag;
				// The object's section is shown first, so the selected object is on the visible
				// pane.
				if(paint.Section != this.designContainer.CurrentSection)
					this.designContainer.SelectSection(paint.Section);
				this.selectionService.SetSelectedObjects(this.objectBrowser, new ICustomPaint[] { paint });
			}
		}

		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// Any grid edit counts as a change, whether made to an object or to the report.
			this.designContainer.Modified = true;
			foreach(object selected in this.propertyGrid.SelectedObjects)
			{
				// Browser labels may show property values, so each selected object's node text is
				// renewed.
				TreeNode node = this.objectBrowser.FindNode(selected as ICustomPaint);
				if(node != null)
					this.objectBrowser.SetNodeText(node);
			}
			// Repaints the pane so position and size edits show at once.
			this.designContainer.DesignPane.Invalidate();
		}

		private void MainFrame_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so the form gets keys before its child controls; DesignPane reads
			// the key state kept here to add to the selection with Ctrl or Shift.
			this.keyboardService.HandleKeyDown(e);
		}

		private void MainFrame_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			this.keyboardService.HandleKeyUp();
		}
		#endregion
	}
}
