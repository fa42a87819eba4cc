/*
 * Offers a static Notify call whose body is empty, so calling it does nothing.
 */
namespace Chimp.Core
{
	public class ChimpNotify
	{
		public static void Notify(string title, string body, bool urgant)
		{
		}
	}
}
