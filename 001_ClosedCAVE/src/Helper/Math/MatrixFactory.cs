namespace ClosedCAVE.Helper.Math
{
    /// <summary>
    /// Builds matrices in Matrix4F's row-vector layout (OpenTK's convention): the GL formulas
    /// transposed, so translations sit in M41, M42, M43.
    /// </summary>
    public static class MatrixFactory
    {
        /// <summary>
        /// Same as glOrtho: maps left..right and bottom..top to -1..1, and the eye-space Z range
        /// -pZNear..-pZFar to -1..1.
        /// </summary>
        public static Matrix4F CreateOrthographicProjection(float pLeft, float pRight, float pBottom, float pTop, float pZNear, float pZFar)
        {
            float invWidth = 1.0f / (pRight - pLeft);
            float invHeight = 1.0f / (pTop - pBottom);
            float invDepth = 1.0f / (pZFar - pZNear);

            Matrix4F result = Matrix4F.Identity;
            result.M11 = 2 * invWidth;
            result.M22 = 2 * invHeight;
            result.M33 = -2 * invDepth;
            result.M41 = -(pRight + pLeft) * invWidth;
            result.M42 = -(pTop + pBottom) * invHeight;
            result.M43 = -(pZFar + pZNear) * invDepth;
            return result;
        }

        /// <summary>
        /// Same as glFrustum: the bounds are those of the near plane, and eye-space Z goes into W,
        /// so the result is only a proper frustum for 0 &lt; pZNear &lt; pZFar.
        /// </summary>
        public static Matrix4F CreatePerspectiveProjection(float pLeft, float pRight, float pBottom, float pTop, float pZNear, float pZFar)
        {
            float invWidth = 1.0f / (pRight - pLeft);
            float invHeight = 1.0f / (pTop - pBottom);
            float invDepth = 1.0f / (pZFar - pZNear);

            Matrix4F result = new Matrix4F();
            result.M11 = 2 * pZNear * invWidth;
            result.M22 = 2 * pZNear * invHeight;
            result.M31 = (pRight + pLeft) * invWidth;
            result.M32 = (pTop + pBottom) * invHeight;
            result.M33 = -(pZFar + pZNear) * invDepth;
            result.M34 = -1;
            result.M43 = -2 * pZFar * pZNear * invDepth;
            return result;
        }

        public static Matrix4F CreateTranslation(Vector3F pTranslation)
        {
            return CreateTranslation(pTranslation.X, pTranslation.Y, pTranslation.Z);
        }

        public static Matrix4F CreateTranslation(float pX, float pY, float pZ)
        {
            Matrix4F result = Matrix4F.Identity;
            result.M41 = pX;
            result.M42 = pY;
            result.M43 = pZ;
            return result;
        }
    }
}
