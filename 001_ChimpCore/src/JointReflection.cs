/*
 * Builds a tree of tagged members from a JointApp. Each app becomes a top-level member tagged
 * Class and State. Its children are its variables, tagged Var, their type, and Static or Instance,
 * and its nodes, tagged Event, Method and Instance. FilterMembers and GetTypeFor query that tree
 * by tag or type name.
 */
using System;
using System.Collections.Generic;

namespace Chimp.Core
{
	public class JMember
	{
		public string Name{get;set;}
		public Dictionary<string,string> Tags=new Dictionary<string,string>();
		public List<JMember> Members=new List<JMember>();

		public bool HasTag(string t)
		{
			if(Tags.ContainsKey(t))
				return true;
			return false;
		}

		public JMember AddMember(string id,params string[] tags)
		{
			JMember m=new JMember(){Name=id};
			foreach(string tag in tags)
			{
				// The tag is used as both key and value; Dictionary.Add throws if the same tag is
				// passed twice.
				m.Tags.Add(tag,tag);
			}
			Members.Add(m);
			return m;
		}

		/// <summary>
		/// A member is kept only if it has every requested tag; with no tags given, every member is
		/// returned.
		/// </summary>
		public List<JMember> FilterMembers(params string[] tag)
		{
			List<JMember> lres=new List<JMember>();
			bool tstpass=true;
			foreach(JMember m in Members)
			{
				tstpass=true;
				foreach(string t in tag)
				{
					if(m.HasTag(t)==false)
					{
						tstpass=false;
					}
				}
				if(tstpass==true)
					lres.Add(m);
			}
			return lres;
		}
	}

	public class JointReflection
	{
		public JMember Root=new JMember();
		public JointReflection(JointApp app)
		{
			foreach(string appname in app.Apps.Keys)
			{
				var _app=app.Apps[appname];
				var jmem=Root.AddMember(appname,"Class","State");

				foreach(string varname in _app.Vars.Keys)
				{
					var avar=_app.Vars[varname];
					var tmp=jmem.AddMember(avar.Name,new string[]{
						"Var",avar.CurType,
					avar.IsStatic == true?"Static":"Instance"});
					// The type name is kept under the key "Type" so GetTypeFor can read it,
					// alongside the plain type tag above.
					tmp.Tags.Add("Type",avar.CurType);
				}

				foreach(string nodename in _app.Nodes.Keys)
				{
					var anode=_app.Nodes[nodename];
					jmem.AddMember(anode.Name,new string[]{
						"Event","Method","Instance"
					});
				}
			}
		}

		/// <summary>
		/// Returns the first top-level class whose name equals the member's Type tag, or null when
		/// there is no tag or no match.
		/// </summary>
		public JMember GetTypeFor(JMember v)
		{
			if(v.Tags.ContainsKey("Type"))
			{
				var typename=v.Tags["Type"];
				foreach(JMember ta in Root.Members)
				{
					if(typename==ta.Name)
						return ta;
				}
			}
			return null;
		}
	}
}
