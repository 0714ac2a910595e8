/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace DraroRo.PrivoRio
{
	public class Communications
	{
		public Communications()
		{
		}
	}
}
