namespace Stampa
{
	/// <summary>
	/// Where an object is placed between the page's left and right margins; None keeps its X.
	/// </summary>
	public enum HorizontalAlignmentType
	{
		None,
		Left,
		Center,
		Right
	}
}
