/*
 * Holds a fixed-direction camera and loads its matrices into OpenGL's fixed-function pipeline.
 * OnInit hooks the window's Resize event to OnResize, which sets the viewport and loads a
 * perspective projection. ModelView rebuilds the look-at modelview matrix and loads it. The Move
 * methods shift the position, with MoveForward and MoveSidewards carrying the look-at point along.
 */
using System;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Process;

namespace ClosedCAVE.Scene.Camera
{
    public class Camera
    {
        private float cameraRotation = 0.0f;

        private Vector3F mPosition = new Vector3F(0, 15, 0);
        /// <summary>
        /// The starting values agree with mFacing: LookAt minus Position is (0, -5, 10), and the up
        /// vector (0, 5, 2.5) is perpendicular to it, since 0 - 25 + 25 = 0.
        /// </summary>
        private Vector3F mLookAt = new Vector3F(0, 10, 10);
        private Vector3F mNormal = new Vector3F(0, 5, 2.5f);

        /// <summary>
        /// Movement uses fixed world axes: forward is +Z and sidewards is +X, whatever the view.
        /// </summary>
        private Vector3F mForward = new Vector3F(0, 0, 1);
        private Vector3F mFacing = new Vector3F(0, -5, 10);
        private Vector3F mSidewards = new Vector3F(1, 0, 0);

        Matrix4 mMatrixModelview;
        Matrix4 mMatrixProjection;

        public Vector3F Position
        {
            get
            {
                return mPosition;
            }
        }


        public Vector3F LookAt
        {
            get
            {
                return mLookAt;
            }
        }


        public Vector3F Normal
        {
            get
            {
                return mNormal;
            }
        }

        public Matrix4 MatrixProjection
        {
            get
            {
                return mMatrixProjection;
            }
        }

        public Matrix4 MatrixModelView
        {
            get
            {
                return mMatrixModelview;
            }
        }


        public void OnInit()
        {
            GameEngine.Instance.Window.Resize += this.OnResize;
            OnResize(null, null);
        }


        public void OnResize(object pSender, EventArgs pArgs)
        {
            GL.Viewport(0,0,
                    GameEngine.Instance.Settings.WindowWidth,
                    GameEngine.Instance.Settings.WindowHeight);

            // Example: a 45-degree field of view with a 1280x720 window gives an aspect of about
            // 1.78, and anything nearer than 1 or farther than 100 units is clipped; casting the
            // width first keeps the division floating-point.
            mMatrixProjection
                    = Matrix4.CreatePerspectiveFieldOfView(
                            (float)(Math.PI / 4),
                            (float)GameEngine.Instance.Settings.WindowWidth
                                    / GameEngine.Instance.Settings.WindowHeight,
                            1.0F,
                            100.0F);

            // push projection onto stack
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrix(ref mMatrixProjection);
        }


        public void ModelView()
        {
            // Reapplies viewport and projection each time, which leaves GL in projection mode
            // until the switch below.
            OnResize(null, null); // hack
            
            // Update camera
            cameraRotation = 0;
            // Update modelview matrix
            Matrix4.CreateRotationY(
                    cameraRotation,
                    out mMatrixModelview);
            // cameraRotation is always 0 here, so the rotation is the identity and the result is
            // just the look-at matrix.
            mMatrixModelview *= Matrix4.LookAt(
                mPosition.X,  mPosition.Y,  mPosition.Z,
                mLookAt.X,     mLookAt.Y,     mLookAt.Z,
                mNormal.X,    mNormal.Y,    mNormal.Z);

            // push modelview onto the stack
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref mMatrixModelview);
        }


        public void MoveForward(float pVelocity)
        {
            mPosition += mForward * pVelocity;
            mLookAt = mPosition + mFacing;
        }


        public void MoveSidewards(float pVelocity)
        {
            mPosition += mSidewards * pVelocity;
            mLookAt = mPosition + mFacing;
        }


        /// <summary>
        /// Unlike the two methods above, this and MoveTo leave mLookAt where it is, so the camera
        /// turns toward the old target.
        /// </summary>
        public void MoveBy(Vector3F pOffset)
        {
            mPosition += pOffset;
        }


        public void MoveTo(Vector3F pPosition)
        {
            mPosition = pPosition;
        }
    }
}
