/*
 * Parses "name = value" statements. Names are collected until "=", with "." tokens kept as their
 * own Vars. The value is parsed as an expression if it starts with "(", otherwise as a function.
 * WriteOutput joins the names, " = ", the value's output and ";".
 */
using System;
using System.Collections.Generic;

namespace Chimp.Core
{
	public class SetVar : JointNode
	{
		/// <summary>
		/// This list hides the inherited Vars dictionary, which SetData still shares with the
		/// parent.
		/// </summary>
		public List<Var> Vars = new List<Var>();
		
		public SetVar(JointNode p)
		{
			SetData(p);
		}
		public Var V
		{get;set;}
		
		public JointNode Value
		{get;set;}
	
		public override void WriteOutput ()
		{
			foreach(Var v in Vars)
			{
				_cw.Write(v.Name);
			}
			//write connecting.
			w(" = ");
			Value.WriteOutput();
			_cw.WriteLine(";");
		}
		public override void ParseNode ()
		{
			while(!Eof)
			{
				string varName = GetTok();
				
				Var v = new Var(varName,"");
				Vars.Add(v);
				if(PeekTok() == ".")
				{
					Vars.Add(new Var(".",""));
					GetTok();
				}
				if(PeekTok() == "=")
					break;
			}
			if(GetTok() != "=")
			{
				Console.WriteLine("Expecting \"=\".");
				return;
			}
			if(PeekTok() == "(")
			{
				Console.WriteLine("Parsing Expression...");
				Value = ParseExpr();
				Console.WriteLine("SetExprValue:");
			}
			else
			{
				Console.WriteLine("Parsing Function...");
				Value = ParseFunc();
				Console.WriteLine("SetExprFunc");
			}
		}
	}
}
