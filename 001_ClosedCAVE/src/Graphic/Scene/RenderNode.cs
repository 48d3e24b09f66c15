/*
 * Defines a scene node that belongs to a render component and keeps an ordered list of child
 * nodes. Pick, render and update calls are forwarded to the children in list order, and each child
 * recurses the same way. Visible controls whether a child is picked and drawn, while Enabled
 * controls whether it is updated.
 */
using System.Collections.Generic;
using ClosedCAVE.Components;

namespace ClosedCAVE.Graphic.Scene
{
	
	public abstract class RenderNode<T> : SceneNode where T : RenderComponent
	{
		private List<ISceneNode> mChildren;
		
		#region Properties
		private T mOwner;
		public T Owner {
			get { return mOwner; }
			protected set { mOwner = value; }
		}
		#endregion

		public RenderNode(T pOwner, RenderPass pPass) : this(pOwner, pPass, 0)
		{			
		}
		
		public RenderNode(T pOwner, RenderPass pPass, int pEstimatedChildren)
			: base(pPass)
		{
			Owner = pOwner;
			// pEstimatedChildren only sizes the list up front; the list still grows past it.
			mChildren = new List<ISceneNode>(pEstimatedChildren);
		}

		#region Override SceneNode
		public override void Init(int pActorID)
		{
			base.Init(pActorID);
			// Nodes become visible as soon as they are initialized.
			Show();
		}
		
		public override void AddChildNode(ISceneNode pNode)
		{
			mChildren.Add(pNode);
		}
		
		/// <summary>
		/// Searches depth first through all descendants and removes only the first node with a
		/// matching actor ID, stopping at the first removal.
		/// </summary>
		public override bool RemoveChildNode(int pActorID)
		{
			for (int i = 0;i<mChildren.Count;i++)
			{
				ISceneNode lNode = mChildren[i];
				if (lNode.ActorID == pActorID)
				{
					mChildren.RemoveAt(i);
					return true;
				}
				else
				{
					if (lNode.RemoveChildNode(pActorID))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Keeps going after a hit so that every visible child can record its own intersections.
		/// Returns true if any child was hit; the node itself contributes no geometry here.
		/// </summary>
		public override bool Pick(SceneLayer pScene, PickRay pRayCast)
		{
			bool lResult = false;
			for (int i = 0; i < mChildren.Count; i++)
			{
				ISceneNode lNode = mChildren[i];
				if (lNode.Visible) 
				{
					if (lNode.Pick(pScene, pRayCast))
					{
						lResult = true;
					}
				}
			}
			return lResult;
		}

		public override void RenderChildren(SceneLayer pScene)
		{
			for (int i = 0; i < mChildren.Count; i++)
			{
				ISceneNode lNode = mChildren[i];
				if (lNode.Visible) 
				{
					// PreRender runs first and PostRender last, so the child's own draw and its
					// whole subtree render between them.
					lNode.PreRender(pScene);
					lNode.Render(pScene);
					lNode.RenderChildren(pScene);
					lNode.PostRender(pScene);
					
				}
			}
		}
		
		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			for (int i = 0; i < mChildren.Count; i++)
			{
				ISceneNode lNode = mChildren[i];
				if (lNode.Enabled)
				{
					lNode.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
				}
			}
		}
		#endregion
	}
}
