namespace Stampa
{
	/// <summary>
	/// Raised by ReportDocument when its Margins changes; sender is the document.
	/// </summary>
	public delegate void MarginsChangedHandler(object sender);
}
