using System;
using ClosedCAVE.Components;
using ClosedCAVE.Player;

namespace ClosedCAVE.Actors {
    /// <summary>
    /// The Actor interface to represent entities in the game world
    /// </summary>
	public interface IActor : IUpdatable {
        #region interface
        /// <summary>
        /// The logic this actor was created for.
        /// </summary>
        IGameLogic GameLogic { get; }
        IActor Parent { get; set; }
        int ID { get; }
        string Name { get; }

        /// <summary>
        /// The ID and name are given at creation; Copy yields a different ID.
        /// </summary>
        void OnCreate(IGameLogic pGameLogic, int pActorID, string pName);
        void OnAdd(IActor pParent);
        void OnInit();
        void OnPostInit();
        // Children are added to the scene-graph as nodes
        void AddChild(IActor pChild, bool pAddImmediately = false);

        /*
            This function sets the player reference for all components of an actor 
        */
        void SetPlayerRefForComponents(PlayerReference pPlayerRef);

        // Creates a deep copy of an actor with all children and components
        // The copy has a different id -> you may want to use OnCreate(...) and give a new name again
        // !!! The Children have no parent -> you often in have to call OnInit manually or use something like AddChild(IActor pChild, true) !!!
        IActor Copy();


        // Methods for Components

        void AddComponent(IComponent component, bool pAddImmediately = false);
        /// <summary>
        /// Looks up an actor by name, not a component.
        /// </summary>
        IActor GetFirstByName(string pName);

        // Component-Type dependent methods
        bool HasComponent(int pCType);
        /// <summary>
        /// Components are keyed by a component-type int, the value IComponent.CType exposes.
        /// </summary>
        IComponent GetComponent(int pCType);
        bool RemoveComponent(int pCType);
        #endregion
    }
}
