namespace Stampa
{
	/// <summary>
	/// Raised by ReportDocument when its Layout changes; sender is the document.
	/// </summary>
	public delegate void PageLayoutChangedHandler(object sender);
}
