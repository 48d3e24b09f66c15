/*
 * Declares processes that are updated, started and killed and can name a follower, plus a manager
 * that attaches, detaches and updates them as a list.
 */
using System.Collections.Generic;

using ClosedCAVE;

namespace ClosedCAVE.Process {
    public interface IProcess : IUpdatable {
        void OnStart();
        bool Started { get; }

        bool Dead { get; }

        void Kill();

        IProcess Follower { get; set; }

        void OnDelete();
    }

    public interface IProcessManager : IUpdatable {
        void AttachProcess(IProcess pProcess);
        void DetachProcess(IProcess pProcess);

        List<IProcess> ProcessList { get; }
    }
}
