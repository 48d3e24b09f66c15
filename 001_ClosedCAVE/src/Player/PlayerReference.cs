/*
 * Holds a player's display name and numeric ID, both given to the constructor; the setters are
 * protected, so only this class or a subclass can change them later.
 */
using System;
using System.Drawing.Imaging;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.Events;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;
using ClosedCAVE.Process;
using ClosedCAVE.Resources;
using ClosedCAVE.Scene;
using ClosedCAVE.Scene.Camera;

namespace ClosedCAVE.Player
{
    public class PlayerReference
    {
        public String Name { get; protected set; }
        public int PlayerID { get; protected set; }

        public PlayerReference(String pName, int pPlayerID)
        {
            Name = pName;
            PlayerID = pPlayerID;
        }
    }
}
