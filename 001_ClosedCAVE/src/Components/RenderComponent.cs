using ClosedCAVE.Actors;
using ClosedCAVE.GameObject;
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Player;

namespace ClosedCAVE.Components
{
    /// <summary>
    /// Connects an actor to the scene graph. A game supplies the node through CreateSceneNode;
    /// the node is created and initialized in OnInit, and RENDER_COMPONENT_CREATED then lets the
    /// SceneLayer add it to its root.
    /// </summary>
    public abstract class RenderComponent : IComponent
    {
        /// <summary>
        /// All render components share this key, so an actor has at most one of them.
        /// </summary>
        public static readonly int CTYPE = Component.CTypeFromType(typeof(RenderComponent));

        #region properties
        public IActor Actor { get; set; }

        public int CType
        {
            get { return CTYPE; }
        }

        public PlayerReference PlayerRef { get; set; }

        public bool Enabled { get; protected set; }

        /// <summary>
        /// null until OnInit has run.
        /// </summary>
        public ISceneNode SceneNode { get; protected set; }
        #endregion

        /// <summary>
        /// Creates the node that represents this component in the scene, e.g. a RenderRectNode.
        /// Called in OnInit, when the actor and its other components are known.
        /// </summary>
        protected abstract ISceneNode CreateSceneNode();

        public abstract IComponent Copy();

        public virtual void OnCreate(IGameLogic pGameLogic)
        {
        }

        public virtual void OnAdd(IActor pActor)
        {
            this.Actor = pActor;
        }

        public virtual void OnInit()
        {
            SceneNode = CreateSceneNode();
            SceneNode.Init(this.Actor.ID);
            // queued like ACTOR_CREATED, the SceneLayer adds the node when the queue is processed
            GameEngine.Instance.QueueEvent(ComponentEvents.RENDER_COMPONENT_CREATED, this);
        }

        public virtual void OnPostInit()
        {
            Enable();
        }

        public virtual void Enable()
        {
            this.Enabled = true;
        }

        public virtual void Disable()
        {
            this.Enabled = false;
        }

        /// <summary>
        /// The scene node is updated by the scene itself.
        /// </summary>
        public virtual void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
        }
    }
}
