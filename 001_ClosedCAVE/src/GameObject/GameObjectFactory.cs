namespace ClosedCAVE.GameObject
{
    /// <summary>
    /// Wraps game objects into object handles, each with an id of its own; 0 stays free, because
    /// a GameObject takes it as "no id yet".
    /// </summary>
    public class GameObjectFactory
    {
        private int mLastHandleId = 0;

        public ObjectHandle CreateObjectHandle(GameObject pGameObject)
        {
            mLastHandleId++;
            return new ObjectHandle(pGameObject, mLastHandleId);
        }
    }
}
