using System.Drawing;

namespace Stampa
{
	/// <summary>
	/// A line from (X, Y) to (X + Width, Y + Height) in the border's colour and width.
	/// </summary>
	public class Line : CustomPaint
	{
		public override void Paint(Graphics g)
		{
			using(Pen pen = new Pen(this.BorderColor, this.BorderWidth))
				g.DrawLine(pen, this.X, this.Y, this.X + this.Width, this.Y + this.Height);
		}
	}
}
