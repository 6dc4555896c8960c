namespace Stampa
{
	/// <summary>
	/// A timeline; its points and periods come at run time, so it paints its frame and name.
	/// </summary>
	public class Timeline : CustomPaint
	{
	}
}
