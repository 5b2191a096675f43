namespace A
{
	/// <summary>A node of an XML-based metainformation container (see <see cref="XmlSettingsNode"/>).</summary>
	public interface ISettingsNode
	{
	}
}
