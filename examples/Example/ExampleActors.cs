/*
 * The player actor shows as a 300 by 200 orange-red rectangle placed at its position. The
 * rectangle node hands each mouse input to its own MouseProcessor2D, whose five handlers log the
 * event through Logged, and the click handler also counts into Clicks. ProcessMouseInput tells the
 * processor whether the node was hit and returns the node itself whenever the processor reports
 * the input as handled.
 */
using System.Drawing;
using ClosedCAVE.Components;
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;

namespace Example
{
    /// <summary>
    /// The player's look: an orange-red rectangle in the scene, at the actor's position.
    /// </summary>
    public class ExampleRenderComponent : RenderComponent
    {
        protected override ISceneNode CreateSceneNode()
        {
            ExampleRectNode tNode = new ExampleRectNode(this, 300, 200, Color.OrangeRed);
            // The actor must already hold a CPosition: if GetComponent returns null, reading
            // Position throws.
            Vector3F tPosition = ((CPosition)Actor.GetComponent(CPosition.CTYPE)).Position;
            // The transform is only a translation, so the rectangle keeps its size and orientation
            // and sits where the actor was when the node was made.
            tNode.SetToWorldTransform(MatrixFactory.CreateTranslation(tPosition));
            return tNode;
        }

        public override IComponent Copy()
        {
            return new ExampleRenderComponent();
        }
    }

    /// <summary>
    /// A rectangle that logs the mouse entering, leaving, pressing, releasing and clicking on it.
    /// </summary>
    public class ExampleRectNode : RenderRectNode
    {
        private static readonly string TAG = Log.Tag(typeof(ExampleRectNode));

        private readonly MouseProcessor2D mMouse = new MouseProcessor2D();

        public int Clicks { get; private set; }

        public ExampleRectNode(RenderComponent pOwner, float pWidth, float pHeight, Color pColor)
            : base(pOwner, pWidth, pHeight, pColor)
        {
            mMouse.MouseEntered += (m, i, x, y) => Logged("entered", x, y);
            mMouse.MouseLeft += (m, i, x, y) => Logged("left", x, y);
            mMouse.MouseLeftPressed += (m, i, x, y) => Logged("pressed", x, y);
            mMouse.MouseLeftReleased += (m, i, x, y) => Logged("released", x, y);
            mMouse.MouseLeftClicked += (m, i, x, y) => { Clicks++; return Logged("clicked", x, y); };
        }

        private bool Logged(string pWhat, int pScreenLayerX, int pScreenLayerY)
        {
            Log.d(TAG, "actor {0} {1} at {2}, {3}", ActorID, pWhat, pScreenLayerX, pScreenLayerY);
            return true;
        }

        /// <summary>
        /// Without an intersection the mouse has left the node.
        /// </summary>
        public override ISceneNode ProcessMouseInput(Intersection pIntersection, MouseInputData pMouseInputData, int pScreenLayerX, int pScreenLayerY)
        {
            // A null intersection passes false as the hit flag; the result is this node when the
            // processor returns true, else null.
            return mMouse.ProcessMouseInput(pMouseInputData, pIntersection != null, pScreenLayerX, pScreenLayerY) ? this : null;
        }
    }
}
