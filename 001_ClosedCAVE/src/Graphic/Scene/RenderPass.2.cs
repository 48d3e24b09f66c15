namespace ClosedCAVE.Graphic.Scene {
    /// <summary>
    /// Render passes of the scene graph
    /// </summary>
    public enum RenderPass {
        First = 0,
        /// <summary>
        /// Camera shares the value 0 with First.
        /// </summary>
        Camera = 0,
        Static = 1,
        Alpha = 2,
        Last = 3,
        Select = 4,
        NotRendered = 5,
        /// <summary>
        /// Count is one past the last pass, 6 in all.
        /// </summary>
        Count = 6
    }
}
