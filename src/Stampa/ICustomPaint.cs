using System.Drawing;

namespace Stampa
{
	/// <summary>
	/// A printable object of a section. Coordinates are page units (1/100 inch).
	/// </summary>
	public interface ICustomPaint
	{
		string Name { get; set; }

		Section Section { get; set; }

		int X { get; set; }

		int Y { get; set; }

		int Width { get; set; }

		int Height { get; set; }

		/// <summary>
		/// Setting a value other than None places the object against the page's margins.
		/// </summary>
		HorizontalAlignmentType HorizontalAlignment { get; set; }

		VerticalAlignmentType VerticalAlignment { get; set; }

		void Paint(Graphics g);
	}
}
