namespace ClosedCAVE.Helper.Math
{
    /// <summary>
    /// Vector operations; Transform uses row vectors (v * M), as Matrix4F and OpenTK do.
    /// </summary>
    public static class VectorMath
    {
        public static float Dot(Vector3F pLeft, Vector3F pRight)
        {
            return pLeft.X * pRight.X + pLeft.Y * pRight.Y + pLeft.Z * pRight.Z;
        }

        public static Vector3F Cross(Vector3F pLeft, Vector3F pRight)
        {
            return new Vector3F(pLeft.Y * pRight.Z - pLeft.Z * pRight.Y,
                                pLeft.Z * pRight.X - pLeft.X * pRight.Z,
                                pLeft.X * pRight.Y - pLeft.Y * pRight.X);
        }

        /// <summary>
        /// Returns pVector * pMatrix. W takes part, so the translation row M41..M43 moves a point
        /// (W 1) but not a direction (W 0).
        /// </summary>
        public static Vector4F Transform(Vector4F pVector, Matrix4F pMatrix)
        {
            return new Vector4F(
                pVector.X * pMatrix.M11 + pVector.Y * pMatrix.M21 + pVector.Z * pMatrix.M31 + pVector.W * pMatrix.M41,
                pVector.X * pMatrix.M12 + pVector.Y * pMatrix.M22 + pVector.Z * pMatrix.M32 + pVector.W * pMatrix.M42,
                pVector.X * pMatrix.M13 + pVector.Y * pMatrix.M23 + pVector.Z * pMatrix.M33 + pVector.W * pMatrix.M43,
                pVector.X * pMatrix.M14 + pVector.Y * pMatrix.M24 + pVector.Z * pMatrix.M34 + pVector.W * pMatrix.M44);
        }
    }
}
