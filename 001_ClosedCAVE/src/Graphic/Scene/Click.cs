namespace ClosedCAVE.Graphic.Scene {
    /// <summary>
    /// Mouse buttons that can click on a scene node
    /// </summary>
    internal enum Click {
        /// <summary>
        /// Internal, so it is visible only in this assembly.
        /// </summary>
        Left,
        Right,
        Middle
    }
}
