/*
 * Mutable three-component float vector used for positions, with named unit vectors, length and
 * normalization, arithmetic operators that return new vectors, and component-wise equality. It
 * converts implicitly to a two-component vector by dropping Z.
 */
using System;

namespace ClosedCAVE.Helper.Math {
    public  struct Vector3F {
        /// <summary>
        /// Since these are readonly struct fields, calling Add or Normalize on them changes only a
        /// copy, so they keep their values.
        /// </summary>
        public static readonly Vector3F ORIGIN = new Vector3F(0, 0, 0);
        public static readonly Vector3F UnitX = new Vector3F(1.0f, 0, 0);
        public static readonly Vector3F UnitY = new Vector3F(0, 1.0f, 0);
        public static readonly Vector3F UnitZ = new Vector3F(0, 0, 1.0f);

        public float X;
        public float Y;
        public float Z;

        /// <summary>
        /// For (3, 4, 0) the length is 5; the square root is taken in double and cast to float.
        /// </summary>
        public float Length {
            get {
                return (float)System.Math.Sqrt(X*X+Y*Y+Z*Z);
            }
        }
        public Vector3F(Vector3F pVec) : this(pVec.X, pVec.Y, pVec.Z) {
        }

        public Vector3F(float pX, float pY, float pZ) {
            X = pX;
            Y = pY;
            Z = pZ;
        }

        /// <summary>
        /// Changes this vector in place, unlike the static Add and the + operator, which return a
        /// new vector and leave both inputs unchanged.
        /// </summary>
        public void Add(Vector3F vec) {
            X += vec.X;
            Y += vec.Y;
            Z += vec.Z;
        }

        public static Vector3F Add(Vector3F vec1, Vector3F vec2) {
            Vector3F vec = new Vector3F();
            vec.X = vec1.X + vec2.X;
            vec.Y = vec1.Y + vec2.Y;
            vec.Z = vec1.Z + vec2.Z;
            return vec;
        }


        /// <summary>
        /// Scales each component by the inverse length, so (3, 4, 0) becomes (0.6, 0.8, 0); a zero
        /// vector gives an infinite factor and NaN components.
        /// </summary>
        public void Normalize() {
            float l = 1 / Length;
            X *= l;
            Y *= l;
            Z *= l;
        }

        /// <summary>
        /// Z is dropped, so the conversion loses that component without any check.
        /// </summary>
        public static implicit operator Vector2F(Vector3F pVector) {
            return new Vector2F(pVector.X, pVector.Y);
        }

        #region operators

        //scaling/multiplication operators with int parameters
        public static Vector3F operator *(Vector3F pVector, int pInt) {
            return new Vector3F(pVector.X * pInt, pVector.Y * pInt, pVector.Z * pInt);
        }
        public static Vector3F operator *(int pInt, Vector3F pVector) {
            return new Vector3F(pVector.X * pInt, pVector.Y * pInt, pVector.Z * pInt);
        }
        //scaling/multiplication operators with float parameters
        public static Vector3F operator *(Vector3F pVector, float pFloat) {
            return new Vector3F(pVector.X * pFloat, pVector.Y * pFloat, pVector.Z * pFloat);
        }
        public static Vector3F operator *(float pFloat, Vector3F pVector) {
            return new Vector3F(pVector.X * pFloat, pVector.Y * pFloat, pVector.Z * pFloat);
        }

        //Operadoren bzw. Berechnungen zwischen Vectoren:
        public static Vector3F operator +(Vector3F pVec1, Vector3F pVec2) {
            return new Vector3F(pVec1.X + pVec2.X, pVec1.Y + pVec2.Y, pVec1.Z + pVec2.Z);
        }

        public static Vector3F operator -(Vector3F pVec1, Vector3F pVec2) {
            return new Vector3F(pVec1.X - pVec2.X, pVec1.Y - pVec2.Y, pVec1.Z - pVec2.Z);
        }

        public static Vector3F operator -(Vector3F pVec) {
            return new Vector3F(-pVec.X, -pVec.Y, -pVec.Z);
        }

        public static bool operator !=(Vector3F pLeft, Vector3F pRight) {
            Console.WriteLine(pLeft + " " + pRight);
            return (pLeft.X != pRight.X || pLeft.Y != pRight.Y || pLeft.Z != pRight.Z);
        }

        /// <summary>
        /// Defined as the negation of !=, so both operators compare all three components exactly,
        /// with no tolerance.
        /// </summary>
        public static bool operator ==(Vector3F pLeft, Vector3F pRight) {
            return (!(pLeft != pRight));
        }

        #endregion

        #region commonoperators

        /// <summary>
        /// Vectors equal under Equals have equal components and so equal hashes.
        /// </summary>
        public override int GetHashCode() {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        public override Boolean Equals(object obj) {
            if (!(obj is Vector3F)) {
                return false;
            }

            var vecob = (Vector3F)obj;
            return ((X == vecob.X) &&
                    (Y == vecob.Y) &&
                    (Z == vecob.Z));
        }

        #endregion

        /// <summary>
        /// Prints each component with two decimals, e.g. "[ 1.00; 2.50; 0.00]".
        /// </summary>
        public override string ToString() {
            return string.Format("[ {0:F2}; {1:F2}; {2:F2}]", X, Y, Z);
        }
    }
}
