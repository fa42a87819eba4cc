/*
 * Runs work on background threads and tracks it until it ends. Each new ChimpJob joins the shared
 * Running list, and BeginJob starts PerformJob on its own thread. The monitor thread started by
 * InitJobSystem polls Running every 8 ms. On each pass it marks one job whose thread has ended as
 * JobDone and removes it. Without InitJobSystem, JobDone stays false.
 */
using System.Collections.Generic;
using System.Threading;

namespace Chimp.Core
{
	public class ChimpJob
	{
		
		public ChimpJob()
		{
			JobDone = false;
			T = null;
			P = ThreadPriority.Normal;
			lock (Running) Running.Add(this);
			M = new Mutex();
		}
		public Thread T
		{get;set;}
		public ThreadPriority P
		{get;set;}
		public bool JobDone
		{get;set;}
		public Mutex M
		{get;set;}
		public bool Locked
		{get;set;}
		public static List<ChimpJob> Running = new List<ChimpJob>();
		
		public static Thread T_JobSystem;
		public static Mutex M_JobSystem;
		
		public static void InitJobSystem()
		{
			M_JobSystem = new Mutex();
			T_JobSystem = new Thread(THREAD_JobSystem);
			T_JobSystem.IsBackground = true;
			T_JobSystem.Start();
		}
		public static void THREAD_JobSystem()
		{
			while(true)
			{	
			M_JobSystem.WaitOne();
			// A job is added from other threads, and its thread is made only when it begins.
			lock (Running)
			foreach(ChimpJob j in Running)
			{
				if(j.T != null && !j.T.IsAlive)
				{
					j.JobDone = true;
					Running.Remove(j);
					// Breaking right after Remove keeps the foreach from going on over a changed
					// list, so other finished jobs wait for later passes.
					break;
				}
				
			}
			M_JobSystem.ReleaseMutex();
			Thread.Sleep(8);
			}
		}
		
		public void Lock()
		{
			Locked = true;
			M.WaitOne();
		}
		public void Release()
		{
			M.ReleaseMutex();
			Locked = false;
		}
		public void BeginJob()
		{
			T = new Thread(this.PerformJob);
			T.Priority = P;
			T.IsBackground = true;
			
			T.Start();
		}
		public virtual void PerformJob()
		{
			
		}
	}
}
