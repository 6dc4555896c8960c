using System.Drawing;
using System.Windows.Forms;

namespace StampaDesigner
{
	/// <summary>
	/// A scrolling panel that brings a point or an area of its content into view. Points and
	/// areas are in the content's coordinates, where (0,0) is the content's top left corner.
	/// </summary>
	internal class ScrollPanel : System.Windows.Forms.Panel
	{
		private const int Edge = 24;
		private const int Step = 16;

		private Rectangle View
		{
			get { return new Rectangle(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y, this.ClientSize.Width, this.ClientSize.Height); }
		}

		/// <summary>
		/// Scrolls one step toward a point that is near or beyond an edge of the view.
		/// </summary>
		public void ScrollTowardPoint(Point p)
		{
			Rectangle view = this.View;
			int dx = p.X < view.Left + Edge ? -Step : p.X > view.Right - Edge ? Step : 0;
			int dy = p.Y < view.Top + Edge ? -Step : p.Y > view.Bottom - Edge ? Step : 0;
			if(dx != 0 || dy != 0)
				this.AutoScrollPosition = new Point(view.X + dx, view.Y + dy);
		}

		/// <summary>
		/// Scrolls as little as brings the area into view; its top left corner wins where it
		/// doesn't fit.
		/// </summary>
		public void ScrollToArea(Rectangle r)
		{
			Rectangle view = this.View;
			int x = view.X;
			int y = view.Y;
			if(r.Right > view.Right)
				x = r.Right - view.Width;
			if(r.Left < x)
				x = r.Left;
			if(r.Bottom > view.Bottom)
				y = r.Bottom - view.Height;
			if(r.Top < y)
				y = r.Top;
			this.AutoScrollPosition = new Point(x, y);
		}
	}
}
