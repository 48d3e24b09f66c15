/*
 * Exercises the engine's scene graph. It covers camera projection and pick-ray maths, the order of
 * ray hits, the matrix stack mirrored into OpenGL, and 2D drawing through IGraphics. It also
 * checks the Example program's player node seen and clicked on screen. Pure maths tests build
 * cameras and nodes directly. GL work runs inside mEngine.Run after StartExample, and screen
 * checks read pixels or send real mouse events through xdotool. The constructor starts nothing, so
 * each test that needs the engine calls StartExample itself.
 */
using System.Drawing;
using System.Threading;
using ClosedCAVE;
using ClosedCAVE.Components;
using ClosedCAVE.Graphic;
using ClosedCAVE.Graphic.Scene;
using ClosedCAVE.Helper.Math;
using Example;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The scene graph of a human view: camera maths, picking, the matrix stack, 2D drawing, and the
    /// example's player shown and clicked in its scene.
    /// </summary>
    [Collection("Engine")]
    public class SceneTests
    {
        private readonly EngineThread mEngine;

        public SceneTests(EngineThread pEngine)
        {
            mEngine = pEngine;
        }

        /// <summary>
        /// W = 1 makes the vector a point, so the translation parts of the transforms apply to it.
        /// </summary>
        private static Vector4F Point(float pX, float pY, float pZ)
        {
            return new Vector4F(pX, pY, pZ, 1);
        }

        [Fact]
        public void TheCamerasProjectAndUnprojectAWorldPoint()
        {
            // 2D: moved and zoomed, a point lands on the layer pixel whose pick ray finds it again.
            var camera2D = new Camera2D(800, 600);
            // The update runs before the projection is read; the expected numbers below assume the
            // move and the zoom have fully taken effect.
            camera2D.MoveBy(new Vector3F(100, 50, 0));
            camera2D.ZoomTo(2);
            camera2D.OnUpdate(5000, 5000);
            Matrix4F projection = camera2D.Projection;
            // The projection is scaled by Zoom on its x and y scale entries so the clip point
            // reflects the zoom.
            projection.M11 *= camera2D.Zoom;
            projection.M22 *= camera2D.Zoom;
            Vector4F clip = VectorMath.Transform(VectorMath.Transform(Point(130, 80, 10), camera2D.GetFromWorldTransform()), projection);
            // Consistent with a trace: (130,80) minus the camera's (100,50) is (30,30), doubled by
            // zoom 2 to 60 pixels off the centre, giving 400 + 60 = 460 and 300 + 60 = 360.
            Assert.Equal(460, (clip.X / clip.W + 1) / 2 * 800, 3);
            Assert.Equal(360, (clip.Y / clip.W + 1) / 2 * 600, 3);
            // The ray's origin, taken back to world space, must land on (130,80) again.
            Vector4F picked = VectorMath.Transform(camera2D.CastRay(460, 360).Origin, camera2D.GetToWorldTransform());
            Assert.Equal(130, picked.X, 3);
            Assert.Equal(80, picked.Y, 3);

            // 3D: 1500 above the origin looking at it, a point lies inside the frustum and comes back.
            var camera3D = new Camera3D(800, 600);
            camera3D.MoveBy(new Vector3F(-1300, -550, 1515));
            camera3D.LookAt(new OpenTK.Vector3(0, 0, 0));
            // After LookAt the world origin must project to NDC (0,0), the centre of the view.
            Vector4F centre = VectorMath.Transform(VectorMath.Transform(Point(0, 0, 0), camera3D.GetFromWorldTransform()), camera3D.Projection);
            Assert.Equal(0, centre.X / centre.W, 4);
            Assert.Equal(0, centre.Y / centre.W, 4);
            clip = VectorMath.Transform(VectorMath.Transform(Point(100, 40, 10), camera3D.GetFromWorldTransform()), camera3D.Projection);
            // A depth between -1 and 1 after the divide by W means the point lies between the near
            // and far planes.
            Assert.InRange(clip.Z / clip.W, -1, 1);
            // Inverting the projection, then applying the to-world transform and dividing by W,
            // recovers the original point.
            Vector4F back = VectorMath.Transform(VectorMath.Transform(clip, MatrixMath.Invert(camera3D.Projection)), camera3D.GetToWorldTransform());
            Assert.Equal(100, back.X / back.W, 2);
            Assert.Equal(40, back.Y / back.W, 2);
            Assert.Equal(10, back.Z / back.W, 2);

            // An animated move ends with the camera where its position went.
            camera3D.MoveTo(new Vector3F(800, 600, 0));
            camera3D.OnUpdate(3000, 3000);
            // The camera-space origin taken to world space is the eye, which must equal Position.
            Vector4F eye = VectorMath.Transform(Point(0, 0, 0), camera3D.GetToWorldTransform());
            Assert.Equal(camera3D.Position.X, eye.X, 3);
            Assert.Equal(camera3D.Position.Y, eye.Y, 3);
        }

        [Fact]
        public void RayHitsComeNearestFirstANewPickDropsTheOldOnesAndChildrenArePickedInTheirParentsSpace()
        {
            var camera = new Camera2D(800, 600);
            var scene = new SceneLayer(800, 600, Color.Black, camera);
            ushort[] indices = { 0, 1, 2 };
            ISceneNode back = new RootNode(), middle = new RootNode(), front = new RootNode();
            PickRay ray = camera.CastRay(400, 300);
            // Triangles around the ray at depths 5, 20 and 10; a larger Z lies nearer the viewer.
            ray.Pick(scene, Triangle(5), indices, BeginMode.Triangles, back);
            ray.Pick(scene, Triangle(20), indices, BeginMode.Triangles, front);
            ray.Pick(scene, Triangle(10), indices, BeginMode.Triangles, middle);
            // The triangle shifted 500 to the right spans x 490 to 510 and misses the centre ray,
            // so Pick returns false and adds no hit.
            Assert.False(ray.Pick(scene, Triangle(10, 500), indices, BeginMode.Triangles, back));
            ray.Intersections.SortByDistance();
            // Sorted nearest first: front at depth 20, then middle at 10, then back at 5.
            Assert.Equal(new[] { front, middle, back }, new[] { ray.Intersections[0].SceneNode, ray.Intersections[1].SceneNode, ray.Intersections[2].SceneNode });

            // Casting again into the same ray object drops the earlier hits, leaving only the new
            // one.
            camera.CastRay(400, 300, ray);
            ray.Pick(scene, Triangle(5), indices, BeginMode.Triangles, back);
            ray.Intersections.SortByDistance();
            Assert.Equal(1, ray.Intersections.Count);
            Assert.Same(back, ray.Intersections[0].SceneNode);

            // A child at the origin of its parent, which sits 300 right of the centre; the ray passes
            // through both.
            var owner = new ExampleRenderComponent { Actor = new ClosedCAVE.Actors.Actor() };
            var parent = new RenderRectNode(owner, 100, 100, Color.Red);
            var child = new RenderRectNode(owner, 50, 50, Color.Blue);
            // The parent sits 300 right and 10 deep in world space; the child gets no transform of
            // its own, so it lies at the parent's origin.
            parent.SetToWorldTransform(MatrixFactory.CreateTranslation(300, 0, 10));
            parent.AddChildNode(child);
            child.Show();
            mEngine.StartExample();
            // Pixel x 710 is 310 right of the centre 400 and y 320 is 20 off it, a point that must
            // fall inside both rectangles for two hits.
            camera.CastRay(710, 320, ray);
            Assert.True(mEngine.Run(() => parent.Pick(scene, ray)));
            Assert.Equal(2, ray.Intersections.Count);
            Assert.NotEqual(-1, ray.Intersections.FindIndexOfSceneNode(child));
        }

        /// <summary>
        /// A triangle 20 wide and 20 high around x = pX at depth pZ; with pX 0 it encloses the ray
        /// through the view centre.
        /// </summary>
        private static GLVertex[] Triangle(float pZ, float pX = 0)
        {
            return new[] { new GLVertex(pX - 10, -10, pZ), new GLVertex(pX + 10, -10, pZ), new GLVertex(pX, 10, pZ) };
        }

        [Fact]
        public void PoppingAMatrixLoadsTheParentIntoGL()
        {
            mEngine.StartExample();
            mEngine.Run(() =>
            {
                var scene = new SceneLayer(800, 600, Color.Black, new Camera2D(800, 600));
                Matrix4F parent = MatrixFactory.CreateTranslation(1, 2, 3);
                Matrix4F child = MatrixFactory.CreateTranslation(10, 20, 30);
                // Modelview is selected so that PushAndSetMatrix writes the matrix that
                // Translation reads back.
                GL.MatrixMode(MatrixMode.Modelview);
                scene.PushAndSetMatrix(ref parent);
                scene.PushAndSetMatrix(ref child);
                // The child's translation is combined with the parent's: 1 + 10, 2 + 20, 3 + 30.
                Assert.Equal(new float[] { 11, 22, 33 }, Translation());

                scene.PopMatrix();
                Assert.Equal(new float[] { 1, 2, 3 }, Translation());
                // M43 holds the z translation, 3 for the parent now on top.
                Assert.Equal(3, scene.GetTopMatrix().M43);
                scene.PopMatrix();
                Assert.Equal(new float[] { 0, 0, 0 }, Translation());
            });
        }

        private static float[] Translation()
        {
            // GL returns the matrix in column order, so elements 12, 13 and 14 are the x, y and z
            // translation.
            float[] m = new float[16];
            GL.GetFloat(GetPName.ModelviewMatrix, m);
            return new[] { m[12], m[13], m[14] };
        }

        private ExampleView RunExample()
        {
            // Steps long enough for the example's views to exist, then takes the first view.
            mEngine.StartExample();
            mEngine.Step(1500);
            return (ExampleView)GameEngine.Instance.GameLogic.Views.Items[0];
        }

        [Fact]
        public void SpritesRectanglesAndLinesAreDrawnInTheirColours()
        {
            IGraphics graphics = RunExample().Graphics;
            mEngine.Run(() =>
            {
                graphics.BeforRenderFrame();
                // A 1024 by 768 viewport with an Ortho whose top is 0 and bottom 768 puts y
                // downwards, so drawing coordinates match the window pixels Pixel reads.
                GL.Viewport(0, 0, 1024, 768);
                GL.Scissor(0, 0, 1024, 768);
                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();
                GL.Ortho(0, 1024, 768, 0, -100, 100);
                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadIdentity();
                // An opaque glyph cell; then an invisible sprite, which must not hide the rectangle.
                graphics.Write("a", 700, 300, 10, "white_px", 50, Color.Gold);
                graphics.DrawSprite("white_px.png", 100, 100, 20, 100, 100, Color.Transparent);
                graphics.DrawRect(100, 100, 200, 200, 10, Color.Gold);
                graphics.DrawLine(300, 150.5f, 500, 150.5f, 10, Color.Red);
                // Uncoloured, after the coloured calls have restored the drawing colour.
                graphics.DrawSprite("logo.png", 600, 100, 10, 100, 100);
            });
            // (150,150) lies inside the gold rectangle from 100 to 200; the transparent sprite
            // drawn there first at depth 20 did not cover it.
            Assert.Equal(Color.Gold.ToArgb(), mEngine.Pixel(150, 150).ToArgb());
            // (720,320) lies inside the glyph cell written at (700,300) with size 50.
            Assert.Equal(Color.Gold.ToArgb(), mEngine.Pixel(720, 320).ToArgb());
            // (490,150) lies on the 10-wide line from x 300 to 500 at y 150.5.
            Assert.Equal(Color.Red.ToArgb(), mEngine.Pixel(490, 150).ToArgb());
            // (650,150) lies inside the logo sprite drawn at 600 to 700 and 100 to 200.
            Assert.Equal(Color.FromArgb(26, 58, 107).ToArgb(), mEngine.Pixel(650, 150).ToArgb());
        }

        [Fact]
        public void ThePlayersRenderComponentShowsUnderEachCamera()
        {
            RunExample();
            mEngine.Step(20);
            // The player sits at (-200, 0) of a 1280x1024 layer drawn 960x768 in the middle of the
            // window: under the 2D camera left of the centre, under the 3D camera at it.
            Assert.Equal(Color.OrangeRed.ToArgb(), mEngine.Pixel(362, 384).ToArgb());
            Assert.Equal(Color.SteelBlue.ToArgb(), mEngine.Pixel(512, 600).ToArgb());

            // The "c" key switches to the other camera, under which the player is drawn at the
            // window centre.
            mEngine.Press("c");
            Assert.Equal(Color.OrangeRed.ToArgb(), mEngine.Pixel(512, 384).ToArgb());
        }

        [Fact]
        public void AClickReachesTheNodeUnderTheMouse()
        {
            RunExample();
            // FindActor runs on the engine thread; the render component's scene node is the
            // ExampleRectNode whose Clicks count is checked.
            var render = (RenderComponent)mEngine.Run(() => GameEngine.Instance.GameLogic.FindActor("Player")).GetComponent(RenderComponent.CTYPE);
            var node = (ExampleRectNode)render.SceneNode;

            // (362,384) is where the player was drawn under the 2D camera; (700,600) misses it, so
            // the count stays 1.
            Click(362, 384);
            Assert.Equal(1, node.Clicks);
            Click(700, 600);
            Assert.Equal(1, node.Clicks);
        }

        /// <summary>
        /// Moves the mouse, waits, and steps so the engine sees the pointer at the spot. Then it
        /// clicks, waits and steps again so the click is handled there.
        /// </summary>
        private void Click(int pX, int pY)
        {
            EngineThread.Xdotool("mousemove " + pX + " " + pY);
            Thread.Sleep(100);
            mEngine.Step(40);
            EngineThread.Xdotool("click 1");
            Thread.Sleep(100);
            mEngine.Step(40);
        }
    }
}
