using System;
using System.Drawing.Imaging;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.Events;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Game;
using ClosedCAVE.Game.Component;
using ClosedCAVE.Game.Entity;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;
using ClosedCAVE.Input.Mouse;
using ClosedCAVE.Input.Keyboard;
using ClosedCAVE.Loader;
using ClosedCAVE.Process;
using ClosedCAVE.Resources;
using ClosedCAVE.Scene;
using ClosedCAVE.Scene.Camera;
using ClosedCAVE.Scene.Level;
using ClosedCAVE.Scene.Pathing;
using ClosedCAVE.Scene.Script;

namespace ClosedCAVE.Player
{
    /// <summary>
    /// Pairs a display name with a numeric player id; both are set once here and only subclasses
    /// can change them.
    /// </summary>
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
