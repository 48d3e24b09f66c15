/*
 * Checks the scene camera's movement and matrices, its arrow-key controller, per-resolution actor
 * positions, the scale shader and triangle enumeration. GL work goes through the shared
 * EngineThread fixture's Run. Run executes it on the thread that owns the window's GL context and
 * hands results or filled byte arrays back for the asserts. The controller test also relies on
 * Step running engine updates, so that queued key events reach the controller. The resolution and
 * triangle enumerator tests use no GL and run on the test thread.
 */
using System;
using System.Collections.Generic;
using ClosedCAVE;
using ClosedCAVE.Graphic;
using ClosedCAVE.Graphic.Resolutions;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;
using ClosedCAVE.Scene.Camera;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The 3D scene camera and its arrow-key controller, and the GL helpers, run in the engine's GL
    /// context.
    /// </summary>
    [Collection("Engine")]
    public class CameraAndGLTests
    {
        private readonly EngineThread mEngine;

        public CameraAndGLTests(EngineThread pEngine)
        {
            mEngine = pEngine;
            // Initialises the engine before each test, hiding any earlier window, so the GL
            // context and the event manager the tests use exist.
            mEngine.StartGame();
        }

        /// <summary>
        /// Maps a world point into eye space; TransformPosition treats the vector as a point with w
        /// = 1, so the matrix's translation applies.
        /// </summary>
        private static Vector3 ToView(Vector3F pPoint, Matrix4 pModelView)
        {
            return Vector3.TransformPosition(new Vector3(pPoint.X, pPoint.Y, pPoint.Z), pModelView);
        }

        [Fact]
        public void CameraMovesAlongItsAxesAndKeepsLookingAtItsPoint()
        {
            // Built and moved on the engine thread, and ModelView is called before the asserts
            // read MatrixModelView and MatrixProjection; the camera object itself is returned.
            Camera camera = mEngine.Run(() =>
            {
                Camera c = new Camera();
                c.OnInit();
                c.MoveForward(2);
                c.MoveSidewards(-3);
                c.ModelView();
                return c;
            });

            // Forward 2 moved Z and sidewards -3 moved X, while the look-at point moved with the
            // eye and stays (0, -5, 10) from it.
            Assert.Equal(new Vector3F(-3, 15, 2), camera.Position);
            Assert.Equal(new Vector3F(-3, 10, 12), camera.LookAt);
            // The eye sits at the view origin, the point looked at straight ahead on -Z.
            Assert.True(ToView(camera.Position, camera.MatrixModelView).Length < 1e-4);
            Vector3 lookAt = ToView(camera.LookAt, camera.MatrixModelView);
            // √125 is the length of that offset (0, -5, 10): 0 + 25 + 100.
            Assert.True((lookAt - new Vector3(0, 0, -(float)Math.Sqrt(125))).Length < 1e-4, lookAt.ToString());
            // The 800x600 window's aspect ratio.
            Assert.Equal(800f / 600f, camera.MatrixProjection.M22 / camera.MatrixProjection.M11, 4);
        }

        [Fact]
        public void ControllerMovesTheCameraWhileArrowKeysAreHeld()
        {
            // The camera is made on the test thread and never initialised; only enabling the
            // controller and its updates run on the engine thread.
            Camera camera = new Camera();
            CameraController controller = new CameraController(camera);
            mEngine.Run(() =>
            {
                controller.Enable();
                // Queued rather than triggered, so the Step(20) below runs an engine update that
                // delivers them before the controller's OnUpdate.
                GameEngine.EventManager.QueueEvent(InputEvents.ARROW_KEY_PRESSED.EventType, KeyCode.Up);
                GameEngine.EventManager.QueueEvent(InputEvents.ARROW_KEY_PRESSED.EventType, KeyCode.Left);
            });
            mEngine.Step(20);
            // 100 ms with Up and Left held move the camera to (1, 15, 1).
            mEngine.Run(() => controller.OnUpdate(100));
            Assert.Equal(new Vector3F(1, 15, 1), camera.Position);

            mEngine.Run(() =>
            {
                GameEngine.EventManager.QueueEvent(InputEvents.ARROW_KEY_RELEASED.EventType, KeyCode.Up);
                GameEngine.EventManager.QueueEvent(InputEvents.ARROW_KEY_RELEASED.EventType, KeyCode.Left);
                GameEngine.EventManager.QueueEvent(InputEvents.ARROW_KEY_PRESSED.EventType, KeyCode.Down);
            });
            mEngine.Step(20);
            // Only Down is held now: 50 ms take Z from 1 to 0.5, i.e. 0.01 a millisecond, and X
            // stays 1 because Left was released; LookAt shifts by the same amount.
            mEngine.Run(() => controller.OnUpdate(50));
            Assert.Equal(new Vector3F(1, 15, 0.5f), camera.Position);
            Assert.Equal(new Vector3F(1, 10, 10.5f), camera.LookAt);
        }

        [Fact]
        public void ResolutionsKeepActorPositionsPerScreenShape()
        {
            // Pure data with no GL, so this test runs on the test thread; each resolution stores
            // actor positions by name.
            Resolution4_3 narrow = new Resolution4_3();
            Resolution16_9 wide = new Resolution16_9();

            ResolutionFactory.Instance.Resolution = narrow;
            ResolutionFactory.Instance.Resolution.SetActorPosition("Pfarrer", new Vector3F(1, 2, 0));
            ResolutionFactory.Instance.Resolution = wide;
            ResolutionFactory.Instance.Resolution.SetActorPosition("Pfarrer", new Vector3F(5, 2, 0));
            // A second set on the same resolution replaces the first, while the narrow resolution
            // keeps its own value.
            ResolutionFactory.Instance.Resolution.SetActorPosition("Pfarrer", new Vector3F(6, 2, 0));

            Assert.Same(wide, ResolutionFactory.Instance.Resolution);
            Assert.Equal(new Vector3F(6, 2, 0), wide.GetActorPosition("Pfarrer"));
            Assert.Equal(new Vector3F(1, 2, 0), narrow.GetActorPosition("Pfarrer"));
        }

        [Fact]
        public void ScaleShaderDrawsAVertexBufferAtHalfSize()
        {
            // Filled on the engine thread and only checked after Run has returned.
            byte[] inside = new byte[3], outside = new byte[3];
            mEngine.Run(() =>
            {
                GLVertexBuffer buffer = new GLVertexBuffer();
                buffer.Create();
                // A quad spanning clip space from -1 to 1, drawn as two triangles that share the
                // 0-2 diagonal.
                buffer.BufferVertexData(new[] { new GLVertex(-1, -1, 0), new GLVertex(1, -1, 0),
                                                new GLVertex(1, 1, 0), new GLVertex(-1, 1, 0) });
                buffer.BufferIndexData(new ushort[] { 0, 1, 2, 0, 2, 3 }, BeginMode.Triangles);
                GLScaleShader shader = new GLScaleShader();

                GL.ClearColor(0, 0, 0, 1);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                GL.Disable(EnableCap.Texture2D);
                GL.Disable(EnableCap.Blend);
                GL.EnableClientState(ArrayCap.VertexArray);
                // The shader writes no colour; the compatibility context's fixed fragment stage
                // gives the current one here (Mesa).
                GL.Color3(1f, 0.5f, 0f);
                // The shader is set to half size before the buffer renders and ended by PostRender
                // after it.
                shader.Scale(0.5f);
                buffer.Render();
                shader.PostRender();

                // The full-screen quad halved covers x 200..600 and y 150..450 of the 800x600 window.
                GL.ReadBuffer(ReadBufferMode.Back);
                // (590, 440) lies just inside the corner at (600, 450) and (610, 460) just
                // outside. GL counts y from the bottom, but the halved square is centred, so
                // either way gives the same result.
                GL.ReadPixels(590, 440, 1, 1, PixelFormat.Rgb, PixelType.UnsignedByte, inside);
                GL.ReadPixels(610, 460, 1, 1, PixelFormat.Rgb, PixelType.UnsignedByte, outside);
                shader.Delete();
                buffer.Delete();
            });
            // Green 0.5 becomes 128 as a byte: 0.5 × 255 = 127.5, rounded up.
            Assert.Equal(new byte[] { 255, 128, 0 }, inside);
            Assert.Equal(new byte[] { 0, 0, 0 }, outside);
        }

        /// <summary>
        /// Triangles takes disjoint triples and drops the leftover 10, TriangleStrip slides along
        /// by one index, and TriangleFan keeps the first index and pairs it with each next two.
        /// </summary>
        [Theory]
        [InlineData(BeginMode.Triangles, new ushort[] { 4, 5, 6, 7, 8, 9, 10 }, "4 5 6|7 8 9")]
        [InlineData(BeginMode.TriangleStrip, new ushort[] { 4, 5, 6, 7 }, "4 5 6|5 6 7")]
        [InlineData(BeginMode.TriangleFan, new ushort[] { 4, 5, 6, 7 }, "4 5 6|4 6 7")]
        public void TriangleEnumeratorVisitsEachTriangleOnceAfterReset(BeginMode pMode, ushort[] pIndices, string pTriangles)
        {
            TriangleEnumerator triangles = new TriangleEnumerator();
            triangles.Init(pIndices, pMode);
            // Running to the end first makes Reset's rewinding part of what is checked.
            while (triangles.MoveNext()) { }
            triangles.Reset();

            List<string> visited = new List<string>();
            while (triangles.MoveNext())
                visited.Add(triangles.VertexIndex0 + " " + triangles.VertexIndex1 + " " + triangles.VertexIndex2);
            Assert.Equal(pTriangles, string.Join("|", visited));
        }
    }
}
