using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using Stampa;

namespace StampaDesigner
{
	/// <summary>
	/// The page of the current section at its printed size: its objects, the grid and the
	/// selection. A click selects, a drag moves the selection.
	/// </summary>
	internal class DesignPane : System.Windows.Forms.UserControl
	{
		internal DesignContainer designContainer;

		private ICustomPaint[] objects = new ICustomPaint[0];
		private ICustomPaint[] selection = new ICustomPaint[0];
		private ICustomPaint highlighted;
		private int gridSize = 8;
		private bool showGrid;
		private bool dragging;
		private bool moved;
		private Point dragStart;
		private Point[] dragOrigins;

		public DesignPane()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
		}

		public int GridSize
		{
			get { return this.gridSize; }
			set
			{
				this.gridSize = value;
				this.Invalidate();
			}
		}

		public bool ShowGrid
		{
			get { return this.showGrid; }
			set
			{
				this.showGrid = value;
				this.Invalidate();
			}
		}

		public bool SnapToGrid { get; set; }

		/// <summary>
		/// Marks the object under the mouse.
		/// </summary>
		public bool Highlight { get; set; }

		public bool Modified { get; set; }

		public ICustomPaint[] Selection
		{
			get { return this.selection; }
			set
			{
				this.selection = value == null ? new ICustomPaint[0] : value;
				this.Invalidate();
			}
		}

		public void SetObjects(ICustomPaint[] objects, PageSettings settings)
		{
			this.objects = objects == null ? new ICustomPaint[0] : objects;
			this.highlighted = null;
			this.Invalidate();
		}

		/// <summary>
		/// Takes the size of the paper, turned in landscape.
		/// </summary>
		public void SetSize(PageSettings settings)
		{
			Size paper = new Size(settings.PaperSize.Width, settings.PaperSize.Height);
			this.Size = settings.Landscape ? new Size(paper.Height, paper.Width) : paper;
			this.Invalidate();
		}

		private static Rectangle BoundsOf(ICustomPaint paint)
		{
			return new Rectangle(paint.X, paint.Y, paint.Width, paint.Height);
		}

		/// <summary>
		/// The topmost object at a point of the pane, or null.
		/// </summary>
		private ICustomPaint ObjectAt(Point p)
		{
			for(int i = this.objects.Length - 1; i >= 0; i--)
			{
				Rectangle r = BoundsOf(this.objects[i]);
				r.Inflate(2, 2);
				if(r.Contains(p))
					return this.objects[i];
			}
			return null;
		}

		private int Snap(int value)
		{
			return this.SnapToGrid ? (int)Math.Round((double)value / this.gridSize) * this.gridSize : value;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			if(this.showGrid)
				using(Bitmap dot = new Bitmap(this.gridSize, this.gridSize))
				{
					dot.SetPixel(0, 0, Color.DarkGray);
					using(TextureBrush brush = new TextureBrush(dot))
						g.FillRectangle(brush, this.ClientRectangle);
				}
			using(Pen outline = new Pen(Color.Silver))
			{
				outline.DashStyle = DashStyle.Dot;
				foreach(ICustomPaint paint in this.objects)
				{
					paint.Paint(g);
					g.DrawRectangle(outline, BoundsOf(paint));
				}
			}
			using(Pen pen = new Pen(SystemColors.Highlight, 2))
				foreach(ICustomPaint paint in this.selection)
					g.DrawRectangle(pen, BoundsOf(paint));
			if(this.Highlight && this.highlighted != null)
				using(Pen pen = new Pen(Color.Orange, 2))
					g.DrawRectangle(pen, BoundsOf(this.highlighted));
			base.OnPaint(e);
		}

		/// <summary>
		/// Selects the object under the mouse; with Ctrl or Shift held it is added to the
		/// selection. A click on the empty page clears the selection.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.Focus();
			SelectionService selectionService = (SelectionService)this.designContainer.GetService(typeof(SelectionService));
			KeyboardService keyboardService = (KeyboardService)this.designContainer.GetService(typeof(KeyboardService));
			bool add = keyboardService.KeyDown && (keyboardService.KeyArguments.Control || keyboardService.KeyArguments.Shift);

			ICustomPaint hit = this.ObjectAt(new Point(e.X, e.Y));
			ArrayList selected = new ArrayList(this.selection);
			if(!add && (hit == null || !selected.Contains(hit)))
				selected.Clear();
			if(hit != null && !selected.Contains(hit))
				selected.Add(hit);
			selectionService.SetSelectedObjects(this.designContainer, (ICustomPaint[])selected.ToArray(typeof(ICustomPaint)));

			this.dragging = hit != null && e.Button == MouseButtons.Left;
			this.moved = false;
			this.dragStart = new Point(e.X, e.Y);
			this.dragOrigins = new Point[this.selection.Length];
			for(int i = 0; i < this.selection.Length; i++)
				this.dragOrigins[i] = new Point(this.selection[i].X, this.selection[i].Y);
		}

		/// <summary>
		/// Drags the selection, each object snapped to the grid when SnapToGrid is on, and scrolls
		/// toward the pointer near the edge of the view.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if(this.dragging && e.Button == MouseButtons.Left)
			{
				int dx = e.X - this.dragStart.X;
				int dy = e.Y - this.dragStart.Y;
				for(int i = 0; i < this.selection.Length; i++)
				{
					this.selection[i].X = this.Snap(this.dragOrigins[i].X + dx);
					this.selection[i].Y = this.Snap(this.dragOrigins[i].Y + dy);
				}
				this.moved = this.Modified = true;
				this.Invalidate();
				this.designContainer.ScrollTowardPoint(new Point(e.X + this.Left, e.Y + this.Top));
			}
			else if(this.Highlight)
			{
				ICustomPaint hit = this.ObjectAt(new Point(e.X, e.Y));
				if(hit != this.highlighted)
				{
					this.highlighted = hit;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// After a move the selection is handed on again, so the property grid shows the new
		/// place.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.dragging = false;
			if(this.moved)
			{
				SelectionService selectionService = (SelectionService)this.designContainer.GetService(typeof(SelectionService));
				selectionService.SetSelectedObjects(this.designContainer, this.selection);
			}
		}
	}
}
