namespace Stampa
{
	/// <summary>
	/// A barcode; its data come at run time, so it paints its frame and name.
	/// </summary>
	public class Barcode : CustomPaint
	{
	}
}
