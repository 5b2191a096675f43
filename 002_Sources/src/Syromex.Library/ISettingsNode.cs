namespace Syromex.Library
{
	/// <summary>A node of an XML-based metainformation container (see <see cref="XmlSettingsNode"/>).</summary>
	public interface ISettingsNode
	{
	}
}
