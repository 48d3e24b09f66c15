/*
 * Adds rendering to an updatable list: OnRender draws every current item through the overridable
 * RenderItem without checking Visible, and items queued with Add appear only after an update joins
 * them.
 */
namespace ClosedCAVE.Util
{
    public class RenderableList<T> : UpdatableList<T>, IRenderable
        where T : IRenderable, IUpdatable
    {
        public bool Visible { get; protected set; }

        public RenderableList() : this(8, 4, 4) {}
        public RenderableList(int pCapacity, int pAddCapacity, int pRemoveCapacity)
            : base(pCapacity, pAddCapacity, pRemoveCapacity)
        {
        }

        public void OnRender()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                RenderItem(Items[i]);
            }
        }

        protected virtual void RenderItem(T pItem)
        {
            pItem.OnRender();
        }
    }
}
