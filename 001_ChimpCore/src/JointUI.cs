/*
 * Parses a UI description (a document name and a tree of parts) and writes C# for a class derived
 * from UIDoc. Its CreateUI constructs each widget in turn and returns the root widget.
 */
using System;
using System.Collections.Generic;

namespace Chimp.Core
{
	public class JointUI:JointNode
	{
		public UIPart Root;

		public JointUI(JointNode p)
		{
			SetData(p);
		}

		public override void ParseNode()
		{
			Name=GetTok();
			Root=new UIPart(this);
		}

		public override void WriteOutput()
		{
			l("\npublic class "+Name+" : UIDoc\n{\n");
				l("\npublic override ChimpWidget CreateUI()\n{\n");
				Root.WriteOutput();
				l("\nreturn "+Root.Name+";\n");
				l("\n}\n");
			l("\n}\n");
		}

		public class UIPart : JointNode
		{
			public Expr X,Y,W,H;
			public List<UIPart> Parts=new List<UIPart>();

			public string Type
			{ get; set; }

			public Expr Text
			{ get; set; }

			public UIPart(JointNode p)
			{
				SetData(p);
			}

			/// <summary>
			/// A part reads its type, name, and four expressions for X, Y, W and H. If the next
			/// token is "(", it also reads a text expression, then child parts until End.
			/// </summary>
			public override void ParseNode()
			{
				Type=GetTok();
				Name=GetTok();
				X=new Expr(this);
				Y=new Expr(this);
				W=new Expr(this);
				H=new Expr(this);

				if(PeekTok()=="(")
				{
					Text=new Expr(this);
				}

				// End is only peeked, so this part's own End stays in the stream.
				while(!Eof)
				{
					string t=PeekTok();
					if(t=="End")
						break;
					Parts.Add(new UIPart(this));
					GetTok();
				}
			}

			public override void WriteOutput()
			{
				w(Type+" "+Name+" = new "+Type+"(");
				X.WriteOutput();
				w(",");
				Y.WriteOutput();
				w(",");
				W.WriteOutput();
				w(",");
				H.WriteOutput();
				w(",");
				// A part written without its text gets an empty one, as a new widget has.
				if(Text!=null)
					Text.WriteOutput();
				else
					w("\"\"");
				// Only a part nested in another part passes its parent's variable name as the last
				// argument; the top part passes null.
				if(Parent.GetType()==this.GetType())
				{
					w(","+Parent.Name+");\n\n");
				}
				else
				{
					w(",null);\n\n");
				}

				// Children are written after their parent, so the parent variable already exists
				// when each child's constructor refers to it.
				foreach(UIPart jp in Parts)
				{
					jp.WriteOutput();
				}
				return;
			}
		}
	}
}
