namespace ClosedCAVE.Views {
    /// <summary>
    /// Interface for views on the components from users. Defines the behavior of the view in different states
    /// </summary>
    public interface IView : IUpdatable, IRenderable {
        /// <summary>
        /// Set through OnCreate.
        /// </summary>
        int ID { get; }

        // Functions that control the state of the view
        bool Attached { get; }
        bool Initialized { get; }

        IGameLogic GameLogic { get; }

        void OnCreate(int pViewID);
        void OnAttach(IGameLogic pGameLogic);
        void OnInit();
        void OnPostInit();

        void OnDetach();

        void Hide();
        void Show();
    }
}
