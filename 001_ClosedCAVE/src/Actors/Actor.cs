using System;
using System.Collections.Generic;

using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Components;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Player;
using ClosedCAVE.Util;

namespace ClosedCAVE.Actors
{
    public class Actor : IActor, IUpdatable
    {
        private static readonly string TAG = Log.Tag(typeof(Actor));

        #region constants
        /// <summary>
        /// Static fields initialize in textual order, and this field is still null while its own
        /// constructor runs, so the sentinel's Parent is null. Parent checks elsewhere compare by
        /// reference against this instance.
        /// </summary>
        public static readonly IActor INVALID_ACTOR = new Actor(0, 0);

        public const int INVALID_ACTOR_ID = 0;
        #endregion

        #region variables
        protected UpdatableList<IActor> mChildren;

        protected UpdatableList<IComponent> mComponents;

        protected SortedDictionary<int, IComponent> mComponentMap;
        #endregion

        #region properties
        public string Name { get; protected set; }

        public int ID { get; protected set; }

        public IGameLogic GameLogic { get; protected set; }

        public IActor Parent { get; set; }

        public bool Enabled { get; protected set; }
        #endregion

        public Actor() : this(1, 4)
        { }

        protected bool mOnInitWasCalled = false;
        public Actor(int pChildrenCapacity, int pComponentCapacity)
        {
            ID = INVALID_ACTOR_ID;
            // INVALID_ACTOR marks "no parent yet". OnInit and OnPostInit throw until OnAdd has
            // replaced it, so even a root actor needs OnAdd with some other parent.
            Parent = INVALID_ACTOR;
            mChildren = new UpdatableList<IActor>(pChildrenCapacity, pChildrenCapacity, 1);
            // Parents are linked when the list actually inserts a child, not when AddChild is
            // called, so a deferred child keeps its previous Parent until then.
            mChildren.ItemAdded += OnChildAddedDelegate;
            mComponents = new UpdatableList<IComponent>(pComponentCapacity, pComponentCapacity, 1);
            mComponents.ItemAdded += OnComponentAddedDelegate;
            mComponentMap = new SortedDictionary<int, IComponent>();
        }

        /// <summary>
        /// Exclusively called by the Factory to create this actor
        /// </summary>
        public void OnCreate(IGameLogic pGameLogic, int pActorID, string pName)
        {
            if (pGameLogic == null)
            {
                throw new ArgumentNullException(
                    "pGameLogic",
                    "can not set a null GameLogic"
                );
            }
            // ID 0 is reserved for INVALID_ACTOR. An empty name is allowed; only null is rejected.
            if (pActorID == INVALID_ACTOR_ID)
            {
                throw new ArgumentException(
                    "pActorID is invalid",
                    "pActorID"
                );
            }
            if (pName == null)
            {
                throw new ArgumentNullException(
                    "pName",
                    "can not set a null name"
                );
            }
            this.GameLogic = pGameLogic;
            this.ID = pActorID;
            this.Name = pName;
        }

        /// <summary>
        /// Exclusively called by an actor to link this Actor with its Parent
        /// </summary>
        /// <param name="pParent"></param>
        public void OnAdd (IActor pParent)
        {
            //verify that our fields have been set via OnCreate
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException(
                    "Actor.OnAdd was called but no valid GameLogic was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.ID == INVALID_ACTOR_ID)
            {
                throw new InvalidOperationException(
                    "Actor.OnAdd was called but no valid ID was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.Name == null)
            {
                throw new InvalidOperationException(
                    "Actor.OnAdd was called but no valid Name was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            this.Parent = pParent;
        }

        public virtual void OnInit ()
        {
            //verify that our fields have been set via OnCreate
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException(
                    "Actor.Init was called but no valid GameLogic was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.ID == INVALID_ACTOR_ID)
            {
                throw new InvalidOperationException(
                    "Actor.Init was called but no valid ID was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.Name == null)
            {
                throw new InvalidOperationException(
                    "Actor.Init was called but no valid Name was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            //verify that our fields have been set via OnAdd
            if (this.Parent == INVALID_ACTOR)
            {
                throw new InvalidOperationException(
                    "Actor.Init was called but no valid Parent was set. " +
                    "It seems that Actor.OnAdd was not called before."
                );
            }
            // OnInit() calls may introduce new childs and components
            // thus execute all current child and component lists
            // also, we add and remove them "immediately", so we can not just
            // call a single loop until both lists are empty
            mComponents.AddItems();
            mComponents.RemoveItems();
            //we have to call OnInit() for all our components first
            foreach (IComponent vComponent in mComponents)
            {
                // Components of this actor are initialized before ACTOR_CREATED is queued and
                // before any child. For a parent P with child C the order is P's components, P's
                // event, then C's components and C's event.
                vComponent.OnInit();
            }
            // same as above
            mChildren.AddItems();
            mChildren.RemoveItems();
            //queue the event, so all gui-stuff caches (etc) get notified
            GameEngine.Instance.QueueEvent(Logic.GameLogicEvents.ACTOR_CREATED, this);
            //then calle OnInit() for our childs
            //(the tree will be initialized depth-first)
            foreach (IActor vChild in mChildren)
            {
                vChild.OnInit();
            }
            // Set only after every component and child has finished OnInit. If one of them throws,
            // the flag stays false and OnPostInit refuses to run.
            mOnInitWasCalled = true;
        }

        public virtual void OnPostInit ()
        {
            // verify that we have also been initialized
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException(
                    "Actor.OnPostInit was called but no valid GameLogic was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.ID == INVALID_ACTOR_ID)
            {
                throw new InvalidOperationException(
                    "Actor.OnPostInit was called but no valid ID was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.Name == null)
            {
                throw new InvalidOperationException(
                    "Actor.OnPostInit was called but no valid Name was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.Parent == INVALID_ACTOR)
            {
                throw new InvalidOperationException(
                    "Actor.OnPostInit was called but no valid Parent was set. " +
                    "It seems that Actor.OnAdd was not called before."
                );
            }
            if (!mOnInitWasCalled)
            {
                throw new InvalidOperationException(
                    "Actor.OnPostInit was called but it seems that Actor.OnInit was not called before."
                );
            }
            // we have to call OnPostInit() for all our components first
            foreach (IComponent vComponent in mComponents)
            {
                vComponent.OnPostInit();
            }
            // then call OnPostInit() for our childs
            // (the tree will be initialized depth-first)
            foreach (IActor vChild in mChildren)
            {
                vChild.OnPostInit();
            }
            // Enabled becomes true only after the whole subtree has post-initialized, and OnUpdate
            // throws until then.
            this.Enabled = true;
        }

        public virtual void SetPlayerRefForComponents (PlayerReference pPlayerRef)
        {
            foreach (IComponent vComponent in mComponents)
            {
                // Only this actor's current components get the reference; children are not
                // visited.
                vComponent.PlayerRef = pPlayerRef;
            }
        }

        public void AddChild(IActor pChild, bool pAddImmediately=false)
        {
            if (pChild == null)
            {
                throw new ArgumentNullException ("pChild", "can not add a null child");
            }
            // Only direct self-parenting is rejected, by reference. The same child added twice, or
            // a longer cycle, is not checked here.
            if (this == pChild)
            {
                throw new ArgumentException ("An Actor is not allowed to be its own child", "pChild");
            }
            //verify that our fields have been set via OnCreate
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException(
                    "Actor.AddChild was called but no valid GameLogic was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.ID == INVALID_ACTOR_ID)
            {
                throw new InvalidOperationException(
                    "Actor.AddChild was called but no valid ID was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.Name == null)
            {
                throw new InvalidOperationException(
                    "Actor.AddChild was called but no valid Name was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (pAddImmediately)
            {
                mChildren.AddImmediately(pChild);
            }
            else
            {
                mChildren.Add(pChild);
            }
        }

        /// <summary>
        /// When the mChildren list is updated and executes its
        /// item-insertions, this class is informed by an event so
        /// that it can call IActor.OnAdd() to inform them, that
        /// their parent is us.
        /// </summary>
        /// <param name="pChild"></param>
        protected void OnChildAddedDelegate(IActor pChild)
        {
            pChild.OnAdd(this);
        }

        public virtual void AddComponent(IComponent pComponent, bool pAddImmediately)
        {
            if (pComponent == null)
            {
                throw new ArgumentNullException (
                    "pComponent",
                    "can not add a null Component"
                );
            }
            // HasComponent only sees components whose insertion has already run. With deferred
            // adds, a second component of the same type passes this check, and mComponentMap.Add
            // then throws ArgumentException when the list inserts it.
            if (HasComponent(pComponent.CType))
            {
                throw new ArgumentException (
                    "Duplicate component types are not allowed",
                    "pComponent"
                );
            }
            //verify that our fields have been set via OnCreate
            if (this.GameLogic == null)
            {
                throw new InvalidOperationException(
                    "Actor.AddComponent was called but no valid GameLogic was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.ID == INVALID_ACTOR_ID)
            {
                throw new InvalidOperationException(
                    "Actor.AddComponent was called but no valid ID was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (this.Name == null)
            {
                throw new InvalidOperationException(
                    "Actor.AddComponent was called but no valid Name was set. " +
                    "It seems that Actor.OnCreate was not called before."
                );
            }
            if (pAddImmediately)
            {
                mComponents.AddImmediately(pComponent);
            }
            else
            {
                mComponents.Add(pComponent);
            }
        }

        /// <summary>
        /// When our components list is updated and they are added, we
        /// need to add them to the component-map as well, and inform
        /// the component that it has been added to an actor.
        /// </summary>
        /// <param name="pComponent"></param>
        protected void OnComponentAddedDelegate(IComponent pComponent)
        {
            // The map is keyed by CType, so at most one component per type is reachable through
            // GetComponent.
            mComponentMap.Add(pComponent.CType, pComponent);
            pComponent.OnAdd(this);
        }

        public virtual IComponent GetComponent (int pCType)
        {
            IComponent vComponent;
            // Leaves vComponent null when the type is not mapped, so callers get null rather than
            // an exception.
            mComponentMap.TryGetValue(pCType, out vComponent);
            return vComponent;
        }

        public virtual bool RemoveComponent(int pCType)
        {
            IComponent vComponent = GetComponent(pCType);
            if (vComponent != null)
            {
                // Unmapped at once; the list drops it with its next update.
                mComponentMap.Remove(pCType);
                mComponents.Remove(vComponent);
                return true;
            }
            return false;
        }

        public virtual bool HasComponent(int pCType)
        {
            return mComponentMap.ContainsKey(pCType);
        }

        public virtual void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
            if (!this.Enabled)
            {
                throw new InvalidOperationException(
                    "Actor.OnUpdate was called but it seems that Actor.OnPostInit was not called before."
                );
            }
            //update our own components first
            mComponents.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
            //then update our childs
            //childs will be updated depth-first
            mChildren.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
        }

        public IActor GetFirstByName(string pName)
        {
            // Pre-order search: this actor first, then each child subtree in list order. Names
            // compare ordinally and case-sensitively.
            if (this.Name == pName)
            {
                return this;
            }
            else
            {
                foreach (IActor vChild in mChildren)
                {
                    IActor vFound = vChild.GetFirstByName(pName);
                    if (vFound != null)
                    {
                        return vFound;
                    }
                }
            }
            return null;
        }

        public virtual IActor Copy()
        {
            // The copy gets a new ID from the logic's factory. Copies of the children are added as
            // the factory adds children, linked to the copy when its OnInit runs; the copy itself
            // gets no parent through OnAdd, so it cannot be initialized until it is added somewhere.
            IActor vActor = this.GameLogic.ActorFactory.CreateActor(this.Name);
            foreach (IComponent vComponent in mComponents)
            {
                IComponent vComponentCopy = vComponent.Copy();
                vComponentCopy.OnCreate(this.GameLogic);
                vActor.AddComponent(vComponentCopy, true);
            }
            foreach (IActor vChild in mChildren)
            {
                vActor.AddChild(vChild.Copy());
            }
            return vActor;
        }

        public override string ToString ()
        {
            return String.Format("Actor[{0}]: {1}",
                                 this.ID,
                                 this.Name);
        }

        public override int GetHashCode ()
        {
            // OnCreate changes ID, so an actor put into a hash-based collection before OnCreate is
            // filed under hash 0 and is not found afterwards.
            return this.ID;
        }

        public override bool Equals (object pOther)
        {
            if (pOther == this)
            {
                return true;
            }
            else if (pOther == null)
            {
                return false;
            }
            else
            {
                // Any IActor with the same ID counts as equal, including one of another class or a
                // copy.
                if (pOther is IActor)
                {
                    IActor vOther = (IActor)pOther;
                    if (this.ID == vOther.ID)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
