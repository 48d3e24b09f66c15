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
        /// <summary>
        /// Hud and the passes after it are neither picked nor drawn by the scene's RootNode.
        /// </summary>
        Hud = 5,
        NotRendered = 6,
        /// <summary>
        /// Count is one past the last pass, 7 in all.
        /// </summary>
        Count = 7
    }
}
