using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic
{
    /// <summary>
    /// A data structure containing data to define the position, texture and normal information for a point in a 3D space.
    /// </summary>
    /// <remarks>Optimized version of GLPoint</remarks>
    public struct GLVertex
    {
        /// <summary>
        /// Byte size of one vertex, summed from the field sizes noted below: 8 for two floats of
        /// texture, 12 each for three floats of normal and position, giving 32.
        /// </summary>
        public const int SIZE = 8 + 12 + 12;

        /// <summary>
        /// The texture coordinates.
        /// </summary>
        public Vector2F Texture;//8

        /// <summary>
        /// The normal vector.
        /// </summary>
        public Vector3F Normal;//12

        /// <summary>
        /// The position in a 3D space.
        /// </summary>
        public Vector3F Position;//12

        /// <summary>
        /// Initializes a new instance of the <see cref="GLVertex"/> struct.
        /// </summary>
        /// <param name="pPosX">The x-position of the point.</param>
        /// <param name="pPosY">The y-position of the point.</param>
        /// <param name="pPosZ">The z-position of the point.</param>
        public GLVertex(float pPosX, float pPosY, float pPosZ)
        {
            Position.X = pPosX;
            Position.Y = pPosY;
            Position.Z = pPosZ;
            Texture.X = 0;
            Texture.Y = 0;
            // With no normal given, the vertex faces along +Z, which suits flat geometry drawn in
            // the XY plane.
            Normal = Vector3F.UnitZ;
        }

        /// <summary>
        /// Same defaults as the float constructor: texture (0,0) and normal (0,0,1).
        /// </summary>
        public GLVertex(Vector3F pPos)
        {
            Position.X = pPos.X;
            Position.Y = pPos.Y;
            Position.Z = pPos.Z;
            Texture.X = 0;
            Texture.Y = 0;
            Normal.X = 0;
            Normal.Y = 0;
            Normal.Z = 1;
        }
    }
}
