/*
 * Base for transients: empty begin, update, draw and stop hooks plus a BaseState link.
 */
namespace Chimp.Core
{
	public class ChimpTransient
	{
		public ChimpTransient()
		{
		}
		public ChimpState BaseState
		{get;set;}
		public virtual void OnBegin()
		{}
		public virtual void OnUpdate()
		{}
		public virtual void OnDraw()
		{}
		public virtual void OnStop()
		{}
	}
}
