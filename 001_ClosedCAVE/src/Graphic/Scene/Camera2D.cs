/*
 * Orthographic camera that pans in the XY plane. Resize builds a projection centred on the origin
 * from the viewport size. CastRay and MoveTo turn screen pixels into normalized coordinates,
 * divided by the projection scale and Zoom. MoveBy applies a translation at once, while MoveTo
 * animates toward a target that OnUpdate interpolates. Both rebuild the to-world transform and its
 * inverse from Position.
 */
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Helper.Animation;
using ClosedCAVE.Helper.Logging;
using System;
using OpenTK;

namespace ClosedCAVE.Graphic.Scene
{
    /// <summary>
    /// 
    /// </summary>
    public class Camera2D : Camera
    {
        private static readonly string TAG = Log.Tag(typeof(Camera2D));

        private PickRay2D mPickRay;

        private Animation mMoveAnimation;
        private Vector4F mMoveOrigin;
        private Vector4F mMoveTarget;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pFullWidth"></param>
        /// <param name="pFullHeight"></param>
        public Camera2D(int pFullWidth, int pFullHeight) 
        {
            mPickRay = new PickRay2D(20);

            mMoveAnimation = new Animation();

            // ZNear and ZFar must be set before Resize, which reads them into the projection.
            ZNear = -100;

            ZFar = 0;
            Resize(pFullWidth, pFullHeight);


            // Starts with no translation, so camera space equals world space.
            SetToWorldTransform(Matrix4F.Identity, Matrix4F.Identity);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pFullWidth"></param>
        /// <param name="pFullHeight"></param>
        public override void Resize(int pFullWidth, int pFullHeight)
        {
            FullWidth = pFullWidth;
            FullHeight = pFullHeight;

            // Integer halves: a 1920 x 1080 view gives bounds -960..960 and -540..540, and an odd
            // width of 1001 gives -500..500.
            int halfWidth = FullWidth / 2;
            int halfHeight = FullHeight / 2;

            Projection = MatrixFactory.CreateOrthographicProjection(-halfWidth, halfWidth, -halfHeight, halfHeight, ZNear, ZFar);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pScreenLayerX"></param>
        /// <param name="pScreenLayerY"></param>
        /// <param name="pRay"></param>
        /// <returns></returns>
        public override PickRay CastRay(int pScreenLayerX, int pScreenLayerY, PickRay pRay = null)
        {
            // A caller can pass a ray to reuse; otherwise a new one is allocated on each call.
            if (pRay == null)
            {
                pRay = new PickRay2D(20);
            }
            // Invert using the Projection Matrix

            var normalizedX = (2f * pScreenLayerX / FullWidth - 1) / (Projection.M11 * Zoom);
            // Before the division, pixel 0 maps to -1 and pixel FullWidth to +1, so the centre
            // pixel gives 0 at any zoom. Y is not flipped: screen row 0 gives the negative end.
            var normalizedY = (2f * pScreenLayerY / FullHeight - 1) / (Projection.M22 * Zoom);

            pRay.Init(normalizedX, normalizedY);
            return pRay;
        }
        public override void MoveTo(Vector3F pTarget)
        {
            mMoveOrigin = Position;

            // The target arrives in screen pixels and is converted as in CastRay. W = 1 makes the
            // transform below apply its translation to the point.
            mMoveTarget.X = ToNormalizedX(pTarget.X);
            mMoveTarget.Y = ToNormalizedY(pTarget.Y);
            mMoveTarget.Z = pTarget.Z;
            mMoveTarget.W = 1f;

            mMoveTarget = VectorMath.Transform(mMoveTarget, GetToWorldTransform());

            // Every move takes 2000 ms, whatever the distance.
            mMoveAnimation.Start(2000);
        }
        public override void MoveBy(Vector3F pDelta)
        {
            // Takes effect immediately and only in X and Y; a move animation that is still running
            // overwrites Position on its next OnUpdate.
            Position = new Vector4F(Position.X + pDelta.X, Position.Y + pDelta.Y, Position.Z, Position.W);
            var translation = MatrixFactory.CreateTranslation((Vector3F)Position);
            var invTrans = MatrixMath.InvertTransformMatrix(translation);

            SetToWorldTransform(translation, invTrans);
        }
        public override void StopMovementAnimation()
        {
            mMoveAnimation.Stop();
        }
        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
            base.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
            if (!mMoveAnimation.Finished)
            {
                mMoveAnimation.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);

                Position = Interpolator.INVCUBED.Interpolate(mMoveOrigin, mMoveTarget, mMoveAnimation.Progress);

                var translation = MatrixFactory.CreateTranslation((Vector3F)Position);
                var invTrans = MatrixMath.InvertTransformMatrix(translation);

                // The translation is the to-world transform and its inverse is the from-world one,
                // the argument order SetToWorldTransform takes.
                SetToWorldTransform(translation, invTrans);
            }
        }

        private float ToNormalizedX(float pScreenLayerX)
        {
            return (2f * pScreenLayerX / FullWidth - 1) / (Projection.M11 * Zoom);
        }

        private float ToNormalizedY(float pScreenLayerY)
        {
            return (2f * pScreenLayerY / FullHeight - 1) / (Projection.M22 * Zoom);
        }
    }
}
