/*
 * Holds one ray/triangle hit: the distance along the ray, two barycentric coordinates, the actor
 * ID and the scene node that was hit. Hits are ordered so that initialized ones come first by
 * ascending distance, and uninitialized ones come last.
 */
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.Scene
{
	public class Intersection : System.IComparable<Intersection>
	{
		#region Properties
		private bool mInitialized;
		public bool Initialized {
			get { return mInitialized; }
			protected set { mInitialized = value; }
		}
		
		private float mDistance;
		public float Distance {
			get { return mDistance; }
			protected set { mDistance = value; }
		}
		
		private float mU;
		public float U {
			get { return mU; }
			protected set { mU = value; }
		}
		
		private float mV;
		public float V {
			get { return mV; }
			protected set { mV = value; }
		}
		
		private int mActorID;
		public int ActorID {
			get { return mActorID; }
			protected set { mActorID = value; }
		}
		
		private ISceneNode mSceneNode;
		public ISceneNode SceneNode {
			get { return mSceneNode; }
			protected set { mSceneNode = value; }
		}
		#endregion
		
		/// <summary>
		/// Overwrites every field and marks the hit as valid, so a pooled instance can be reused
		/// without allocating.
		/// </summary>
		public void Init( float pT, float pU, float pV, int pActorID, ISceneNode pSceneNode)
		{
			Distance  = pT;
			U = pU;
			V = pV;
			ActorID = pActorID;
			SceneNode = pSceneNode;
			Initialized = true;
		}
		
		/// <summary>
		/// Only clears the flag; the old distance, U, V, actor and node stay in place but are
		/// ignored by the comparisons.
		/// </summary>
		public void Reset()
		{
			Initialized = false;
		}
		
		/// <summary>
		/// pOther must not be null, because its Initialized flag is read on every path.
		/// </summary>
		public int CompareTo(Intersection pOther)
		{
			if (Initialized)
			{
				if (pOther.Initialized)
				{
					// Example: with distances 2.5 and 4.0, lDiff is -1.5, so this returns -1 and
					// the nearer hit sorts first. A NaN distance fails both tests and compares as
					// equal.
					float lDiff = this.Distance - pOther.Distance;
					if(lDiff < 0)
					{
						return -1;
					}
					else if (lDiff > 0)
					{
						return 1;
					}
					else
						return 0;
				}
				else
				{
					return -1;
				}
			}
			else 
			{
				//Uninitialized intersections sort after initialized ones.
				if (pOther.Initialized)
				{
					return 1;
				}
				else 
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// Uses the same ordering as CompareTo, so the method can be passed where a Comparison
		/// delegate is needed.
		/// </summary>
		public int CompareByDistance(Intersection pOther)
		{
			if (Initialized)
			{
				if(pOther.Initialized)
				{
					float lDiff = this.Distance - pOther.Distance;
					if(lDiff < 0)
					{
						return -1;
					}
					else if (lDiff > 0)
					{
						return 1;
					}
					else
						return 0;
				}
				else
				{
					return -1;
				}
			}
			else 
			{
				//Uninitialized intersections sort after initialized ones.
				if (pOther.Initialized)
				{
					return 1;
				}
				else 
				{
					return 0;
				}
			}
		}
	}
	
}
