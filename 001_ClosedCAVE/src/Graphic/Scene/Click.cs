namespace ClosedCAVE.Graphic.Scene {
    /// <summary>
    /// Mouse buttons that can click on a scene node
    /// </summary>
    internal enum Click {
        Left,
        Right,
        Middle
    }
}
