using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Chimp.Core
{
    /// <summary>
    /// Coordinator thread: every 8 ms it splits the scene's object list into fixed ranges for the
    /// update jobs and gathers their completion flags.
    /// </summary>
    public class JobSceneManager : ChimpJob
    {
        ChimpScene S { get; set; }
        public List<JobSceneUpdate> Jobs = new List<JobSceneUpdate>();

        int Threads { get; set; }
        public bool UpdateDone { get; set; }
        public bool PerformUpdate { get; set; }
        public JobSceneManager(ChimpScene s, int threads)
        {
            UpdateDone = false;
            PerformUpdate = true;
            S = s;
            Threads = threads;
            for (int i = 0; i < threads; i++)
            {
                // Ranges are left at 0 here and assigned on the first partition pass.
                Jobs.Add(new JobSceneUpdate(S, 0, 0));
                Jobs[Jobs.Count - 1].BeginJob();
                
            }
            BeginJob();
        }
        public override void PerformJob()
        {

            //Lets get to work, brain eaters.

            while (true)
            {
                Lock();
                //We've got work to do!
                //First, check to see how many objects we need to partition to each job.
                int Cnt = S.ObjectList.Count;
                // Rounded up, so the last objects of an uneven count still fall in a range.
                int Rem = (Cnt + Threads - 1) / Threads;
                // Each job covers at least 128 objects; e.g. 1000 objects on 4 threads gives 250
                // each, while 300 objects give 128 each, so later jobs get ranges past the end.
                if (Rem < 128) //SET A MIN!
                {
                    Rem = 128;
                }
                int n = 0;
                int done = 0;
                int i = 0;
                //Second, Partition
                foreach (JobSceneUpdate j in Jobs)
                {
                    // Locking the job keeps it from running while its range and flags are half
                    // set.
                    j.Lock(); //We don't want the job firing before we're done setting up!

                    j.Start = n;
                    // The range ends before End.
                    j.End = n + Rem;
                    n += Rem;

                    i++;
                    //Tell them to update.
                    if (PerformUpdate == true)
                    {
                        j.PerformUpdate = true;
                    }

                    //Check to see if everyone is done.
                    if (j.UpdateDone == true)
                    {
                        done++;
                    }
                    j.Release();

                }
                // PerformUpdate is passed on once and then cleared, so jobs rerun only after a
                // caller sets it again.
                PerformUpdate = false;
                // UpdateDone is set only when every job reported done in the same pass; the job
                // flags are then reset for the next round.
                if (done == Jobs.Count)
                {
                    foreach (JobSceneUpdate j in Jobs)
                    {
                        j.UpdateDone = false;
                    }
                    UpdateDone = true;
                }
                Release();

                Thread.Sleep(8);


            }


        }

    }
}
