/*
 * Base for drawables bound to the game object passed at construction.
 */
namespace ClosedCAVE.GameObject
{
    public abstract class Shape
    {
        protected GameObject mGameObject;

        public abstract void OnRender();

        public Shape(GameObject pGameObject)
        {
            mGameObject = pGameObject;
        }
    }
}
