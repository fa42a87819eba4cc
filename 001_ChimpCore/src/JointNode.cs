/*
 * Tokenizer and node tree for a script language that is written out as C# source. Each node reads
 * from _file at position _i. Through SetData, a child copies its parent's text, position, writers
 * and shared Vars dictionary, parses, then hands the new position back, so parsing moves forward
 * through one shared text. WriteNodes gives each child the writer _cw before calling its
 * WriteOutput. TypeName maps script type names to C# names.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Chimp.Core
{
	public class JointNode
	{
		
		public JointNode()
		{
			this.Parent = null;
		}
		public JointNode(string name, JointNode j)
		{
			this.Name = name;
			SetData(j);
		}
		public JointNode(JointNode j)
		{
			SetData(j);
		}
		public JointNode(string path)
		{
			_fs = new FileStream(path,FileMode.Open,FileAccess.Read);
			_tr = new StreamReader(_fs);
			_file = _tr.ReadToEnd();
			_i = 0;
			// CreateOutput and ParseNode are virtual calls made from a constructor. Overrides
			// therefore run after the subclass's field initializers but before its constructor
			// body.
			CreateOutput();
			ParseNode();
			
			_fs.Close();
			_fs = null;
			_tr = null;
		}
		public string Name
		{get;set;}
		public JointNode Parent
		{get;set;}
		public Dictionary<string,JointNode> Nodes = new Dictionary<string, JointNode>();
		public Dictionary<string,Var> Vars = new Dictionary<string,Var>();
		public FileStream _fs;
		public TextReader _tr;
		public string _file = "";
		public int _i;
		public FileStream _cf;
		public TextWriter _cw;
		public bool Eof
		{get{return (_i>=_file.Length);}}
		public IFNode Root
		{get;set;}
		
		//OUR CHIMP SCRIPT WHITELIST
		public string WhiteList = @"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!@#$%^&*()_+= -][""{}';:/?.>,<|\";
		public string TypeName(string o)
		{
			// "Sprite" gives "ChimpSprite", "Int" gives "int", and an unknown name passes through
			// unchanged.
			switch(o)
			{
			case "Bool":
				return "bool";
			case "Base":
				return "ChimpBase";
			case "Sprite":
				return "ChimpSprite";
			case "Image":
				return "ActorImage";
			case "Text":
				return "ActorText";
			case "Ship":
				return "ActorShip";
			case "Scene":
				return "ChimpScene";
			case "Int":
			case "Float":
			case "String":
			case "Char":
			case "Byte":
			case "Double":
				return o.ToLower();
			case "ParticleEmitter":
				return "ChimpParticleEmitter";
			case "Particle":
				return "ChimpParticle";
			default:
				return o;
			}
		}
		
		public static void SetToList(VarList vl)
		{
			foreach(Var v in vl.Vars)
			{
				v.IsList = true;
			}
		}
		
		public void ParseVars(Dictionary<string,Var> vars)
		{
			foreach(string s in vars.Keys)
			{
				Var v = vars[s];
				string stat = "";
				if(v.IsStatic)
					stat = "static";
				if(v.IsList)
				{
					_cw.WriteLine("     public " + stat + " List<" + TypeName(v.CurType) + "> " + v.Name + " = new List<" + TypeName(v.CurType) + ">();");
				}
				else
				{
					// A plain Float var named hp writes "public  float hp;", with two spaces
					// because stat is empty.
					_cw.WriteLine("     public " + stat + " " + TypeName(v.CurType) + " " + v.Name + ";");
				}
			}
		}
		
		public VarList GetVars()
		{
			VarList vl = new VarList(this);
			foreach(Var v in vl.Vars)
			{
				// A name already in Vars is logged, and the first Var is kept.
				if(Vars.ContainsKey(v.Name))
				{
					Console.WriteLine("Var defined twice:" + v.Name);
				}
				else
				{
					Vars.Add(v.Name,v);
				}
			}
			return vl;
		}
		
		public CSScriptLibrary.AsmHelper AH;
		public virtual JointNode ParseExpr()
		{
			JointNode j = new Expr(this);
			return j;
		}
		public virtual JointNode ParseFunc()
		{
			// Only Create is known, and it is consumed along with the next token. Otherwise
			// nothing is consumed, since PeekTok restores the position, and null is returned.
			string tok = PeekTok();
			switch(tok)
			{
			case "Create":
				GetTok();
				string dat = GetTok();
				Create c = new Create(dat,this);
				return c;
			default:
				Console.WriteLine("Unknown Function:" + tok);
				break;
			}
			
			return null;
		}
		
		public void Produce()
		{
			WriteOutput();
			CloseOutput();
			Console.WriteLine("Output produced.");
		}
		public virtual void WriteNodes()
		{
			
			foreach(string s in Nodes.Keys)
			{
				JointNode j = Nodes[s];
				// Each child writes to this node's writer and takes its key as Name before
				// WriteOutput.
				j._cw = _cw;
				
				if(_cw == null)
				{
					Console.WriteLine("Bullshit!");
					throw new InvalidOperationException("No output writer for " + s);
				}
				j.Name = s;
				
				Console.WriteLine("Writing Output:"+ s);
				j.WriteOutput();
								
			}
		}
		
		public virtual void CreateOutput()
		{
			
		}
		public virtual void CloseOutput()
		{
			
		}
		public virtual void WriteOutput()
		{
			
		}
		public JointNode SetNode(string id, JointNode n)
		{
			if(Nodes.ContainsKey(id))
			{
				Nodes.Remove(id);
			}
			Nodes.Add(id,n);
			return n;
		}
		
		public virtual void WriteNode()
		{
			
		}
		public JointNode GetNode(string id)
		{
			if(Nodes.ContainsKey(id))
			{
				return Nodes[id];
			}
			return null;
		}
		
		//sets current class as a child/inherits another class.
		public void SetData(JointNode j)
		{
			this._fs = j._fs;
			this._tr = j._tr;
			this._file = j._file;
			this._i = j._i;
			this._cf = j._cf;
			this._cw = j._cw;
			this.Parent = j;
			// Vars is the same dictionary object, so the parent sees any names a child adds.
			this.Vars = j.Vars;
			ParseNode();
			// Handing _i back lets the parent continue after the text the child consumed.
			Parent._i = _i;
		}
		public void w(string s)
		{
			_cw.Write(s);
		}
		public void l(string l)
		{
			_cw.WriteLine(l);
		}
		public virtual void WriteCSharpHeader()
		{
		}
		public virtual void WriteCSharpFooter()
		{
		}
		public virtual void Play(params object[] pars)
		{
		}
		public virtual void ParseNode()
		{	
		}
		public JointNode(string t1, string t2)
		{
			
			_file = t1;
			_i = 0;
			
			ParseNode();
			
		}
		public string PeekC()
		{
			if(_i >= _file.Length)
				return "";
			return _file.Substring(_i,1);
		}
		public string GetC()
		{
			// Unlike PeekC, this has no end check; the callers here peek first.
			_i++;
			return _file.Substring(_i-1,1);
		}
		public string PeekTok()
		{
			// Looks ahead by saving and restoring _i, so each peek tokenizes again.
			int i = _i;
			string tok = GetTok();
			_i = i;
			return tok;
		}
		public string GetTok()
		{
			// Skips empty, newline, tab and nul results, and single characters outside WhiteList.
			// Longer tokens have such characters stripped. Returns "" once the text is used up.
			do
			{
				string ret = GetTok2();
				if(ret == "")
				{
					if(_i >= _file.Length)
						return "";
					else
						continue;
				}
				if(ret.Length <=0 || ret == "\n" || ret == "\0" || ret == "\t" || ret[0] == '\0')
				{
					continue;
				}
				else
				{
					if(ret.Length == 1)
					{
						if(!WhiteList.Contains(ret))
							continue;
						
					}
					else
					{
						string whole = "";
						for(int i = 0; i < ret.Length; i++)
						{
							if(WhiteList.Contains(ret[i].ToString()))
								whole += ret[i];
						}
						ret = whole;
					}
					return ret;
				}
			}while(!Eof);
			return "";
		}
		public string GetTok2()
		{
			// For hp = 5; successive calls give "hp", "=", "5" and ";". The space after hp is
			// consumed, but ';' is left for the next call. A quoted "a b" comes back with its
			// quotes and inner space.
			string build = "";
			bool quote = false;
			if(this.PeekC() == "\"")
			{
				quote = true;
				_i++;
			}
			
			// Inside quotes punctuation belongs to the string, so it is not split off here.
			if(!quote)
			switch(PeekC())
			{
				case "[": case "]":
				case "|":
				case "=":
				case "\\":
				case "+":
				case "-":
				case ";":
				case "/":
				case "*":
				case ":":
				case "(":case ")":case "{":
				case "}":
				case ",":
				case "<":
				case ">":
				case ".":
					return GetC();
				
				case "\"":
					quote = true;
					break;
				
			}

			while(!Eof)
			{
				string next = PeekC();
				//HANDLE WHITE SPACE
				if(next == " " || next == " " || next == "\t")
				{	
					// Leading spaces are skipped, while a space after text falls through to end
					// the token.
					if(build.Length == 0)
					{
						_i++;
						continue;
					}
				}
				
				if(!WhiteList.Contains(next) || next == "")
				{
					_i++;
					return build;
				}
				
				switch(next)
				{
					case "[": case "]":
					case ".":
					case ",":
					case "<":
					case ">":
					case "|":
					case "\\":
					case ":":
					case ";":
					case "(":case ")":case "{":
					case "}":
					case "=":
					case "+":
					case "/":
					case "*":
					case "-":
						// Outside quotes, punctuation ends the token without being consumed, so
						// the next call returns it alone.
						if(!quote)
							return build;
						else
							build += GetC();
						break;
					case "\"":
						if(!quote)
							return build;
						_i++;
						return "\""+build+"\"";
					case " ":
						if(!quote)
						{	_i++;return build;}
						else
						{build += " ";_i++;}
						break;
					case   "  ":
					case "\t":
						if(!quote)
						{	_i++;return build;}
						else
							build += "  ";
						break;
					default:
						build += GetC();
						break;
				}
				if(next == "\n" || next == "\r" || next == "\0")
				{
					_i++;
					break;
				}
			}
			return build;
		}
		
		private string UntilTok(string tok)
		{
			// For "a b ;", UntilTok(";") gives "ab", because separators are dropped, and leaves
			// ";" unread.
			string build = "";
			do
			{
				string p = PeekTok();
				if(p == tok)
				{
					return build;
				}
				else
				{
					build += GetTok();
				}
				
			}while(_i != _file.Length);
			return build;
		}
	}
}
