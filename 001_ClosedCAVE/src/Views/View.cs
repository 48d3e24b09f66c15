/*
 * Base class for views that enforces a fixed lifecycle: OnCreate sets the ID, OnAttach binds a
 * game logic, OnInit registers for game state changes, and OnPostInit marks the view initialized,
 * then enables and shows it. Each step throws InvalidOperationException when an earlier one has
 * not run, and Enable and Show repeat all the checks, while Disable and Hide check nothing.
 * OnDetach unregisters the listener and clears the lifecycle flags. State change events reach
 * subclasses through the abstract OnStateChanged.
 */
using System;
using ClosedCAVE.Logic;
using ClosedCAVE.Events;
using ClosedCAVE.Player;

namespace ClosedCAVE.Views
{
    public abstract class View : IView, IUpdatable, IRenderable
    {
        /// <summary>
        /// -1 marks a view that has not been through OnCreate, and OnCreate refuses it as an ID.
        /// </summary>
        public const int INVALID_VIEW_ID = -1;
        /// <summary>
        /// Set by OnInit and separate from Initialized, so OnPostInit, Enable and Show can tell
        /// whether OnInit ran before OnPostInit sets Initialized.
        /// </summary>
        private bool mOnInitWasCalled = false;

        public int ID { get; protected set; }
        public PlayerReference PlayerRef { get; set; }

        public bool Attached { get; protected set; }
        public bool Initialized { get; private set; }

        public IGameLogic GameLogic { get; protected set; }

        public bool Enabled { get; protected set; }
        public bool Visible { get; protected set; }

        protected View() 
        {
            ID = INVALID_VIEW_ID;

            Attached = false;
            Initialized = false;
        }

        public void OnCreate(int pViewID)
        {
            // Only -1 is refused; any other ID, including 0 or other negatives, is taken, and a
            // second call overwrites the first.
            if (pViewID == INVALID_VIEW_ID)
            {
                throw new ArgumentException("pViewID is invalid", "pViewID");
            }
            ID = pViewID;
        }

        public virtual void OnAttach(IGameLogic pGameLogic)
        {
            if (pGameLogic == null)
            {
                throw new ArgumentNullException("pGameLogic", "can not set a null GameLogic");
            }

            // OnCreate must have run; GameLogic is set only after both checks pass, so a failed
            // attach leaves the view unattached.
            if (ID == INVALID_VIEW_ID)
            {
                throw new InvalidOperationException("View.OnAttach was called but no valid ViewID was set. " +
                    "It seems that View.OnCreate was not called before."); 
            }

            GameLogic = pGameLogic;
            Attached = true;
        }

        /// <summary>
        /// Overrides must call this base method, since only it sets the flag that OnPostInit,
        /// Enable and Show check.
        /// </summary>
        public virtual void OnInit()
        {
            if (ID == INVALID_VIEW_ID)
            {
                throw new InvalidOperationException("View.OnInit was called but no valid ViewID was set. " +
                    "It seems that View.OnCreate was not called before.");
            }
            if (GameLogic == null)
            {
                throw new InvalidOperationException("View.OnInit was called but no valid GameLogic was set. " +
                    "It seems that View.OnAttach was not called before.");
            }

            // Registered once per OnInit call; OnDetach unregisters it.
            GameEngine.Instance.RegisterEventListener(GameStateEvents.STATE_CHANGED, OnStateChangedDelegate);

            mOnInitWasCalled = true;
        }

        public virtual void OnPostInit()
        {
            if (ID == INVALID_VIEW_ID)
            {
                throw new InvalidOperationException("View.OnPostInit was called but no valid ViewID was set. " +
                    "It seems that View.OnCreate was not called before.");
            }
            if (GameLogic == null)
            {
                throw new InvalidOperationException("View.OnPostInit was called but no valid GameLogic was set. " + 
                    "It seems that View.OnAttach was not called before.");
            }
            if (!mOnInitWasCalled) 
            {
                throw new InvalidOperationException("View.OnPostInit was called but it seems that View.OnInit was not called before.");
            }

            Initialized = true;

            // Initialized is set first because Enable and Show throw without it.
            Enable();
            Show();
        }

        public virtual void OnDetach()
        {
            // Checks GameLogic rather than Attached, and GameLogic is never cleared, so a view
            // detached once can be detached again.
            if (GameLogic == null)
            {
                throw new InvalidOperationException("View.OnDetach was called but no valid GameLogic was set. " +
                    "It seems that View.OnAttach was not called before.");
            }

            // Unregistering only when OnInit ran avoids removing a listener that was never added.
            if (mOnInitWasCalled)
            {
                GameEngine.Instance.RemoveEventListener(GameStateEvents.STATE_CHANGED, OnStateChangedDelegate);
            }

            // GameLogic and ID stay set, so Enable and Show now fail on the Initialized check
            // until OnInit and OnPostInit run again.
            mOnInitWasCalled = false;
            Attached = false;
            Initialized = false;
        }

        public abstract void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs);
        public abstract void OnRender();

        public abstract void OnStateChanged(GameState pOldState, GameState pNewState);

        public void Enable()
        {
            if (ID == INVALID_VIEW_ID)
            {
                throw new InvalidOperationException("View.Enable was called but no valid ViewID was set. " +
                    "It seems that View.OnCreate was not called before.");
            }
            if (GameLogic == null)
            {
                throw new InvalidOperationException("View.Enable was called but no valid GameLogic was set. " +
                    "It seems that View.OnAttach was not called before.");
            }
            if (!mOnInitWasCalled)
            {
                throw new InvalidOperationException("View.Enable was called but it seems that View.OnInit was not called before.");
            }
            if (!Initialized)
            {
                throw new InvalidOperationException("View.Enable was called but it seems that View.OnPostInit was not called before.");
            }

            Enabled = true;
        }

        public void Disable()
        {
            Enabled = false;
        }

        public void Show()
        {
            if (ID == INVALID_VIEW_ID)
            {
                throw new InvalidOperationException("View.Show was called but no valid ViewID was set. " +
                    "It seems that View.OnCreate was not called before.");
            }
            if (GameLogic == null)
            {
                throw new InvalidOperationException("View.Show was called but no valid GameLogic was set. " +
                    "It seems that View.OnAttach was not called before.");
            }
            if (!mOnInitWasCalled)
            {
                throw new InvalidOperationException("View.Show was called but it seems that View.OnInit was not called before.");
            }
            if (!Initialized)
            {
                throw new InvalidOperationException("View.Show was called but it seems that View.OnInit was not called before.");
            }

            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }

        private void OnStateChangedDelegate(int pEventType, object pEventData)
        {
            // A direct cast, so event data of any other type throws InvalidCastException.
            GameStateEventData data = (GameStateEventData) pEventData;
            OnStateChanged(data.OldState, data.NewState);
        }
    }
}
