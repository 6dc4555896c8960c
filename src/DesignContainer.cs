/*
 * Hosts a DesignPane inside a scrolling panel and lets the user edit one section of a Stampa
 * ReportDocument at a time. The user picks a section with a one-based numeric counter or with a
 * pop-up owner-drawn list that shows thumbnails. These switching paths end in the SectionIndex
 * setter, which saves the outgoing section's selection, loads the new section's objects into the
 * pane, restores its remembered selection through the SelectionService and raises
 * OnSectionChanged. Section edits change the document's Sections list first and then call
 * SelectSection, which also syncs the counter. Margin, page size and layout events from the
 * document resize the pane and re-apply alignments, and service requests go to the provider given
 * at construction.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Stampa;



namespace StampaDesigner
{
	/// <summary>
	/// The control, where the design takes place.
	/// </summary>
	internal class DesignContainer : System.Windows.Forms.UserControl, IServiceProvider
	{
		/// <summary>
		/// Zero-based index into the document's Sections, while the counter shows it one-based.
		/// </summary>
		private int sectionIndex = 0;
		private ListBox sectionListBox;
		private ToolTip sectionSelectTooltip;
		private string filename;
		private Stampa.ReportDocument theDocument;
		private Stampa.ICustomPaint[] objects;
		/// <summary>
		/// The section whose objects the pane currently shows, kept apart from sectionIndex because
		/// section edits shift indices before the switch happens.
		/// </summary>
		private Stampa.Section shownSection;
		/// <summary>
		/// Maps each Section to the ICustomPaint[] selection it had when the user last left it, so
		/// returning to a section restores that selection.
		/// </summary>
		private Hashtable sectionSelections = new Hashtable();
		private IServiceProvider mainServiceProvider;
		private System.Collections.ArrayList parameters;
		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.NumericUpDown sectionCounter;
		private ScrollPanel scrollPanel;
		private System.Windows.Forms.Panel designPanel;
		private DesignPane designPane;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button switchSectionButton;
		private System.ComponentModel.Container components = null;

		public DesignContainer()
		{
			InitializeComponent();

			this.sectionListBox = new ListBox();
			this.sectionListBox.Size = new Size(232,200);
			this.sectionListBox.DrawMode = DrawMode.OwnerDrawVariable;
			this.sectionListBox.MeasureItem += new MeasureItemEventHandler(sectionListBox_MeasureItem);
			this.sectionListBox.DrawItem += new DrawItemEventHandler(sectionListBox_DrawItem);
			this.sectionListBox.Parent = this;
			this.sectionListBox.Visible = false;
			this.sectionListBox.BorderStyle = BorderStyle.FixedSingle;
			this.sectionListBox.ScrollAlwaysVisible = true;
			this.sectionListBox.KeyDown += new KeyEventHandler(sectionListBox_KeyDown);
			this.sectionListBox.LostFocus += new EventHandler(sectionListBox_LostFocus);
			this.sectionListBox.DoubleClick += new EventHandler(sectionListBox_DoubleClick);
			this.sectionSelectTooltip = new ToolTip();
			this.sectionSelectTooltip.SetToolTip(this.sectionListBox, "Double click or hit ENTER to select; ESC for exit.");

		}

		/// <summary>
		/// The Document setter subscribes to document events and sizes the pane before the first
		/// section (index 0) is loaded, so the document needs at least one section here.
		/// </summary>
		public DesignContainer(System.IServiceProvider provider, Stampa.ReportDocument document,System.Collections.ArrayList parameters):this()
		{
			this.designPane.designContainer = this;

			this.mainServiceProvider = provider;
			this.parameters = parameters;

			this.Document = document;

			this.designPane.SetObjects( this.Sections[this.sectionIndex].Objects, this.theDocument.DefaultPageSettings);
			this.shownSection = this.CurrentSection;

			// With the designer's Minimum of 1, a three-section document gives the counter a range
			// of 1 to 3.
			this.sectionCounter.Maximum = this.Sections.Length;

		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}





		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.topPanel = new System.Windows.Forms.Panel();
			this.switchSectionButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.sectionCounter = new System.Windows.Forms.NumericUpDown();
			this.scrollPanel = new StampaDesigner.ScrollPanel();
			this.designPanel = new System.Windows.Forms.Panel();
			this.designPane = new StampaDesigner.DesignPane();
			this.topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sectionCounter)).BeginInit();
			this.scrollPanel.SuspendLayout();
			this.designPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// topPanel
			// 
			this.topPanel.BackColor = System.Drawing.SystemColors.Control;
			this.topPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.topPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.switchSectionButton,
																				   this.label1,
																				   this.sectionCounter});
			this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.topPanel.Location = new System.Drawing.Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new System.Drawing.Size(436, 32);
			this.topPanel.TabIndex = 1;
			// 
			// switchSectionButton
			// 
			this.switchSectionButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.switchSectionButton.Location = new System.Drawing.Point(120, 6);
			this.switchSectionButton.Name = "switchSectionButton";
			this.switchSectionButton.Size = new System.Drawing.Size(116, 20);
			this.switchSectionButton.TabIndex = 3;
			this.switchSectionButton.Text = "Switch section ...";
			this.switchSectionButton.Click += new System.EventHandler(this.switchSectionButton_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Section : ";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sectionCounter
			// 
			this.sectionCounter.Location = new System.Drawing.Point(60, 6);
			this.sectionCounter.Minimum = new decimal(new int[] {
																	1,
																	0,
																	0,
																	0});
			this.sectionCounter.Name = "sectionCounter";
			this.sectionCounter.Size = new System.Drawing.Size(48, 20);
			this.sectionCounter.TabIndex = 0;
			this.sectionCounter.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.sectionCounter.Value = new decimal(new int[] {
																  1,
																  0,
																  0,
																  0});
			this.sectionCounter.ValueChanged += new System.EventHandler(this.sectionCounter_ValueChanged);
			// 
			// scrollPanel
			// 
			this.scrollPanel.AutoScroll = true;
			this.scrollPanel.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.scrollPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.scrollPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.designPanel});
			this.scrollPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.scrollPanel.Location = new System.Drawing.Point(0, 32);
			this.scrollPanel.Name = "scrollPanel";
			this.scrollPanel.Size = new System.Drawing.Size(436, 300);
			this.scrollPanel.TabIndex = 2;
			// 
			// designPanel
			// 
			this.designPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.designPane});
			this.designPanel.Location = new System.Drawing.Point(0, 0);
			this.designPanel.Name = "designPanel";
			this.designPanel.Size = new System.Drawing.Size(200, 280);
			this.designPanel.TabIndex = 3;
			// 
			// designPane
			// 
			this.designPane.BackColor = System.Drawing.Color.White;
			this.designPane.GridSize = 8;
			this.designPane.Location = new System.Drawing.Point(10, 10);
			this.designPane.Modified = false;
			this.designPane.Name = "designPane";
			this.designPane.Selection = new Stampa.ICustomPaint[0];
			this.designPane.ShowGrid = false;
			this.designPane.Size = new System.Drawing.Size(156, 248);
			this.designPane.SnapToGrid = false;
			this.designPane.TabIndex = 0;
			this.designPane.Resize += new System.EventHandler(this.designPane_Resize);
			// 
			// DesignContainer
			// 
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.scrollPanel,
																		  this.topPanel});
			this.Name = "DesignContainer";
			this.Size = new System.Drawing.Size(436, 332);
			this.topPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sectionCounter)).EndInit();
			this.scrollPanel.ResumeLayout(false);
			this.designPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}



		#endregion


		private void designPane_Resize(object sender, System.EventArgs e)
		{
			// The pane sits at (10,10), so 20 extra pixels leave a 10-pixel margin on each side,
			// and the scroll panel scrolls over the grown panel: a 156x248 pane gives a 176x268
			// panel.
			designPanel.Width = designPane.Width+20;
			designPanel.Height = designPane.Height+20;
		}

		public Stampa.ReportDocument Document
		{
			set
			{
				this.theDocument = value;
				this.theDocument.OnMarginsChanged += new MarginsChangedHandler(this.RepeatAlignments);
				this.theDocument.OnPageSizeChanged += new PageSizeChangedHandler(this.ResizeDesignPane);
				this.theDocument.OnPageLayoutChanged += new PageLayoutChangedHandler(this.ResizeDesignPane);
				
				this.designPane.SetSize(this.theDocument.DefaultPageSettings);
				this.designPane.SetObjects(this.objects, this.theDocument.DefaultPageSettings);
			}

			get{return this.theDocument;}
		}

		/// <summary>
		/// The getter reads the current section, while the setter stores the array in the field and
		/// the current section and then reloads the pane.
		/// </summary>
		public Stampa.ICustomPaint[] Objects
		{
			get{return CurrentSection.Objects;}
			set
			{
				this.objects = value;
				this.CurrentSection.Objects = value;
				this.designPane.SetObjects(this.objects,this.theDocument.DefaultPageSettings);
			}
		}

		public Stampa.Section CurrentSection
		{
			get
			{
				// Returns null once sectionIndex reaches or passes the end of the list.
				if(sectionIndex<theDocument.Sections.Count)
					return theDocument.Sections[sectionIndex] as Stampa.Section;
				else
					return null;
			}

		}

		public Stampa.Section[] Sections
		{
			// ToArray builds a new array on each call, so changing the returned array leaves the
			// document's list unchanged.
			get{return (Stampa.Section[])theDocument.Sections.ToArray(typeof(Stampa.Section));}
		}


		public int SectionIndex
		{
			set
				{
					// The outgoing section is the one shown, not the one at sectionIndex: add,
					// insert, move and delete change the list before they switch. A deleted
					// section keeps no selection.
					if(this.theDocument.Sections.Contains(this.shownSection))
						this.sectionSelections[this.shownSection] = this.designPane.Selection;

					this.sectionIndex = value;
					this.shownSection = this.CurrentSection;

					// Throws if the new index is outside the list.
					this.designPane.SetObjects( this.Sections[this.sectionIndex].Objects, this.theDocument.DefaultPageSettings);

					SelectionService selectionService = this.GetService( typeof(SelectionService) ) as SelectionService;

					// A section with no stored selection gets null, which clears the selection.
					if(sectionSelections.Contains(this.CurrentSection))
						selectionService.SetSelectedObjects( this, (ICustomPaint[])this.sectionSelections[this.CurrentSection]);
					else
						selectionService.SetSelectedObjects( this, null);

					// Raised only after the pane and the selection already reflect the new
					// section.
					if(this.OnSectionChanged!=null)
						this.OnSectionChanged(this,EventArgs.Empty);
				}
			get{return this.sectionIndex;}
		}

		public System.Collections.ArrayList Parameters
		{
			get{return this.parameters;}
			set{this.parameters = value;}
		}

		public string Filename
		{
			get
			{ return this.filename; }
			set
			{ this.filename = value; }
		}



		public DesignPane DesignPane
		{
			get{return this.designPane;}
		}


		public bool Modified
		{
			get{return this.DesignPane.Modified;}
			set{this.DesignPane.Modified = value;}
		}

		public event EventHandler OnSectionChanged;

		/// <summary>
		/// Assigns each alignment its own value in every section, not only the shown one, so that
		/// whatever the alignment setters do runs again after margins or the page change.
		/// </summary>
		public void RepeatAlignments(object sender)
		{
			foreach(Stampa.Section section in this.Sections)
				for(int i=0;i<section.Objects.Length;i++)
				{
					section.Objects[i].HorizontalAlignment = section.Objects[i].HorizontalAlignment;
					section.Objects[i].VerticalAlignment = section.Objects[i].VerticalAlignment;
				}
		}

		/// <summary>
		/// The pane is resized before the alignments are re-applied.
		/// </summary>
		private void ResizeDesignPane(object sender)
		{
			this.designPane.SetSize(this.theDocument.DefaultPageSettings);
			this.RepeatAlignments(this.theDocument);	
		}

		public void ScrollTowardPoint(Point p)
		{this.scrollPanel.ScrollTowardPoint(p);}


		public void ScrollToArea(Rectangle r)
		{this.scrollPanel.ScrollToArea(r);}

		public Rectangle ScrollingArea
		{
			get
			{
				// Shifts the scroll panel's bounds to the origin, so only its size remains: bounds
				// (0,32,436,300) become (0,0,436,300).
				Rectangle r= this.scrollPanel.Bounds;
				r.Offset(-this.scrollPanel.Left,-this.scrollPanel.Top);
				return r;
			}
		}

		public Point ScrollPosition
		{
			// WinForms reports AutoScrollPosition with negative coordinates once the panel is
			// scrolled.
			get{return scrollPanel.AutoScrollPosition; }
		}		


		private void sectionCounter_ValueChanged(object sender, EventArgs e)
		{
			// Converts the one-based counter to an index: a value of 3 selects index 2.
			this.SectionIndex = Convert.ToInt32(this.sectionCounter.Value - 1);
		}


		public void AddSection()
		{
			Stampa.Section newSection = new Stampa.Section(theDocument);
			theDocument.Sections.Add(newSection);
			// Maximum is raised before SelectSection sets the counter, because NumericUpDown
			// throws when Value is set above Maximum.
			this.sectionCounter.Maximum = this.Sections.Length;
			this.SelectSection(newSection);
		}

		public void DeleteSection()
		{
			// The stored selection of the deleted section is dropped together with the section.
			Stampa.Section deleteSection = theDocument.Sections[sectionIndex] as Stampa.Section;
			sectionSelections.Remove(deleteSection);

			theDocument.Sections.Remove(deleteSection);

			// The previous section is shown next, or the first one when index 0 was deleted:
			// deleting index 2 shows index 1.
			int i = sectionIndex>0 ? sectionIndex-1 : 0;

			this.SelectSection((Stampa.Section)theDocument.Sections[i]);
			// Maximum is lowered only after the counter already holds the new, smaller value.
			this.sectionCounter.Maximum = this.Sections.Length;
		}


		public void InsertSectionBefore()
		{
			Stampa.Section newSection = new Stampa.Section(theDocument);

			// The current section and every section after it move down one place, and the new
			// section takes the current index.
			theDocument.Sections.Insert(sectionIndex,newSection);
			this.sectionCounter.Maximum = this.Sections.Length;

			this.SelectSection(newSection);
		}

		public void InsertSectionAfter()
		{
			Stampa.Section newSection = new Stampa.Section(theDocument);

			// On the last section, Insert at Count appends to the list.
			theDocument.Sections.Insert(sectionIndex+1,newSection);
			this.sectionCounter.Maximum = this.Sections.Length;

			this.SelectSection(newSection);

		}

		public void InsertSectionFirst()
		{
			Stampa.Section newSection = new Stampa.Section(theDocument);

			theDocument.Sections.Insert(0,newSection);
			this.sectionCounter.Maximum = this.Sections.Length;

			this.SelectSection(newSection);

		}

		public void MoveSectionForward()
		{
			if(sectionIndex>0)
			{
				Stampa.Section section = theDocument.Sections[sectionIndex] as Stampa.Section;
				// Moves the section one place toward the start. At index 2, inserting at 1 pushes
				// the original to 3, and RemoveAt(3) removes it from there.
				theDocument.Sections.Insert(sectionIndex-1,section);
				theDocument.Sections.RemoveAt(sectionIndex+1);
				this.SelectSection(section);
			}

		}

		public void MoveSectionBackward()
		{
			if(sectionIndex<this.Sections.Length-1)
			{
				Stampa.Section section = theDocument.Sections[sectionIndex] as Stampa.Section;
				// Moves the section one place toward the end. At index 1, inserting at 3 leaves
				// the original at 1, and removing it leaves the copy at index 2. The guard keeps
				// index+2 within Count.
				theDocument.Sections.Insert(sectionIndex+2,section);
				theDocument.Sections.RemoveAt(sectionIndex);
				this.SelectSection(section);
			}

		}

		public void SelectSection(Stampa.Section section)
		{
			this.SectionIndex = theDocument.Sections.IndexOf(section);

			// The handler is detached while the counter is set so that ValueChanged does not run
			// the SectionIndex setter a second time.
			this.sectionCounter.ValueChanged -= new EventHandler(sectionCounter_ValueChanged);
			this.sectionCounter.Value = (sectionIndex+1);
			this.sectionCounter.ValueChanged += new EventHandler(sectionCounter_ValueChanged);
		}

		private void FillSectionList()
		{
			this.sectionListBox.Items.Clear();
			// The list items are the Section objects themselves, and DrawItem renders each one.
			foreach(Stampa.Section section in this.theDocument.Sections)
				this.sectionListBox.Items.Add(section);
		}

		public object GetService( Type serviceType )
		{
			return this.mainServiceProvider.GetService(serviceType);
		}


		private void sectionListBox_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			// Fixed 80-pixel rows leave room for a thumbnail of at most 70 pixels drawn 5 pixels
			// below the row top.
			e.ItemHeight = 80;
			e.ItemWidth = 230;
		}

		private void sectionListBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();

			if(e.Index>-1)
			{
				Stampa.Section section = this.sectionListBox.Items[e.Index] as Stampa.Section;

				Size size = section.Document.PixelSize;

				// Fits the longer page side into 70 pixels: a 794x1123 page gives a scale of about
				// 0.0623, so a portrait thumbnail is 49x70.
				float scaleNum = 70.0f / Math.Max(size.Width,size.Height);


				// For landscape the width and height are swapped, so the thumbnail lies on its
				// side.
				int w = section.Document.Layout==Stampa.ReportDocument.LayoutType.Portrait ? (int)(size.Width*scaleNum) : (int)(size.Height*scaleNum);
				int h = section.Document.Layout==Stampa.ReportDocument.LayoutType.Portrait ? (int)(size.Height*scaleNum) : (int)(size.Width*scaleNum);

				Bitmap image = new Bitmap(w,h);
				Graphics g = Graphics.FromImage(image);


				g.FillRectangle(Brushes.White,0,0,image.Width,image.Height);
				// A scale transform rather than PageScale, which libgdiplus ignores.
				g.ScaleTransform(scaleNum, scaleNum);
				g.PageUnit = GraphicsUnit.Pixel;

				foreach(ICustomPaint obj in section.Objects)
					obj.Paint(g);

				// The thumbnail and its border are drawn 5 pixels in from the left, and the text
				// goes into the area starting 80 pixels in.
				e.Graphics.DrawImageUnscaled(image,5,e.Bounds.Top+5);
				e.Graphics.DrawRectangle(Pens.Black, 5, e.Bounds.Top+5, image.Width, image.Height);
				
				Rectangle textRectangle = new Rectangle(e.Bounds.Left + 80, e.Bounds.Y, e.Bounds.Width-80, e.Bounds.Height);
				StringFormat stringFormat = new StringFormat();
				stringFormat.Alignment = StringAlignment.Center;
				stringFormat.LineAlignment = StringAlignment.Center;

				// Falls back to the one-based position when the section has no name.
				string sectionName = (section.Name != String.Empty)
					? String.Format("Section {0}", section.Name)
					: String.Format("Section {0}", e.Index + 1);
				SolidBrush brush = new SolidBrush(e.ForeColor);
				e.Graphics.DrawString(sectionName , e.Font, brush, textRectangle, stringFormat);

				// The brush, format, graphics and bitmap are created for each drawn item, so they
				// are disposed for each item as well.
				brush.Dispose();
				stringFormat.Dispose();
				g.Dispose();
				image.Dispose();



			}
		}

		private void switchSectionButton_Click(object sender, EventArgs e)
		{
			this.FillSectionList();
			
			// The list pops up at a fixed spot with the current section preselected and focused,
			// so key presses reach it.
			this.sectionListBox.Location = new Point(140, 50);
			this.sectionListBox.Show();
			this.sectionListBox.BringToFront();
			this.sectionListBox.SelectedIndex = this.sectionIndex;
			this.sectionListBox.Focus();
		}

		private void sectionListBox_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyData == Keys.Enter)
			{
				this.sectionListBox.Hide();
				// Setting the counter fires ValueChanged, which switches the section, but only if
				// the value actually changes.
				this.sectionCounter.Value = this.sectionListBox.SelectedIndex + 1;
				this.DesignPane.Focus();				
			}
			else if(e.KeyData == Keys.Escape)
			{
				this.sectionListBox.Hide();
				this.DesignPane.Focus();
			}
		}

		private void sectionListBox_LostFocus(object sender, EventArgs e)
		{
			// Losing focus hides the list without switching, the same as Escape.
			this.sectionListBox.Hide();
			
		}

		private void sectionListBox_DoubleClick(object sender, EventArgs e)
		{
			this.sectionListBox.Hide();
			this.sectionCounter.Value = this.sectionListBox.SelectedIndex + 1;
			this.DesignPane.Focus();				
		}

	}

}
