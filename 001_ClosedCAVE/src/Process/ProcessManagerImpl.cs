/*
 * Runs game processes once per frame. AttachProcess and DetachProcess only queue requests, and
 * OnUpdate first applies the queued attaches, then the queued detaches, before it walks the active
 * list. Each active process is started the first time it is seen, then either updated or, once
 * dead, queued for detach with its follower queued for attach, so both changes take effect at the
 * start of the next OnUpdate. Detached processes get OnDelete, and a PROCESS_FINISHED event is
 * queued on the engine for each.
 */
using System;
using System.Collections.Generic;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Helper.Logging;

namespace ClosedCAVE.Process
{
    // =========================================================
    //
    // The actual process manager implementation
    //
    // =========================================================
    internal class ProcessManagerImpl : IProcessManager
    {
        private static readonly string TAG = Log.Tag(typeof(ProcessManagerImpl));

        // the lists of all managed processes
        private List<IProcess> mProcesses;
        /// <summary>
        /// Pending changes are kept apart from mProcesses, so the list walked in OnUpdate never
        /// changes during the walk.
        /// </summary>
        private List<IProcess> mProcessesToAttach;
        private List<IProcess> mProcessesToDetach;


        public bool Enabled
        {
            get
            {
                return true;
            }
        }


        public List<IProcess> ProcessList
        {
            get
            {
                return mProcesses;
            }
        }


        // CTOR
        public ProcessManagerImpl(
                int pProcessCapacity,
                int pAttachCapacity,
                int pDetachCapacity)
        {
            mProcesses = new List<IProcess>(pProcessCapacity);
            mProcessesToAttach = new List<IProcess>(pAttachCapacity);
            mProcessesToDetach = new List<IProcess>(pDetachCapacity);
        }


        //
        // INTERFACE METHODS
        //

        public void AttachProcess(IProcess pProcess)
        {
            if (pProcess == null)
            {
                throw new NullReferenceException("pProcess");
            }
            mProcessesToAttach.Add(pProcess);
        }


        public void DetachProcess(IProcess pProcess)
        {
            if (pProcess == null)
            {
                throw new NullReferenceException("pProcess");
            }
            mProcessesToDetach.Add(pProcess);
        }


        public void OnUpdate(
                int pTimeDeltaMs,
                long pTimeElapsedMs)
        {
            // Attach runs before detach, so a process both attached and detached since the last
            // update is added and then removed and deleted in the same call.
            AttachProcesses();
            DetachProcesses();

            int processCount = mProcesses.Count;
            for (int i = 0; i < processCount; i++)
            {
                IProcess currProcess = mProcesses[i];
                // OnStart must leave Started true; otherwise a GameException is thrown and the
                // remaining processes are not updated this frame.
                if (!currProcess.Started)
                {
                    currProcess.OnStart();
                    if (!currProcess.Started)
                    {
                        throw new GameException("The process " + currProcess.ToString()
                                + "did not start up properly, the Running-flag was not set after OnInit was called");
                    }
                }

                // Example: if process A is dead and has follower B in frame N, both are queued; in
                // frame N+1, B is added, A is removed and deleted, and B is started in that same
                // frame's loop.
                if (currProcess.Dead)
                {
                    IProcess follower = currProcess.Follower;
                    if (follower != null)
                    {
                        AttachProcess(follower);
                    }
                    DetachProcess(currProcess);
                }
                else
                {
                    if (currProcess.Enabled)
                    {
                        currProcess.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
                    }
                }
            }
        }



        //
        // Process-management
        //

        private void AttachProcesses()
        {
            // increase process list capacity for one call (instead of multiple growth operations)
            mProcesses.Capacity = mProcesses.Count + mProcessesToAttach.Count;

            int attachCount = mProcessesToAttach.Count;
            for (int i = 0; i < attachCount; i++)
            {
                IProcess currAttach = mProcessesToAttach[i];
                mProcesses.Add(currAttach);
            }
            mProcessesToAttach.Clear();
        }


        private void DetachProcesses()
        {
            int detachCount = mProcessesToDetach.Count;
            for (int i = 0; i < detachCount; i++)
            {
                IProcess currDetach = mProcessesToDetach[i];
                // Remove drops only the first match, so a process queued twice is removed once but
                // still gets OnDelete and the event twice.
                mProcesses.Remove(currDetach);
            }
            // All detached processes are taken out of the active list before any OnDelete runs or
            // any PROCESS_FINISHED event is queued.
            for (int i = 0; i < detachCount; i++)
            {
                IProcess currDetach = mProcessesToDetach[i];

                currDetach.OnDelete();
                GameEngine.Instance.QueueEvent(ProcessEvents.PROCESS_FINISHED, currDetach);
            }
            mProcessesToDetach.Clear();
        }
    }
}
