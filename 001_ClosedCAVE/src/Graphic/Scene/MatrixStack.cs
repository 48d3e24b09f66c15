/*
 * Fixed-depth stack of matrices with identity at the bottom. Push duplicates the top, MultTop
 * combines a matrix into it and Pop removes it.
 */
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.Scene
{
    /// <summary>
    /// 
    /// </summary>
    public class MatrixStack
    {
        private Matrix4F[] mStack;
        private int mTopIdx;

        /// <summary>
        /// 
        /// </summary>
        public Matrix4F Top
        {
            get { return mStack[mTopIdx]; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pMaxSize"></param>
        public MatrixStack(int pMaxSize)
        {
            // One extra slot holds the identity base. Push and Pop do not check bounds, so callers
            // keep outstanding pushes within pMaxSize and pair each Pop with a Push.
            mStack = new Matrix4F[pMaxSize + 1];
            mStack[0] = Matrix4F.Identity;
            mTopIdx = 0;
        }

        /// <summary>
        /// 
        /// </summary>
        public void Push()
        {
            mTopIdx++;
            mStack[mTopIdx] = mStack[mTopIdx - 1];
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pMatrix"></param>
        /// <param name="pTopMatrix"></param>
        public void MultTop(ref Matrix4F pMatrix, out Matrix4F pTopMatrix)
        {
            // The product becomes the new top and is also handed to the caller; pMatrix is the
            // first operand of MatrixMath.Mult.
            MatrixMath.Mult(ref pMatrix, ref mStack[mTopIdx], out pTopMatrix);
            mStack[mTopIdx] = pTopMatrix;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public Matrix4F Pop()
        {
            // Returns the removed top, and the previous level becomes Top again.
            return mStack[mTopIdx--];
        }
    }
}
