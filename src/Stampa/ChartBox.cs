namespace Stampa
{
	/// <summary>
	/// A chart; its categories and series come at run time, so it paints its frame and name.
	/// </summary>
	public class ChartBox : CustomPaint
	{
	}
}
