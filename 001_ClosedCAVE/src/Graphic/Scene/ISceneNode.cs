using ClosedCAVE.Helper.Math;
using ClosedCAVE.Input;

namespace ClosedCAVE.Graphic.Scene {
    /// <summary>
    /// ISceneNode interface.
    /// 
    /// Every element in a 2D/3D scene has to implent this interface.
    /// </summary>
    public interface ISceneNode : IUpdatable, IRenderable {
        // Things to do before render, after rendering
        void PreRender(SceneLayer pScene);
        /// <summary>
        /// Render draws this node; RenderChildren walks its children.
        /// </summary>
        void Render(SceneLayer pScene);
        void RenderChildren(SceneLayer pScene);
        void PostRender(SceneLayer pScene);

        /// <summary>
        /// Links the node to its actor; RemoveChildNode uses the same ID.
        /// </summary>
        int ActorID { get; }

        /// <summary>
        /// The pass this node is drawn in; see RenderPass.
        /// </summary>
        RenderPass RenderPass { get; }

        // Transformation for each node
        Matrix4F GetToWorldTransform();
        Matrix4F GetFromWorldTransform();
        // SetMethods
        void SetToWorldTransform(Matrix4F pToWorld);
        /// <summary>
        /// Takes both directions so the inverse need not be computed.
        /// </summary>
        void SetToWorldTransform(Matrix4F pToWorld, Matrix4F pFromWorld);

        // Node methods
        void Init(int pActorID);
        void OnAdd(SceneLayer pScene);
        void OnDelete();
        void AddChildNode(ISceneNode pChildNode);
        /// <summary>
        /// Reports whether a child with that actor ID was removed.
        /// </summary>
        bool RemoveChildNode(int pActorID);
        bool Pick(SceneLayer pScene, PickRay pRayCast);

        /// <summary>
        /// Coordinates are relative to the screen layer; returns a node.
        /// </summary>
        ISceneNode ProcessMouseInput(Intersection pIntersection, MouseInputData pMouseInputData, int pScreenLayerX, int pScreenLayerY);
    }
}
