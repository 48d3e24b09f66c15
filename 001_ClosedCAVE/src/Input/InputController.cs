using ClosedCAVE.Process;
using ClosedCAVE.Views;

namespace ClosedCAVE.Input {
    /// <summary>
    /// Describes the basic input controlle with a humanview
    /// </summary>
    public abstract class InputController : BaseProcess {
        /// <summary>
        /// Input controllers run as processes that are tied to one HumanView.
        /// </summary>
        public HumanView HumanView { get; protected set; }
        public InputController(HumanView pHumanView) {
            HumanView = pHumanView;
        }
    }
}
