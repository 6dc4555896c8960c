using System.Drawing;

namespace Stampa
{
	/// <summary>
	/// An ellipse inside the bounds, filled with the background colour and drawn with the border.
	/// </summary>
	public class Elipse : CustomPaint
	{
		public override void Paint(Graphics g)
		{
			if(this.BackgroundColor != Color.Transparent)
				using(Brush brush = new SolidBrush(this.BackgroundColor))
					g.FillEllipse(brush, this.X, this.Y, this.Width, this.Height);
			if(this.BorderWidth > 0)
				using(Pen pen = new Pen(this.BorderColor, this.BorderWidth))
					g.DrawEllipse(pen, this.X, this.Y, this.Width, this.Height);
		}
	}
}
