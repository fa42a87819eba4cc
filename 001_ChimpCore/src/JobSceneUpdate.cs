using System;
using System.Linq;
using System.Threading;

namespace Chimp.Core
{
    /// <summary>
    /// Worker thread that, when flagged, updates the scene objects with index in [Start, End) and
    /// then all of their child nodes.
    /// </summary>
    public class JobSceneUpdate : ChimpJob
    {
        ChimpScene S { get; set; }
        public int Start;
        public bool PerformUpdate { get; set; }
        public bool UpdateDone { get; set; }
        public int End;
        public JobSceneUpdate(ChimpScene s, int start, int end)
        {
            S = s;
            Start = start;
            End = end;
            PerformUpdate = true; //Oooh yeah.
            UpdateDone = false;
        }
        public override void PerformJob()
        {

            while (true)
            {
                Lock();
                if (PerformUpdate == true)
                {
                    PerformUpdate = false; //When I said true, I meant go back to false.
                    //Update child and below objects of the scene.
                    int i = 0;
                    // End is clamped to the object total so a range past the end simply ends
                    // early.
                    if (End > S.ObjectList.Count)
                    {
                        End = S.ObjectList.Count;
                    }
                    // The object mutex is held for the whole pass, so workers run their ranges one
                    // after another rather than together.
                    S.ObjectLock.WaitOne();
 
                   // Walks a snapshot of the list, so objects added during the update, such as new
                   // particles, are not visited in this pass.
                   foreach (ChimpBase c in S.ObjectList.ToArray())
                    {
                        if (i >= Start)
                        {
                            if (i >= End)
                            {
                                break;
                            }
                            UpdateNodes(c);                            
                        }
                        i++;
                    }
                    S.ObjectLock.ReleaseMutex();
                    UpdateDone = true;
                }
                Release();

                Thread.Sleep(8);


            }


        }
        /// <summary>
        /// Recurses depth-first, so every descendant is updated after its parent.
        /// </summary>
        void UpdateNodes(ChimpBase obj)
        {
            S.UpdateObject(obj);
            foreach(ChimpBase b in obj.Nodes)
            {
                UpdateNodes(b);
            }
            
        }

    }
}
