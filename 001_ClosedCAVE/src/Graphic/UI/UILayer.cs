using ClosedCAVE.Input;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Helper;
using OpenTK.Graphics.OpenGL;


namespace ClosedCAVE.Graphic.UI
{
    /// <summary>
    /// Screen layer for interface drawing that loads the UI camera's projection before each render
    /// and hands update, render and mouse input to the UIRoot set through SetUI.
    /// </summary>
    public class UILayer : ScreenLayer
    {
        private UICamera mCamera;
        private Matrix4F mProjection;
        /// <summary>
        /// class for rendering 3d graphics.
        /// </summary>
        public IGraphics Graphics { get; protected set; }
        public UIRoot Root { get; protected set; }
        public UILayer(int pWidth, int pHeight)
            : base(pWidth, pHeight)
        {
            // Z order 2 and a transparent background let the UI draw over the layers beneath it.
            ZOrder = 2;
            BackgroundColor = System.Drawing.Color.Transparent;
            mCamera = new UICamera(Width, Height);
            // The projection is copied once here because the layer size is fixed at construction.
            mProjection = mCamera.Projection;
        }

        public override void Init()
        {
            base.Init();
            // Graphics comes from the View, so it is only available after base.Init has run.
            Graphics = View.Graphics;

            Show();
        }
        /// <summary>
        /// Sets a UIRoot as the StartRoot and calls OnAdd,OnInit and OnPostInit
        /// </summary>
        /// <param name="pUIRoot">pUIRoot is the StartRoot</param>
        public void SetUI(UIRoot pUIRoot, bool pInit = true)
        {
            Root = pUIRoot;
            pUIRoot.OnAdd(this, null); //initialize elements
            if (pInit)
            {
                pUIRoot.OnInit(); //initialize graphics
                pUIRoot.OnPostInit();
            }
        }




        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
            // Root is null until SetUI is called, so updating or rendering before that throws.
            Root.OnUpdate(pTimeDeltaMs, pTimeElapsedMs); //updates current UI elements/containers
        }
        public override void PreRender()
        {
            base.PreRender();
            GL.MatrixMode(MatrixMode.Projection);
            // The matrix is passed by reference to its first element, so its sixteen floats must
            // lie next to each other in memory.
            GL.LoadMatrix(ref mProjection.M11);
            GL.MatrixMode(MatrixMode.Modelview);
        }

        public override void OnRender()
        {
            Root.Render(this); //render all Childelements based on the root UI element
        }

        public UIElement ProcessMouseInput(MouseInputData pMouse)
        {
            // Window coordinates are converted to layer coordinates before hit testing. The same
            // point is passed as both the relative and the screen-layer position.
            int x = ToScreenLayerX(pMouse.WindowX);
            int y = ToScreenLayerY(pMouse.WindowY);
            return Root.ProcessMouseInput(x, y, x, y, pMouse.LeftPressed, pMouse.MiddlePressed, pMouse.RightPressed, pMouse.Moved);
        }
    }
}
