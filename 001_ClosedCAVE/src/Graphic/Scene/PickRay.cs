/*
 * Defines an abstract picking ray. Subclasses place the origin and direction in Init, which also
 * empties the hit list. Pick maps the ray into a mesh's local space by inverting the layer's top
 * matrix times the camera's view matrix. It then walks the mesh's triangles and stores each
 * Moeller-Trumbore hit in a fixed-capacity Intersections collection. Repeated Pick calls after one
 * Init accumulate hits from several meshes.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Helper.Logging;

namespace ClosedCAVE.Graphic.Scene
{
	public abstract class PickRay
	{
		
		private static readonly string TAG = Log.Tag(typeof(PickRay));
		
		protected Vector4F mOrigin;
		protected Vector4F mDirection;
		
		/// <summary>
		/// Has a fixed capacity set by the constructor; once it is full, later hits are not
		/// recorded.
		/// </summary>
		protected Intersections mIntersections;

		//garbage collection efficiency fields
		TriangleEnumerator mTrEnum;
		
		public Vector4F Origin { get { return mOrigin;} }
		public Vector4F Direction { get { return mDirection; } }
		
		public Intersections Intersections {get {return mIntersections;}}

		/// <summary>
		/// Creates a pick ray that records up to pMaxIntersections intersections
		/// </summary>
		protected PickRay(int pMaxIntersections)
		{
			mTrEnum = new TriangleEnumerator();
			mIntersections = new Intersections(pMaxIntersections);
		}
		
		/// <summary>
		/// Must be called before picking at a new position; otherwise hits from the previous pick
		/// remain.
		/// </summary>
		public virtual void Init( float pNormalizedX, float pNormalizedY)
		{
			mIntersections.Reset();
		}
		
		public bool Pick(SceneLayer pScene, GLVertex[]pVertices, ushort [] pIndices, BeginMode pMode, ISceneNode pSceneNode, int pActorID = 0)
		{
			Matrix4F lWorld = pScene.GetTopMatrix();
			Matrix4F lView = pScene.Camera.GetFromWorldTransform();
			// The origin has w = 1 and transforms as a point, while the direction has w = 0, so
			// the inverse applies no translation to it.
			Matrix4F lInverse = MatrixMath.InvertTransformMatrix(lWorld * lView);
			
			Vector4F lEye = VectorMath.Transform(Origin, lInverse);
			Vector4F lDir = VectorMath.Transform(Direction, lInverse);
			
			bool lIntersects = false;
			mTrEnum.Init(pIndices, pMode);
			
			// Stops when capacity is reached, so which hits are kept depends on index order, not
			// on distance.
			while (mTrEnum.MoveNext() && mIntersections.Count<mIntersections.Capacity)
			{
				float lT, lU, lV;
				if( IntersectsTriangle(
					lEye, lDir,
					pVertices[mTrEnum.VertexIndex0].Position, 
					pVertices[mTrEnum.VertexIndex1].Position, 
					pVertices[mTrEnum.VertexIndex2].Position,
					out lT, out lU, out lV) )
				{
					lIntersects = true;
					mIntersections.Record(lT,lU,lV, pActorID,pSceneNode);
				}
			}
			
			return lIntersects;
		}
		
		/// Moeller-Trumbore ray/triangle intersection test.
		private bool IntersectsTriangle(
			Vector4F origin3D, Vector4F direction3D,
			Vector3F pVertex1,
			Vector3F pVertex2,
			Vector3F pVertex3,
			out float oT, out float oU, out float oV)
		{
			// Computes the determinant from the two edges and the ray direction; it is near zero
			// when the ray is parallel to the triangle plane.
			Vector3F lEdge1 = pVertex2 - pVertex1;
			Vector3F lEdge2 = pVertex3 - pVertex1;
			Vector3F lPVector = VectorMath.Cross((Vector3F)direction3D, lEdge2);
			float lDet = VectorMath.Dot(lEdge1, lPVector);
			Vector3F lTVector;
			// A negative determinant is handled by flipping both the T vector and the determinant,
			// so triangles are hit from either side.
			if (lDet > 0.0f)
			{
				lTVector = (Vector3F)origin3D - pVertex1;
			}
			else
			{
				lTVector = pVertex1 - (Vector3F)origin3D;
				lDet = -lDet;
			}
			
			oT = 0.0f;
			oU = 0.0f;
			oV = 0.0f;
			
			// No culling!
			if (lDet < 0.0001f)
				return false;
			
			// Calculate and test U paraneter
			oU = VectorMath.Dot(lTVector, lPVector);
			// U is tested against det before dividing. Example: det = 2 and a dot product of 0.5
			// pass, and after scaling U is 0.25.
			if (oU < 0.0f || oU > lDet)
				return false;
			
			// Prepare to test V parameter
			Vector3F lQVector = VectorMath.Cross(lTVector, lEdge1);
			// Calculate and test V parameter
			oV = VectorMath.Dot((Vector3F)direction3D, lQVector);
			if (oV < 0.0f || oU + oV > lDet)
				return false;
			
			// Distance to Intersection Point
			oT = VectorMath.Dot(lEdge2, lQVector);
			// One reciprocal scales t, U and V. t is not checked for sign, so a triangle behind
			// the origin is also reported, with a negative distance.
			float fInvDet = 1.0f / lDet;
			oT *= fInvDet;
			oU *= fInvDet;
			oV *= fInvDet;
			
			return true;
		}

	}
}
