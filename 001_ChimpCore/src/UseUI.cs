/*
 * Reads one token as a UI document name and writes a UIDoc.UseDoc call with that name as a string
 * literal, followed by blank lines.
 */
namespace Chimp.Core
{
	public class UseUI : JointNode
	{
		public UseUI(JointNode p)
		{
			SetData(p);
		}
		#region Parse
		public override void ParseNode()
		{
			Name = GetTok();
		}
		#endregion

		#region Output
		public override void WriteOutput()
		{
			l("UIDoc.UseDoc(\"" + Name + "\");\n\n");
		}
		#endregion
	}
}
