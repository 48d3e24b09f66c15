/*
 * Base for scene nodes that draw one fixed mesh. Subclasses supply the vertices, indices and
 * primitive mode. Init uploads them once into a GLVertexBuffer as static data, Render draws that
 * buffer, Pick tests the same arrays against a ray, and OnDelete frees the buffer. Init must run
 * before Render. Changes to the arrays after Init reach Pick but not the drawn buffer, because the
 * upload is not repeated.
 */
using ClosedCAVE.Components;
using ClosedCAVE.Helper.Logging;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic.Scene
{
    public abstract class RenderMeshNode<T>: RenderNode<T> where T: RenderComponent
    {
        private static readonly string TAG = Log.Tag(typeof(RenderMeshNode<T>));

        private GLVertexBuffer mVertexBuffer;
        protected abstract GLVertex[] Vertices { get; }
        protected abstract ushort[] Indices { get; }
        protected abstract BeginMode Mode { get; }

        protected int TextureID
        {
            get { return mVertexBuffer.TextureID; }
            set { mVertexBuffer.TextureID = value; }
        }

        public RenderMeshNode(T pOwner, RenderPass pPass): base(pOwner, pPass)
        {
            // The buffer object exists from construction, so TextureID can be set before Init,
            // while the GL buffer itself is only created in Init.
            mVertexBuffer = new GLVertexBuffer();
        }

        public override void Init(int pActorID)
        {
            base.Init (pActorID);

            // Create zeroes the buffer's texture id.
            int textureID = TextureID;
            mVertexBuffer.Create();
            mVertexBuffer.BufferVertexData(Vertices, BufferUsageHint.StaticDraw);
            mVertexBuffer.BufferIndexData(Indices, Mode, BufferUsageHint.StaticDraw);

            // A texture set before Init is kept.
            mVertexBuffer.TextureID = textureID;
        }

        public override void Render(SceneLayer pScene)
        {
            mVertexBuffer.Render();
        }

        public override bool Pick(SceneLayer pScene, PickRay pRayCast)
        {
            // Vertices and children are in local space, so the node's world matrix must be pushed
            // before the ray test and popped after.
            pScene.PushAndSetMatrix(ref mToWorld);
            var pick = base.Pick(pScene, pRayCast);
            // The mesh test always runs after the children are tested. A hit on either the
            // children or this mesh makes the result true.
            if (pRayCast.Pick(pScene, Vertices, Indices, Mode, this, Owner.Actor.ID))
                pick = true;
            pScene.PopMatrix();

            return pick;
        }

        public override void OnDelete()
        {
            mVertexBuffer.Delete();
        }
    }
}
