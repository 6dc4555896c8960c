namespace Stampa
{
	/// <summary>
	/// Where an object is placed between the page's top and bottom margins; None keeps its Y.
	/// </summary>
	public enum VerticalAlignmentType
	{
		None,
		Top,
		Middle,
		Bottom
	}
}
