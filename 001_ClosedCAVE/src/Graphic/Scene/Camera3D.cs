/*
 * Perspective camera placed by a look-at view, built from an eye point, a target point and an up
 * vector held in its own OpenTK fields. LookAt and MoveBy change the target or the eye and then
 * rebuild the view. The view becomes the from-world transform, with its inverse as the to-world
 * one. Ray casting, MoveTo and the animated move use the same formulas as Camera2D but read the
 * perspective Projection. The animated move sets a plain translation from the base Position
 * instead of rebuilding the view.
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
    public class Camera3D : Camera
    {
        private static readonly string TAG = Log.Tag(typeof(Camera3D));

        private PickRay2D mPickRay;

        private Animation mMoveAnimation;
        private Vector4F mMoveOrigin;
        private Vector4F mMoveTarget;

        /// <summary>
        /// Initial up vector, eye and target for the view. MoveBy changes the eye and LookAt
        /// changes the target, while mUp stays fixed.
        /// </summary>
        private OpenTK.Vector3 mUp = new OpenTK.Vector3(1,1,0);
        private OpenTK.Vector3 mPosition = new OpenTK.Vector3(1300,550,-15);
        private OpenTK.Vector3 mLookAt = new OpenTK.Vector3(-1,-1,0);

        private Matrix4F mRotation;
        private Vector3F mRotate;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pFullWidth"></param>
        /// <param name="pFullHeight"></param>
        public Camera3D(int pFullWidth, int pFullHeight)
        {
            mPickRay = new PickRay2D(20);

            mMoveAnimation = new Animation();

            // These must be set before Resize, which builds the perspective projection from them;
            // a frustum needs 0 < ZNear < ZFar. At distance ZNear the view spans the full size.
            ZNear = 1000;

            ZFar = 10000;
            Resize(pFullWidth, pFullHeight);

            // LookAt builds the view from the mPosition field shadowing the base Position, using
            // mUp as the up vector.
            var view = OpenTK.Matrix4.LookAt(mPosition, mLookAt, mUp);
            // Copies the OpenTK matrix into the engine's Matrix4F element by element, keeping rows
            // and columns as they are.
            var viewAlt = new Matrix4F(view.M11, view.M12, view.M13, view.M14,
                                      view.M21, view.M22, view.M23, view.M24,
                                      view.M31, view.M32, view.M33, view.M34,
                                      view.M41, view.M42, view.M43, view.M44);

            // The view maps world to camera, so it is the from-world transform; its general inverse
            // is the to-world one.
            SetToWorldTransform(MatrixMath.Invert(viewAlt), viewAlt);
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

            int halfWidth = FullWidth / 2;
            int halfHeight = FullHeight / 2;

            // The perspective frustum uses the same half-size bounds as the 2D camera, at the near
            // plane.
            Projection = MatrixFactory.CreatePerspectiveProjection(-halfWidth, halfWidth, -halfHeight, halfHeight, ZNear, ZFar);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pLookAt"></param>
        public void LookAt(OpenTK.Vector3 pLookAt)
        {
            // Only the target changes; the eye in mPosition and mUp are reused, and both the view
            // and its inverse are rebuilt.
            mLookAt = pLookAt;

            var view = OpenTK.Matrix4.LookAt(mPosition, mLookAt, mUp);
            var viewAlt = new Matrix4F(view.M11, view.M12, view.M13, view.M14,
                                      view.M21, view.M22, view.M23, view.M24,
                                      view.M31, view.M32, view.M33, view.M34,
                                      view.M41, view.M42, view.M43, view.M44);

            SetToWorldTransform(MatrixMath.Invert(viewAlt), viewAlt);
        }
        public override PickRay CastRay(int pScreenLayerX, int pScreenLayerY, PickRay pRay = null)
        {
            // Reuses a ray passed in by the caller; otherwise allocates a new one.
            if (pRay == null)
            {
                pRay = new PickRay2D(20);
            }
            // Invert using the Projection Matrix

            var normalizedX = (2f * pScreenLayerX / FullWidth - 1) / (Projection.M11 * Zoom);
            // Same mapping as Camera2D, but M11 and M22 come from the perspective projection built
            // in Resize: the centre pixel still gives 0, and pixel 0 gives -1 divided by M11 times
            // Zoom.
            var normalizedY = (2f * pScreenLayerY / FullHeight - 1) / (Projection.M22 * Zoom);

            pRay.Init(normalizedX, normalizedY);
            return pRay;
        }
        public override void MoveTo(Vector3F pTarget)
        {
            mMoveOrigin = Position;

            // The screen target is normalized, given W = 1, and carried through the current
            // to-world transform, which after construction, LookAt or MoveBy is the inverted
            // look-at view.
            mMoveTarget.X = ToNormalizedX(pTarget.X);
            mMoveTarget.Y = ToNormalizedY(pTarget.Y);
            mMoveTarget.Z = pTarget.Z;
            mMoveTarget.W = 1f;

            mMoveTarget = VectorMath.Transform(mMoveTarget, GetToWorldTransform());

            // A fixed 2000 ms, whatever the distance.
            mMoveAnimation.Start(2000);
        }
        public override void MoveBy(Vector3F pDelta)
        {
            // All three axes move the eye while mLookAt stays put, so the camera turns to keep
            // facing the same point as it moves.
            mPosition.X += pDelta.X;
            mPosition.Y += pDelta.Y;
            mPosition.Z += pDelta.Z;

            var view = OpenTK.Matrix4.LookAt(mPosition, mLookAt, mUp);
            var viewAlt = new Matrix4F(view.M11, view.M12, view.M13, view.M14,
                                      view.M21, view.M22, view.M23, view.M24,
                                      view.M31, view.M32, view.M33, view.M34,
                                      view.M41, view.M42, view.M43, view.M44);
            SetToWorldTransform(MatrixMath.Invert(viewAlt), viewAlt);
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

                // Interpolates the base Position, not mPosition, so LookAt and MoveBy keep using
                // the eye as it was before the move.
                Position = Interpolator.INVCUBED.Interpolate(mMoveOrigin, mMoveTarget, mMoveAnimation.Progress);

                var translation = MatrixFactory.CreateTranslation((Vector3F)Position);
                var invTrans = MatrixMath.InvertTransformMatrix(translation);
                // On each animated frame, replaces the look-at transform with a translation and
                // its inverse.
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
