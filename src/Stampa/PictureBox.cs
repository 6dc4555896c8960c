using System;
using System.Drawing;
using System.IO;

namespace Stampa
{
	/// <summary>
	/// A picture from a file relative to the document's DocRoot, stretched to the bounds or drawn
	/// at its own size; a file that can't be read gives the frame and name.
	/// </summary>
	public class PictureBox : CustomPaint
	{
		private string loadedPath;
		private Image image;

		public string ImageFile { get; set; }

		public bool Stretch { get; set; }

		public override void Paint(Graphics g)
		{
			string path = null;
			try
			{
				path = Path.Combine(this.Section.Document.DocRoot, this.ImageFile);
			}
			catch(Exception)
			{
			}
			if(path != this.loadedPath)
			{
				this.loadedPath = path;
				try
				{
					this.image = Image.FromFile(path);
				}
				catch(Exception)
				{
					this.image = null;
				}
			}

			if(this.image == null)
			{
				base.Paint(g);
				return;
			}
			if(this.Stretch)
				g.DrawImage(this.image, this.X, this.Y, this.Width, this.Height);
			else
				g.DrawImage(this.image, new Rectangle(this.X, this.Y, this.Width, this.Height), new Rectangle(0, 0, this.Width, this.Height), GraphicsUnit.Pixel);
			this.PaintFrame(g);
		}
	}
}
