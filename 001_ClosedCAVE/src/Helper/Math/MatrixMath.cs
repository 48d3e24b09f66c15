using OpenTK;

namespace ClosedCAVE.Helper.Math
{
    /// <summary>
    /// Matrix operations on Matrix4F with row vectors (v * M), as in OpenTK.
    /// </summary>
    public static class MatrixMath
    {
        /// <summary>
        /// pResult = pLeft * pRight, so pLeft is applied first. pResult may be the same variable as
        /// pLeft or pRight, because all products are computed before it is written.
        /// </summary>
        public static void Mult(ref Matrix4F pLeft, ref Matrix4F pRight, out Matrix4F pResult)
        {
            pResult = new Matrix4F(
                pLeft.M11 * pRight.M11 + pLeft.M12 * pRight.M21 + pLeft.M13 * pRight.M31 + pLeft.M14 * pRight.M41,
                pLeft.M11 * pRight.M12 + pLeft.M12 * pRight.M22 + pLeft.M13 * pRight.M32 + pLeft.M14 * pRight.M42,
                pLeft.M11 * pRight.M13 + pLeft.M12 * pRight.M23 + pLeft.M13 * pRight.M33 + pLeft.M14 * pRight.M43,
                pLeft.M11 * pRight.M14 + pLeft.M12 * pRight.M24 + pLeft.M13 * pRight.M34 + pLeft.M14 * pRight.M44,

                pLeft.M21 * pRight.M11 + pLeft.M22 * pRight.M21 + pLeft.M23 * pRight.M31 + pLeft.M24 * pRight.M41,
                pLeft.M21 * pRight.M12 + pLeft.M22 * pRight.M22 + pLeft.M23 * pRight.M32 + pLeft.M24 * pRight.M42,
                pLeft.M21 * pRight.M13 + pLeft.M22 * pRight.M23 + pLeft.M23 * pRight.M33 + pLeft.M24 * pRight.M43,
                pLeft.M21 * pRight.M14 + pLeft.M22 * pRight.M24 + pLeft.M23 * pRight.M34 + pLeft.M24 * pRight.M44,

                pLeft.M31 * pRight.M11 + pLeft.M32 * pRight.M21 + pLeft.M33 * pRight.M31 + pLeft.M34 * pRight.M41,
                pLeft.M31 * pRight.M12 + pLeft.M32 * pRight.M22 + pLeft.M33 * pRight.M32 + pLeft.M34 * pRight.M42,
                pLeft.M31 * pRight.M13 + pLeft.M32 * pRight.M23 + pLeft.M33 * pRight.M33 + pLeft.M34 * pRight.M43,
                pLeft.M31 * pRight.M14 + pLeft.M32 * pRight.M24 + pLeft.M33 * pRight.M34 + pLeft.M34 * pRight.M44,

                pLeft.M41 * pRight.M11 + pLeft.M42 * pRight.M21 + pLeft.M43 * pRight.M31 + pLeft.M44 * pRight.M41,
                pLeft.M41 * pRight.M12 + pLeft.M42 * pRight.M22 + pLeft.M43 * pRight.M32 + pLeft.M44 * pRight.M42,
                pLeft.M41 * pRight.M13 + pLeft.M42 * pRight.M23 + pLeft.M43 * pRight.M33 + pLeft.M44 * pRight.M43,
                pLeft.M41 * pRight.M14 + pLeft.M42 * pRight.M24 + pLeft.M43 * pRight.M34 + pLeft.M44 * pRight.M44);
        }

        /// <summary>
        /// General inverse of any invertible matrix, done by OpenTK's Matrix4.Invert, which throws
        /// InvalidOperationException for a singular matrix.
        /// </summary>
        public static Matrix4F Invert(Matrix4F pMatrix)
        {
            Matrix4 m = new Matrix4(pMatrix.M11, pMatrix.M12, pMatrix.M13, pMatrix.M14,
                                    pMatrix.M21, pMatrix.M22, pMatrix.M23, pMatrix.M24,
                                    pMatrix.M31, pMatrix.M32, pMatrix.M33, pMatrix.M34,
                                    pMatrix.M41, pMatrix.M42, pMatrix.M43, pMatrix.M44);
            m.Invert();
            return new Matrix4F(m.M11, m.M12, m.M13, m.M14,
                                m.M21, m.M22, m.M23, m.M24,
                                m.M31, m.M32, m.M33, m.M34,
                                m.M41, m.M42, m.M43, m.M44);
        }

        /// <summary>
        /// Inverse of an affine transform (rotation, scale and translation; last column 0, 0, 0, 1),
        /// cheaper than Invert: the upper 3x3 part A is inverted, and the translation t becomes
        /// -t * A^-1. A projection matrix needs Invert instead.
        /// </summary>
        public static Matrix4F InvertTransformMatrix(Matrix4F pMatrix)
        {
            // Cofactors of the first column of A, reused for the determinant.
            float c11 = pMatrix.M22 * pMatrix.M33 - pMatrix.M23 * pMatrix.M32;
            float c21 = pMatrix.M13 * pMatrix.M32 - pMatrix.M12 * pMatrix.M33;
            float c31 = pMatrix.M12 * pMatrix.M23 - pMatrix.M13 * pMatrix.M22;
            float invDet = 1.0f / (pMatrix.M11 * c11 + pMatrix.M21 * c21 + pMatrix.M31 * c31);

            Matrix4F result = Matrix4F.Identity;
            result.M11 = c11 * invDet;
            result.M12 = c21 * invDet;
            result.M13 = c31 * invDet;
            result.M21 = (pMatrix.M23 * pMatrix.M31 - pMatrix.M21 * pMatrix.M33) * invDet;
            result.M22 = (pMatrix.M11 * pMatrix.M33 - pMatrix.M13 * pMatrix.M31) * invDet;
            result.M23 = (pMatrix.M13 * pMatrix.M21 - pMatrix.M11 * pMatrix.M23) * invDet;
            result.M31 = (pMatrix.M21 * pMatrix.M32 - pMatrix.M22 * pMatrix.M31) * invDet;
            result.M32 = (pMatrix.M12 * pMatrix.M31 - pMatrix.M11 * pMatrix.M32) * invDet;
            result.M33 = (pMatrix.M11 * pMatrix.M22 - pMatrix.M12 * pMatrix.M21) * invDet;

            result.M41 = -(pMatrix.M41 * result.M11 + pMatrix.M42 * result.M21 + pMatrix.M43 * result.M31);
            result.M42 = -(pMatrix.M41 * result.M12 + pMatrix.M42 * result.M22 + pMatrix.M43 * result.M32);
            result.M43 = -(pMatrix.M41 * result.M13 + pMatrix.M42 * result.M23 + pMatrix.M43 * result.M33);
            return result;
        }
    }
}
