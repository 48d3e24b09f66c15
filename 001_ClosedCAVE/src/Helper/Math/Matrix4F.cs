using System.Runtime.InteropServices;

namespace ClosedCAVE.Helper.Math
{
    /// <summary>
    /// A 4x4 matrix in the same layout as OpenTK's Matrix4: row-major fields in sequence, row
    /// vectors (v * M) and the translation in M41, M42, M43. GL.LoadMatrix(ref m.M11) therefore
    /// hands OpenGL the 16 floats in the order it expects.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix4F
    {
        public static readonly Matrix4F Identity = new Matrix4F(1, 0, 0, 0,
                                                                0, 1, 0, 0,
                                                                0, 0, 1, 0,
                                                                0, 0, 0, 1);

        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix4F(float pM11, float pM12, float pM13, float pM14,
                        float pM21, float pM22, float pM23, float pM24,
                        float pM31, float pM32, float pM33, float pM34,
                        float pM41, float pM42, float pM43, float pM44)
        {
            M11 = pM11; M12 = pM12; M13 = pM13; M14 = pM14;
            M21 = pM21; M22 = pM22; M23 = pM23; M24 = pM24;
            M31 = pM31; M32 = pM32; M33 = pM33; M34 = pM34;
            M41 = pM41; M42 = pM42; M43 = pM43; M44 = pM44;
        }

        /// <summary>
        /// With row vectors, v * (pLeft * pRight) applies pLeft first, then pRight.
        /// </summary>
        public static Matrix4F operator *(Matrix4F pLeft, Matrix4F pRight)
        {
            Matrix4F result;
            MatrixMath.Mult(ref pLeft, ref pRight, out result);
            return result;
        }
    }
}
