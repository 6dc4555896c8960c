using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

namespace Stampa
{
	/// <summary>
	/// What every printable object has: its name, section, bounds, alignment, border and
	/// background. Paints its frame and name, as the kinds whose data come at run time do.
	/// </summary>
	public abstract class CustomPaint : ICustomPaint
	{
		private HorizontalAlignmentType horizontalAlignment;
		private VerticalAlignmentType verticalAlignment;

		public string Name { get; set; } = String.Empty;

		[Browsable(false)]
		public Section Section { get; set; }

		public int X { get; set; }

		public int Y { get; set; }

		public int Width { get; set; } = 200;

		public int Height { get; set; } = 100;

		public int BorderWidth { get; set; } = 1;

		public Color BorderColor { get; set; } = Color.Black;

		public Color BackgroundColor { get; set; } = Color.Transparent;

		public HorizontalAlignmentType HorizontalAlignment
		{
			get { return this.horizontalAlignment; }
			set
			{
				this.horizontalAlignment = value;
				Size page;
				Margins m;
				if(value != HorizontalAlignmentType.None && this.GetPage(out page, out m))
					this.X = Place((int)value, m.Left, m.Right, page.Width, this.Width);
			}
		}

		public VerticalAlignmentType VerticalAlignment
		{
			get { return this.verticalAlignment; }
			set
			{
				this.verticalAlignment = value;
				Size page;
				Margins m;
				if(value != VerticalAlignmentType.None && this.GetPage(out page, out m))
					this.Y = Place((int)value, m.Top, m.Bottom, page.Height, this.Height);
			}
		}

		/// <summary>
		/// The place along one side of the page for an alignment of 1 (left, top), 2 (centre,
		/// middle) or 3 (right, bottom) between the margins.
		/// </summary>
		private static int Place(int alignment, int before, int after, int page, int size)
		{
			if(alignment == 1)
				return before;
			if(alignment == 2)
				return before + (page - before - after - size) / 2;
			return page - after - size;
		}

		/// <summary>
		/// The page as laid out (landscape turned) and its margins; false while the object
		/// belongs to no document.
		/// </summary>
		private bool GetPage(out Size page, out Margins margins)
		{
			page = Size.Empty;
			margins = null;
			if(this.Section == null || this.Section.Document == null)
				return false;
			ReportDocument document = this.Section.Document;
			page = document.PixelSize;
			if(document.Layout == ReportDocument.LayoutType.Landscape)
				page = new Size(page.Height, page.Width);
			margins = document.Margins;
			return true;
		}

		protected void PaintFrame(Graphics g)
		{
			if(this.BackgroundColor != Color.Transparent)
				using(Brush brush = new SolidBrush(this.BackgroundColor))
					g.FillRectangle(brush, this.X, this.Y, this.Width, this.Height);
			if(this.BorderWidth > 0)
				using(Pen pen = new Pen(this.BorderColor, this.BorderWidth))
					g.DrawRectangle(pen, this.X, this.Y, this.Width, this.Height);
		}

		public virtual void Paint(Graphics g)
		{
			this.PaintFrame(g);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			g.DrawString(this.GetType().Name + " " + this.Name, SystemFonts.DefaultFont, Brushes.Gray, new RectangleF(this.X, this.Y, this.Width, this.Height), format);
		}
	}
}
