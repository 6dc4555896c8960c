namespace Stampa
{
	/// <summary>
	/// Raised by ReportDocument when its page size (PaperType or PixelSize) changes; sender is the document.
	/// </summary>
	public delegate void PageSizeChangedHandler(object sender);
}
