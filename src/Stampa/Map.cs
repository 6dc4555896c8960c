namespace Stampa
{
	/// <summary>
	/// A map; its points come at run time, so it paints its frame and name.
	/// </summary>
	public class Map : CustomPaint
	{
	}
}
