/*
 * Base for scene graph nodes, holding a node's actor id, enabled and visible flags, render pass,
 * and a pair of to-world and from-world matrices. Rendering goes through PreRender, Render,
 * optional RenderChildren and PostRender. PreRender pushes mToWorld onto the layer's matrix stack
 * and PostRender pops it, so the two must be called as a pair. Init stores the id and enables the
 * node.
 */
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;
using ClosedCAVE.Exceptions;

namespace ClosedCAVE.Graphic.Scene
{
	public abstract class SceneNode : ISceneNode, IUpdatable, IRenderable
	{
		// Can this scene node be rendered?
		public bool Enabled { get; protected set; }
		public bool Visible { get; protected set; }
		
		public RenderPass RenderPass { get; protected set;  }
		
		public int ActorID { get; protected set; }
		
		/// <summary>
		/// Both matrices are set together only by the two-argument setter; the one-argument setter
		/// leaves mFromWorld unchanged.
		/// </summary>
		protected Matrix4F mToWorld = Matrix4F.Identity;
		protected Matrix4F mFromWorld = Matrix4F.Identity;

		protected SceneNode (RenderPass pPass)
		{
			RenderPass = pPass;
			ActorID = 0;
		}
		
		public virtual void Init (int pActorID)
		{ 
			ActorID = pActorID;
			
			Enable();
		}
		
		public abstract void OnUpdate (int pTimeDeltaMs, long pTimeElapsedMs);
		
		public abstract void OnAdd (SceneLayer pScene);
		
		public abstract void OnDelete ();
		
		

		public Matrix4F GetFromWorldTransform ()
		{
			return mFromWorld;
		}
		
		public Matrix4F GetToWorldTransform ()
		{
			return mToWorld;
		}
		
		public void SetToWorldTransform (Matrix4F pToWorld)
		{
			mToWorld = pToWorld;
		}
		
		public void SetToWorldTransform (Matrix4F pToWorld, Matrix4F pFromWorld)
		{
			mToWorld = pToWorld;
			mFromWorld = pFromWorld;
		}
		
		public abstract void AddChildNode (ISceneNode pNode);
		
		public abstract bool RemoveChildNode (int pActorID);

		public virtual void PreRender (SceneLayer pScene)
		{
			pScene.PushAndSetMatrix (ref mToWorld);
		}

		public abstract void Render (SceneLayer pScene);

		public abstract void RenderChildren (SceneLayer pScene);

		public virtual void PostRender (SceneLayer pScene)
		{
			pScene.PopMatrix();
		}
		
		public abstract bool Pick (SceneLayer pScene, PickRay pRayCast);
		
		public virtual ISceneNode ProcessMouseInput (Intersection pIntersection, MouseInputData pMouseInputData, int pScreenLayerX, int pScreenLayerY)
		{
			return null;
		}

		/// <summary>
		/// Throws on every call so that nodes are never drawn through the generic IRenderable path.
		/// </summary>
		public void OnRender ()
		{
			throw new GameException("A SceneNode should be rendered using its 'PreRender', 'Render', 'PostRender' and optionally 'RenderChildren' methods");
		}
		
		public void Enable()
		{
			Enabled = true;
		}
		
		public void Disable()
		{
			Enabled = false;
		}
		
		public void Show()
		{
			Visible = true;
		}
		
		public void Hide()
		{
			Visible = false;
		}
	}
}
