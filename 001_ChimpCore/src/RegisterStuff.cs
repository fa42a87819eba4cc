/*
 * Declares a class whose virtual RegAll has an empty body, which a subclass can override.
 */
namespace Chimp.Core
{
	public class RegisterStuff
	{
		public virtual void RegAll()
		{
		}
	}
}
