/*
 * Declares an empty class that has only a parameterless constructor.
 */
namespace ChimpEngineR1
{
	public class MyClass
	{
		public MyClass()
		{
		}
	}
}
