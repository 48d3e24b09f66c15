namespace ClosedCAVE.Helper.Math
{
    /// <summary>
    /// A homogeneous vector: W is 1 for a point, so a translation moves it, and 0 for a direction,
    /// which a translation leaves unchanged. Exactly the four fields X, Y, Z, W, so it can be filled
    /// field by field.
    /// </summary>
    public struct Vector4F
    {
        public static readonly Vector4F UnitZ = new Vector4F(0, 0, 1.0f, 0);

        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4F(float pX, float pY, float pZ, float pW)
        {
            X = pX;
            Y = pY;
            Z = pZ;
            W = pW;
        }

        /// <summary>
        /// Drops W without dividing by it, so a direction (W 0) converts as well as a point.
        /// </summary>
        public static explicit operator Vector3F(Vector4F pVector)
        {
            return new Vector3F(pVector.X, pVector.Y, pVector.Z);
        }
    }
}
