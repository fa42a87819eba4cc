/*
 * ParseBasic reads tokens until the stream ends and keeps none of them.
 */
namespace Chimp.Core
{
	public class JointCode : JointNode
	{
		public JointCode(JointNode p) : base(p)
		{
		}

		public virtual void ParseBasic()
		{
			while(!Eof)
			{
				string t=GetTok();

			}
		}
	}
}
