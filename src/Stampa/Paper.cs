using System.Drawing;

namespace Stampa
{
	public class Paper
	{
		public enum Type
		{
			Letter,
			Legal,
			A4,
			A3,
			A5,
			Custom
		}

		/// <summary>
		/// The portrait size of a paper type in 1/100 inch; Custom has no size of its own.
		/// </summary>
		public static Size GetPaperSize(Type type)
		{
			switch(type)
			{
				case Type.Letter: return new Size(850, 1100);
				case Type.Legal: return new Size(850, 1400);
				case Type.A4: return new Size(827, 1169);
				case Type.A3: return new Size(1169, 1654);
				case Type.A5: return new Size(583, 827);
				default: return Size.Empty;
			}
		}
	}
}
