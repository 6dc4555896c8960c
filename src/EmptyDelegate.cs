namespace StampaDesigner
{
	/// <summary>
	/// A method without arguments or result, as handed to Control.BeginInvoke.
	/// </summary>
	internal delegate void EmptyDelegate();
}
