using ClosedCAVE.Interface.Loading;

namespace ClosedCAVE.Scene
{
    /// <summary>
    /// The scene the SceneManager opens at start: the ClosedCAVE logo, until the game's state
    /// manager moves on.
    /// </summary>
    public class LoadingScene : Scene
    {
        public LoadingScene()
            : base("Loading")
        {
        }

        public override void OnCreate()
        {
            AddLabel(new ClosedCAVELabel());
        }
    }
}
