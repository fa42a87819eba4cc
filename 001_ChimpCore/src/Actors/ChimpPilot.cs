/*
 * Plain actor data holding a pilot's name, call sign, species, cash and HP.
 */
namespace Chimp.Core.Actors
{
	public class ChimpPilot : ChimpBase
	{
		public string Name{get;set;}
		public string CallSign{get;set;}
		public string Species{get;set;}
		
		public float Cash{get;set;}
		
		public float HP{get;set;}
		
		public ChimpPilot()
		{
			
		}
	}
}
