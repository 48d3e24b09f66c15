using System;
using System.Collections.Generic;
using ClosedCAVE.Logic;

namespace ClosedCAVE.Graphic.Fonts
{
	/// <summary>
	/// Loads queued fonts within a time budget per update and dies once the queue is empty.
	/// </summary>
	public class TextureFontLoadingProcess : LoadingProcess
	{
		private TextureFontLoader mTextureFontLoader;
		private Queue<FontInfo> mLoadingQueue;
		private int mLoadedCount;

		/// <summary>
		/// The time interval this process has time (in microseconds) to load fonts each update.
		/// </summary>
		private int mProcessIntervalMicros;

		/// <summary>
		/// The capacity only presizes the queue; more fonts can still be queued.
		/// </summary>
		public TextureFontLoadingProcess(int pProcessIntervalMicros, int pLoadingCapacity)
		{
			mLoadingQueue = new Queue<FontInfo>(pLoadingCapacity);
			mProcessIntervalMicros = pProcessIntervalMicros;
		}

		public void Init(TextureFontLoader pTextureFontLoader)
		{
			if(pTextureFontLoader == null)
			{
				throw new ArgumentNullException("pTextureFontLoader");
			}

			mTextureFontLoader = pTextureFontLoader;
		}

		public void LoadTextureFont(FontInfo pFontInfo)
		{
			if(pFontInfo == null)
			{
				throw new ArgumentNullException("pFontInfo");
			}

			mLoadingQueue.Enqueue(pFontInfo);
		}

		public override void OnDelete()
		{
			//nothing to disable here.
		}

		public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			// An empty queue kills the process, so fonts queued afterwards need it to be reset or
			// replaced.
			if(mLoadingQueue.Count == 0)
			{
				Dead = true;
				return;
			}

			long _startTimer = GameEngine.Instance.Time.ElapsedMicros;			// us
			long _elapsedUs = 0;												// us

			// Loop continues as long as the interval is not overdrawn.
			while (_elapsedUs < mProcessIntervalMicros && mLoadingQueue.Count > 0)
			{
				FontInfo _fontInfo;
				
				_fontInfo = mLoadingQueue.Dequeue();
				mTextureFontLoader.LoadTextureFont(_fontInfo);
				// The share of the fonts queued so far that are loaded, e.g. 1 of 2 gives 0.5.
				mLoadedCount++;
				Progress = (float)mLoadedCount / (mLoadedCount + mLoadingQueue.Count);
				TextureFont _textureFont = mTextureFontLoader.GetTextureFont(_fontInfo.FontID, true);
				
				GameEngine.Instance.QueueEvent(GraphicEvents.TEXTURE_FONT_LOADED, _textureFont);

				_elapsedUs = GameEngine.Instance.Time.ElapsedMicros - _startTimer;
			}
		}
	}

}
