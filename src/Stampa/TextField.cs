using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Stampa
{
	/// <summary>
	/// A text in its font and colours, aligned in its bounds, horizontal or turned to read upward.
	/// </summary>
	public class TextField : CustomPaint
	{
		public enum Orientation
		{
			Horizontal,
			Vertical
		}

		public enum TextAlignmentType
		{
			Left,
			Center,
			Right,
			Justified
		}

		public TextField()
		{
			this.BorderWidth = 0;
			this.Height = 30;
		}

		public string Text { get; set; } = String.Empty;

		/// <summary>
		/// The text as printed on the current page.
		/// </summary>
		[Browsable(false)]
		public string CurrentText
		{
			get { return this.Text; }
		}

		public Orientation TextOrientation { get; set; }

		public TextAlignmentType TextAlignment { get; set; }

		public int Padding { get; set; }

		public Color ForegroundColor { get; set; } = Color.Black;

		public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 10f);

		public override void Paint(Graphics g)
		{
			this.PaintFrame(g);
			StringFormat format = new StringFormat();
			if(this.TextAlignment == TextAlignmentType.Center)
				format.Alignment = StringAlignment.Center;
			else if(this.TextAlignment == TextAlignmentType.Right)
				format.Alignment = StringAlignment.Far;

			// Vertical text is turned by -90 degrees about the bottom left corner, so it reads
			// upward inside the same bounds.
			GraphicsState state = g.Save();
			SizeF size = new SizeF(this.Width, this.Height);
			if(this.TextOrientation == Orientation.Vertical)
			{
				g.TranslateTransform(this.X, this.Y + this.Height);
				g.RotateTransform(-90);
				size = new SizeF(this.Height, this.Width);
			}
			else
				g.TranslateTransform(this.X, this.Y);
			using(Brush brush = new SolidBrush(this.ForegroundColor))
				g.DrawString(this.CurrentText, this.Font, brush, new RectangleF(this.Padding, this.Padding, size.Width - 2 * this.Padding, size.Height - 2 * this.Padding), format);
			g.Restore(state);
		}
	}
}
