namespace ClosedCAVE.Helper.Math
{
    /// <summary>
    /// Two floats, X then Y, with no other instance fields, so structs such as GLPoint can hold it
    /// in their vertex layout and fill it field by field.
    /// </summary>
    public struct Vector2F
    {
        public float X;
        public float Y;

        public Vector2F(float pX, float pY)
        {
            X = pX;
            Y = pY;
        }
    }
}
