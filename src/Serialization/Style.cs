namespace StampaDesigner.Serialization
{
	/// <summary>
	/// The form a Serializer gives its output in.
	/// </summary>
	public enum Style
	{
		Text
	}
}
