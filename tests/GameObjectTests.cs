/*
 * Checks that updating a game object through its factory-made handle passes the same delta time on
 * to its components.
 */
using ClosedCAVE.GameObject;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Game objects and their components, joined by the factory's object handles.
    /// </summary>
    public class GameObjectTests
    {
        private class CountingComponent : Component
        {
            public int Updates;
            public int LastDeltaTime;

            /// <summary>
            /// Derived from the component's own type.
            /// </summary>
            public override int CType { get { return CTypeFromType(typeof(CountingComponent)); } }

            public override void OnUpdate(int pDeltaTime)
            {
                Updates++;
                LastDeltaTime = pDeltaTime;
            }
        }

        [Fact]
        public void AComponentIsUpdatedWithItsObjectsDeltaTime()
        {
            var component = new CountingComponent();
            var gameObject = new GameObject();
            gameObject.AddComponent(component);
            ObjectHandle handle = new GameObjectFactory().CreateObjectHandle(gameObject);

            // One 16 ms update reaches the component once, carrying 16.
            handle.OnUpdate(16);

            Assert.Equal(1, component.Updates);
            Assert.Equal(16, component.LastDeltaTime);
        }
    }
}
