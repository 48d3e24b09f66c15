/*
 * Turns a RenderPass into a grouping node. RenderPassNode has no owner, draws nothing itself and
 * does nothing when added, so it only holds children for its pass. Deleting one is logged as an
 * error.
 */
using ClosedCAVE.Components;
using ClosedCAVE.Helper.Logging;

namespace ClosedCAVE.Graphic.Scene
{
    public static class RenderPassExtensions
    {
        public static RenderPassNode CreateSceneNode(this RenderPass pPass)
        {
            return new RenderPassNode(pPass);
        }
    }

    public class RenderPassNode: RenderNode<RenderComponent>
    {
        private static readonly string TAG = Log.Tag(typeof(RenderPassNode));
        public RenderPassNode(RenderPass pPass) : base(null, pPass, 25) { }

        public override void Render(SceneLayer pScene)
        { }

        public override void OnDelete()
        {
            Log.e(TAG, "The RenderPassNode '{0}' has been deleted", RenderPass);
        }

        public override void OnAdd(SceneLayer pScene)
        {}
    }
}
