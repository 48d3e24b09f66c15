using ClosedCAVE.Events;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;
using System;

namespace ClosedCAVE.Graphic.Scene
{
  /**
   * This Node is unique for the scene in that it allows connection of all other nodes,
   * without impacting its direct child-nodes with Transformations.
   * The renderPasses have to be created in correct ordering, as they will be rendered in order.
   */
  public class RootNode : SceneNode
  {
    /// <summary>
    /// The root never transforms its children. All nodes are grouped under one RenderPassNode per
    /// pass, and passes are handled in enum order.
    /// </summary>
    private static readonly String TAG = Log.Tag(typeof(RootNode));
    protected RenderPassNode[] RenderPasses { get; set; }

    public RootNode()
      : base(RenderPass.NotRendered)
    {
      SetToWorldTransform(Matrix4F.Identity);

      // One slot per RenderPass value below Count; the enum values must run 0..Count-1 with First
      // at 0.
      RenderPasses = new RenderPassNode[(int)RenderPass.Count];
      for (var r = RenderPass.First; r < RenderPass.Count; r++)
      {
        RenderPasses[(int)r] = r.CreateSceneNode();
      }
    }

    // Calls Init on all child-renderpasses.
    public override void Init(int pActorID)
    {
      base.Init(pActorID);

      for (int i = 0; i < RenderPasses.Length; i++)
        RenderPasses[i].Init(pActorID);
    }

    public override void AddChildNode(ISceneNode pNode)
    {
      // The node is routed by its own RenderPass; a pass at or beyond Count would be out of range.
      RenderPasses[(int)pNode.RenderPass].AddChildNode(pNode);
    }

    public override Boolean RemoveChildNode(int pActorID)
    {
      Boolean removed = false;
      for (int i = 0; i < RenderPasses.Length; i++)
      {
        // Every pass is asked, so a removal from any pass returns true.
        removed |= RenderPasses[i].RemoveChildNode(pActorID);
      }
      return removed;
    }

    public override Boolean Pick(SceneLayer pScene, PickRay pRayCast)
    {
      Boolean picked = false;
      // Passes from Hud onward are skipped, so they are neither picked nor drawn by the scene; all
      // passes before Hud are.
      var renderPassCount = (int)RenderPass.Hud;
      // Every pass before Hud is picked; no early exit, so all of them add intersections to the
      // ray.
      for (int i = 0; i < renderPassCount; i++)
      {
        RenderPassNode renderPass = RenderPasses[i];
        if (renderPass.Pick(pScene, pRayCast))
          picked = true;
      }
      return picked;
    }

    public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
    {
      for (int i = 0; i < RenderPasses.Length; ++i)
      {
        RenderPassNode renderPass = RenderPasses[i];
        renderPass.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
      }
    }

    public override void PreRender(SceneLayer pScene)
    {
      base.PreRender(pScene);
    }

    public override void RenderChildren(SceneLayer pScene)
    {
      // Same cutoff as Pick: passes at or after Hud are not rendered in the 3D scene.
      var renderPassCount = (int)RenderPass.Hud;
      for (int i = 0; i < renderPassCount; ++i)
      {
        RenderPassNode renderPass = RenderPasses[i];

        // render the RenderPassNode
        renderPass.PreRender(pScene);
        renderPass.Render(pScene);
        renderPass.RenderChildren(pScene);
        renderPass.PostRender(pScene);
      }
    }

    public override void Render(SceneLayer pScene) { }

    public override void OnDelete()
    {
      Log.e(TAG, "The Scene's RootNode has been deleted");
    }

    public override void OnAdd(SceneLayer pScene) { }
  }
}
