/*
 * Base for components that report an integer type code, carry a player reference and an enabled
 * flag, and receive a per-update call. Type codes come from hashing a name.
 */
using System;
using ClosedCAVE.Helper;
using ClosedCAVE.Player;

namespace ClosedCAVE.GameObject
{
    public abstract class Component
    {
        public abstract int CType { get; }

        public static int CTypeFromName(string pName)
        {
            return SimpleHash.FromString(pName);
        }

        /// <summary>
        /// Hashes only the simple type name, so two types with the same name in different
        /// namespaces get the same code.
        /// </summary>
        public static int CTypeFromType(Type pType)
        {
            return CTypeFromName(pType.Name);
        }

        PlayerReference mPlayerRef;
        public PlayerReference PlayerRef { get { return mPlayerRef; } protected set { mPlayerRef = value; } }

        bool mEnabled;
        public bool Enabled { get { return mEnabled; } protected set { mEnabled = value; } }

        public virtual void Enable()
        {
            Enabled = true;
        }

        public virtual void Disable()
        {
            Enabled = false;
        }

        public virtual void OnUpdate(int pDeltaTime)
        {
        }


    }

}
