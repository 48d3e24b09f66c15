using System;
using ClosedCAVE.Actors;
using ClosedCAVE.Player;


namespace ClosedCAVE.Components {
    /// <summary>
    /// Interface for actor components
    /// </summary>
    public interface IComponent : IUpdatable {
        /// <summary>
        /// Settable, so a component can be moved to another actor or given one after Copy.
        /// </summary>
        IActor Actor {
            get;
            set;
        }

        /// <summary>
        /// Component-Type identifier
        /// </summary>
        int CType { get; }

        /// <summary>
        /// Reference to the player-system
        /// </summary>
        PlayerReference PlayerRef {
            get;
            set;
        }
        /// <summary>
        /// OnCreate, OnAdd, OnInit and OnPostInit mirror the actor's own lifecycle calls.
        /// </summary>
        void OnCreate(IGameLogic pGameLogic);
        void OnAdd(IActor pActor);
        void OnInit();
        void OnPostInit();
        void Enable();
        void Disable();
        IComponent Copy();
    }
}
