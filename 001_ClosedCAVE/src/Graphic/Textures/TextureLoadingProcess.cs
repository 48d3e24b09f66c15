/*
 * Loads queued textures a few at a time inside the game loop. LoadTexture queues resource ids, and
 * each OnUpdate passes ids to the TextureLoader until its time budget is used, posting a
 * TEXTURE_LOADED event with each result. Init must supply the loader before the first update that
 * has queued ids. The process marks itself dead on the first update that finds the queue empty.
 */
using System;
using System.Collections.Generic;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Logic;

namespace ClosedCAVE.Graphic.Textures {
    public class TextureLoadingProcess : LoadingProcess {
        private static readonly String TAG = Log.Tag(typeof(TextureLoadingProcess));

        private TextureLoader mTextureLoader;

        private Queue<string> mLoadingQueue;
        private int mProcessIntervalMicros;


        public TextureLoadingProcess(int pProcessIntervalMicros, int pLoadingCapacity) : base() {
            // The capacity only sizes the queue at start; more ids can still be queued.
            mLoadingQueue = new Queue<string>(pLoadingCapacity);
            mProcessIntervalMicros = pProcessIntervalMicros;
        }

        public void Init(TextureLoader pTextureLoader) {
            if (pTextureLoader == null) {
                throw new ArgumentNullException("pTextureLoader");
            }
            mTextureLoader = pTextureLoader;
        }

        public void LoadTexture(String pResourceID) {
            mLoadingQueue.Enqueue(pResourceID);
        }

        public override void OnStart() {
            base.OnStart();
        }

        public override void OnDelete() {
        }

        public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs) {
            if (mLoadingQueue.Count == 0) {
                Log.d(TAG, "Textures have been loaded.");
                Dead = true;
                return;
            }
            long began = GameEngine.Instance.Time.ElapsedMicros;
            long elapsed = 0;
            // The budget is checked after each load, so one update loads at least one texture and
            // can run past the interval by one load.
            while (elapsed < mProcessIntervalMicros && mLoadingQueue.Count > 0) {
                String resourceID = mLoadingQueue.Dequeue();
                TextureData texData = mTextureLoader.GetTexture(resourceID);
                GameEngine.Instance.QueueEvent(GraphicEvents.TEXTURE_LOADED, texData);
                elapsed = GameEngine.Instance.Time.ElapsedMicros - began;
            }
        }
    }
}
