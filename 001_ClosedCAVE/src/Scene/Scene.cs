using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.GameObject;
using ClosedCAVE.Interface;

namespace ClosedCAVE.Scene
{
    /// <summary>
    /// A screen of the game, held by the SceneManager under its name: it updates and draws its
    /// objects and labels, enables and disables them with itself, and hands the mouse to its
    /// labels. Drawing is 2D, with y pointing down, over the graphics resolution of the settings.
    /// </summary>
    public class Scene
    {
        protected List<UILabel> mLabels;
        protected List<ObjectHandle> mObjects;

        public string SceneName { get; protected set; }

        public bool Enabled { get; protected set; }

        public Scene(string pSceneName)
        {
            SceneName = pSceneName;
            mLabels = new List<UILabel>();
            mObjects = new List<ObjectHandle>();
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnLoad()
        {
        }

        public void AddLabel(UILabel pLabel)
        {
            mLabels.Add(pLabel);
        }

        public void AddObject(ObjectHandle pObject)
        {
            mObjects.Add(pObject);
        }

        public virtual void Enable()
        {
            Enabled = true;
            foreach (UILabel label in mLabels)
                label.Enable();
            foreach (ObjectHandle obj in mObjects)
                obj.Enable();
        }

        public virtual void Disable()
        {
            Enabled = false;
            foreach (UILabel label in mLabels)
                label.Disable();
            foreach (ObjectHandle obj in mObjects)
                obj.Disable();
        }

        public virtual void OnUpdate(int pDeltaTime)
        {
            foreach (ObjectHandle obj in mObjects)
                obj.OnUpdate(pDeltaTime);
        }

        public virtual void OnRender()
        {
            // Graphics.DrawSprite, the labels and the writer draw in pixels of the graphics
            // resolution, from the top left corner, with textures and alpha.
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.Ortho(0, GameEngine.Instance.Settings.GraphicsWidth, GameEngine.Instance.Settings.GraphicsHeight, 0, -1, 1);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.Enable(EnableCap.Texture2D);
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            foreach (ObjectHandle obj in mObjects)
                obj.OnRender();
            foreach (UILabel label in mLabels)
                label.OnRender();
        }

        #region mouse input
        // Coordinates are in the graphics resolution; each label gets them relative to itself.

        public virtual void OnMouseLeftPressed(float pX, float pY)
        {
            foreach (UILabel label in mLabels)
            {
                if (IsInside(label, pX, pY))
                    label.OnMouseLeftPressed(pX - label.X, pY - label.Y);
            }
        }

        public virtual void OnMouseRightPressed(float pX, float pY)
        {
        }

        public virtual void OnMouseMoved(float pX, float pY, int pDeltaX, int pDeltaY)
        {
            // Every label gets the move, so its elements also learn when the mouse has left them.
            foreach (UILabel label in mLabels)
                label.OnMouseMoved(pX - label.X, pY - label.Y);
        }

        public virtual void OnMouseWheelChanged(float pX, float pY, float pWheelPrecise, float pWheelPreciseDelta)
        {
            foreach (UILabel label in mLabels)
            {
                if (IsInside(label, pX, pY))
                    label.OnMouseWheelChanged(pX - label.X, pY - label.Y, pWheelPrecise, pWheelPreciseDelta);
            }
        }

        private static bool IsInside(UILabel pLabel, float pX, float pY)
        {
            return pLabel.X <= pX && pLabel.X + pLabel.Width >= pX
                && pLabel.Y <= pY && pLabel.Y + pLabel.Height >= pY;
        }
        #endregion
    }
}
