/*
 * Holds the state shared by the 2D and 3D cameras: projection, viewport size, near and far planes,
 * position, and a zoom factor that animates over time. ZoomTo and ZoomBy only record a start and
 * an end zoom and start mZoomAnimation. Zoom itself changes in OnUpdate, so the scene must call
 * OnUpdate every frame for a zoom to play out. Subclasses build Projection in Resize and supply
 * ray casting and movement. As a scene node, the camera takes no children, is never picked and
 * draws nothing.
 */
using System;
using ClosedCAVE.Helper.Animation;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;



namespace ClosedCAVE.Graphic.Scene
{
    /// <summary>
    /// 
    /// </summary>
    public abstract class Camera : SceneNode
    {
        private static readonly string TAG = Log.Tag(typeof(Camera));

        /// <summary>
        /// Drives zoom changes; in OnUpdate its Progress picks the point between mZoomOrigin and
        /// mZoomTarget.
        /// </summary>
        private Animation mZoomAnimation;
        private float mZoomOrigin;
        private float mZoomTarget;

        /// <summary>
        /// Built by each subclass's Resize; their CastRay reads its M11 and M22.
        /// </summary>
        private Matrix4F mProjection;
        private int mFullWidth;
        private int mFullHeight;
        private float mZFar;
        private float mZNear;
        /// <summary>
        /// Scale factor that starts at 1; subclasses divide by it when mapping screen points, so
        /// OnUpdate keeps it away from exactly zero.
        /// </summary>
        private float mZoom;
        /// <summary>
        /// Milliseconds of animation per whole unit of zoom change; ZoomTo scales it by the size of
        /// the change.
        /// </summary>
        private int mZoomSpeedMs;
        private Vector4F mPosition;
        /// <summary>
        /// 
        /// </summary>
        public Matrix4F Projection
        {
            get { return mProjection; }
            protected set { mProjection = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public int FullWidth
        {
            get { return mFullWidth; }
            protected set { mFullWidth = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public int FullHeight
        {
            get { return mFullHeight; }
            protected set { mFullHeight = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public float ZFar
        {
            get { return mZFar; }
            protected set { mZFar = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public float ZNear
        {
            get { return mZNear; }
            protected set { mZNear = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public float Zoom
        {
            get { return mZoom; }
            set { mZoom = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public int ZoomSpeedMs
        {
            get { return mZoomSpeedMs; }
            set { mZoomSpeedMs = value; }
        }
        public Vector4F Position
        {
            get { return mPosition; }
            protected set { mPosition = value; }
        }
        /// <summary>
        /// 
        /// </summary>
        protected Camera()
            : base(RenderPass.First)
        {
            mZoomOrigin = 1;
            mZoomTarget = 1;

            mZoomAnimation = new Animation();

            Zoom = 1;
            // With 2000, a zoom from 1 to 2 animates for 2000 ms.
            ZoomSpeedMs = 2000;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        public abstract void Resize(int pWidth, int pHeight);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pScreenLayerX"></param>
        /// <param name="pScreenLayerY"></param>
        /// <param name="pRay"></param>
        /// <returns></returns>
        public abstract PickRay CastRay(int pScreenLayerX, int pScreenLayerY, PickRay pRay = null);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pTarget"></param>
        public abstract void MoveTo(Vector3F pTarget);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pDelta"></param>
        public abstract void MoveBy(Vector3F pDelta);

        /// <summary>
        /// 
        /// </summary>
        public abstract void StopMovementAnimation();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pTargetZoomFactor"></param>
        public void ZoomTo(float pTargetZoomFactor)
        {
            // Starts from the current Zoom, which may be mid-animation, so a new call while
            // zooming carries on from where the previous zoom had reached.
            mZoomOrigin = Zoom;
            mZoomTarget = pTargetZoomFactor;

            var zoomDiff = mZoomTarget - mZoomOrigin;
            // Duration grows with the size of the change: from 1 to 3 at 2000 ms per unit gives |2
            // * 2000| = 4000 ms, and from 3 to 1 gives |-4000| = 4000 ms. The cast truncates
            // before Abs, so a change from 1 to 1.0002 gives 0.4, which becomes 0 ms.
            var duration = Math.Abs((int)(zoomDiff * ZoomSpeedMs));

            mZoomAnimation.Start(duration);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pZoomDelta"></param>
        /// <param name="pMinZoom"></param>
        /// <param name="pMaxZoom"></param>
        public void ZoomBy(float pZoomDelta, float pMinZoom = 1, float pMaxZoom = 10)
        {
            // Clamped into [pMinZoom, pMaxZoom] before animating: a Zoom of 9.5 plus 1 gives 10.5,
            // which is cut to the default maximum of 10. Max is applied before Min, so if pMinZoom
            // exceeds pMaxZoom the result is pMaxZoom.
            float zoomTarget = Zoom + pZoomDelta;
            zoomTarget = Math.Max(zoomTarget, pMinZoom);
            zoomTarget = Math.Min(zoomTarget, pMaxZoom);

            ZoomTo(zoomTarget);
        }

        /// <summary>
        /// Called each frame. Advances the zoom only while the animation runs; otherwise Zoom keeps
        /// its last value.
        /// </summary>
        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
            if (!mZoomAnimation.Finished)
            {
                 mZoomAnimation.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);

                 // Zoom is recomputed each frame from the fixed origin and target rather than
                 // stepped, so frame timing only affects Progress.
                 Zoom = Interpolator.INVCUBED.Interpolate(mZoomOrigin, mZoomTarget, mZoomAnimation.Progress);
                // The subclasses divide their screen-to-normalized mapping by Zoom, so an exact 0
                // is replaced with a small positive value.
                if (Zoom == 0)
                {
                    Zoom = 0.0001f;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pNode"></param>
        public override void AddChildNode(ISceneNode pNode)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pActorID"></param>
        /// <returns></returns>
        public override bool RemoveChildNode(int pActorID)
        {
            // A camera keeps no children, so nothing can be removed.
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pScene"></param>
        /// <param name="pRayCast"></param>
        /// <returns></returns>
        public override bool Pick(SceneLayer pScene, PickRay pRayCast)
        {
            // A camera is never a pick result.
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pScene"></param>
        public override void PreRender(SceneLayer pScene)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pScene"></param>
        public override void Render(SceneLayer pScene)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pScene"></param>
        public override void RenderChildren(SceneLayer pScene)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pScene"></param>
        public override void PostRender(SceneLayer pScene)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pScene"></param>
        public override void OnAdd(SceneLayer pScene)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        public override void OnDelete()
        {
            // Deleting the camera only logs at error level; no state is released.
            Log.e(TAG, "The Scene's camera has been deleted");
        }
    }
}
