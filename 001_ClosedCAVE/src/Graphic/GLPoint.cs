/*
 * Holds one vertex as texture coordinates, then position, then Z. The sequential layout keeps the
 * fields in that declaration order in memory, and SIZE counts five floats for the stride.
 */
using System.Runtime.InteropServices;
using ClosedCAVE.Helper.Math;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic
{
    [StructLayout(LayoutKind.Sequential)]
    public struct GLPoint
    {
        public const int SIZE = sizeof(float) * 5;
        public Vector2F Texture;
        public Vector2F Position;
        /// <summary>
        /// Z is readonly and both constructors set it to 0, so every point lies in the z = 0 plane.
        /// </summary>
        public readonly float Z;

        public GLPoint(float pTexX, float pTexY, float pPosX, float pPosY)
        {
            Texture.X = pTexX;
            Texture.Y = pTexY;
            Position.X = pPosX;
            Position.Y = pPosY;
            Z = 0;
        }

        public GLPoint(Vector2F pTex, Vector2F pPos)
        {
            Texture.X = pTex.X;
            Texture.Y = pTex.Y;
            Position.X = pPos.X;
            Position.Y = pPos.Y;
            Z = 0;
        }
    }
}
