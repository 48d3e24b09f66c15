/*
 * Holds a position, an ID and components keyed by their integer type, at most one per type.
 * Enable, Disable and OnUpdate pass on to every component in dictionary enumeration order, so
 * components of one object should not depend on running in a set order.
 */
using ClosedCAVE.Helper.Math;
using System.Collections.Generic;

namespace ClosedCAVE.GameObject
{
    public class GameObject
    {
        protected Dictionary<int, Component> mComponents;

        public Vector3F Position { get; protected set; }

        public int ID { get; protected set; }

        /// <summary>
        /// Returns null for a type with no component, the same lookup GetComponent does.
        /// </summary>
        public Component this[int pType]
        {
            get
            {
                if (mComponents.ContainsKey(pType)) return mComponents[pType];
                else return null;
            }
        }

        public virtual void Init()
        {
        }

        public GameObject() : this(new Vector3F(0.0f, 0.0f, 0.0f))
        {
        }

        public GameObject(Vector3F pPosition)
        {
            mComponents = new Dictionary<int, Component>();
            Position = pPosition;
            ID = 0;
        }

        public void SetObjectID(int pObjectId)
        {
            // Only the first non-zero ID sticks and later calls are ignored, while passing 0
            // leaves the object open to a later assignment.
            if (ID == 0) ID = pObjectId;
        }

        public void AddComponent(Component pComponent)
        {
            if (pComponent == null) return;
            // Dictionary.Add throws an ArgumentException if a component with the same CType is
            // already present.
            mComponents.Add(pComponent.CType, pComponent);
        }

        public Component GetComponent(int pCType) 
        {
            if (mComponents.ContainsKey(pCType)) return mComponents[pCType];
            else return null;
        }

        public virtual void Enable() 
        {
            foreach (KeyValuePair<int, Component> entry in mComponents) 
            {
                entry.Value.Enable();
            }
        }

        public virtual void Disable() 
        {
            foreach (KeyValuePair<int, Component> entry in mComponents)
            {
                entry.Value.Disable();
            }
        }

        public virtual void OnUpdate(int pDeltaTime)
        {
            foreach (KeyValuePair<int, Component> entry in mComponents) 
            {
                entry.Value.OnUpdate(pDeltaTime);
            }
        }
    }
}
