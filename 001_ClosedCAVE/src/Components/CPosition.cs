using ClosedCAVE.Actors;
using ClosedCAVE.GameObject;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Player;

namespace ClosedCAVE.Components
{
    /// <summary>
    /// Holds the position of its actor. It has no behaviour of its own; other components and the
    /// game read and change Position.
    /// </summary>
    public class CPosition : IComponent
    {
        /// <summary>
        /// The key under which an actor maps this component, e.g. pActor.GetComponent(CPosition.CTYPE).
        /// </summary>
        public static readonly int CTYPE = Component.CTypeFromType(typeof(CPosition));

        #region properties
        public IActor Actor { get; set; }

        public int CType
        {
            get { return CTYPE; }
        }

        public PlayerReference PlayerRef { get; set; }

        public bool Enabled { get; protected set; }

        public Vector3F Position { get; set; }
        #endregion

        public CPosition() : this(Vector3F.ORIGIN)
        { }

        public CPosition(Vector3F pPosition)
        {
            Position = pPosition;
        }

        public void OnCreate(IGameLogic pGameLogic)
        {
        }

        public void OnAdd(IActor pActor)
        {
            this.Actor = pActor;
        }

        public void OnInit()
        {
        }

        public void OnPostInit()
        {
            // Like the actor, the component starts updating once it is post-initialized.
            Enable();
        }

        public void Enable()
        {
            this.Enabled = true;
        }

        public void Disable()
        {
            this.Enabled = false;
        }

        /// <summary>
        /// The copy has the same position but no actor; the actor sets it through OnAdd.
        /// </summary>
        public IComponent Copy()
        {
            return new CPosition(this.Position);
        }

        public void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
        }
    }
}
