/*
 * Holds one parsed variable or token: its name, type string, flags, and the sub-expressions that
 * Expr writes as call arguments or array indices.
 */
using System.Collections.Generic;

namespace Chimp.Core
{
	public class Var
	{
		public Var(string n,string t)
		{
			Name=n;
			IsArray=false;
			Auto=false;
			CurType=t;
			IsList=false;

			Exprs=new List<JointNode>();
		}

		public bool IsList
		{ get; set; }

		public bool IsArray
		{ get; set; }

		public string Name
		{ get; set; }

		public string CurType
		{ get; set; }

		public List<JointNode> Exprs
		{ get; set; }

		public bool Auto
		{ get; set; }
		public bool IsStatic;
	}
}
