using System.Drawing;

namespace Stampa
{
	/// <summary>
	/// A rectangle, filled with the background colour and drawn with the border.
	/// </summary>
	public class Box : CustomPaint
	{
		public override void Paint(Graphics g)
		{
			this.PaintFrame(g);
		}
	}
}
