using OpenTK.Audio.OpenAL;

namespace ClosedCAVE.Audio
{
    /// <summary>
    /// A sound that the mixer plays on one source of its pool; the source goes back to the pool
    /// once the sound has stopped.
    /// </summary>
    public class Sound
    {
        private int mSource;

        public Sound(int pSource)
        {
            mSource = pSource;
        }

        public int Source
        {
            get { return mSource; }
        }

        public bool IsStopped
        {
            get { return AL.GetSourceState(mSource) == ALSourceState.Stopped; }
        }
    }
}
