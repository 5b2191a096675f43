namespace A
{
	/// <summary>A node of an XML-based metainformation container (see <see cref="LQK"/>).</summary>
	public interface VJL
	{
	}
}
