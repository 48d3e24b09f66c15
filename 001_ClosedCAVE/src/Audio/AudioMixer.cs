using System;
using System.Collections.Generic;

using OpenTK.Audio;
using OpenTK.Audio.OpenAL;
using ClosedCAVE.Audio.Resources;
using ClosedCAVE.Helper.Logging;

namespace ClosedCAVE.Audio
{
	public class AudioMixer
	{
		//SFX volume keys
		public static float SfxMasterVol;
		public static float SfxEffectVol;
		public static float SfxMusicVol;
		public static float SfxSpeechVol;
		
		private AudioContext mContext;
		private static readonly AudioMixer mInstance = new AudioMixer();
		private Stack<int> mSourcePool;
		private int mMaxSources;
		private List<Sound> mSounds;
		private SoundLibrary mSoundLibrary;
		public bool mInitialized = false;
		
		//Default values for distances with the Inverse Distance Clamped model
		public static float DefaultMinDist = 350.0f;
		public static float DefaultMaxDist = 3500.0f;


		/// <summary>
		/// Gets the singleton instance of the audio mixer.
		/// </summary>
		public static AudioMixer Instance
		{
			get { return AudioMixer.mInstance; }
		}

		private AudioMixer()
		{
		}

		public void Init()
		{
			mContext = new AudioContext();
			mMaxSources = 32;
			mSourcePool = new Stack<int>(mMaxSources);
			for (int i = 0; i < mMaxSources; i++)
				mSourcePool.Push(AL.GenSource());
			mSounds = new List<Sound>();
			mSoundLibrary = new SoundLibrary();
			mInitialized = !CheckOpenALErrors();
		}

		private bool CheckOpenALErrors(bool silent=false)
		{
				bool errorFound = false;
				//Check for OpenAL errors. Multiple errors may have occured.
				while (AL.GetError() != ALError.NoError)
				{
					errorFound = true;
				}
				// The debugger breaks only when not silent and a debugger is attached; the result
				// is returned either way.
				if (errorFound && !silent && System.Diagnostics.Debugger.IsAttached)
					System.Diagnostics.Debugger.Break();
				return errorFound;
		}

		public int RequestSource()
		{
			// 0 is returned when the pool is empty, so callers must treat 0 as no source.
			if (mSourcePool.Count > 0)
				return mSourcePool.Pop ();
			else
				return 0;
		}

		//Brings the source state into the initial state and frees it
		public void FreeSource(int pSource)
		{
			// Rewinding stops a playing or paused source, so its buffer can then be detached; this
			// leaves the source idle and empty before reuse. The pool is a stack, so this source is
			// the next one handed out.
			AL.SourceRewind(pSource);
			AL.Source(pSource, ALSourcei.Buffer, 0);
			mSourcePool.Push(pSource);
		}

		public void PlaySound(string pFileName)
		{
			// The file is loaded before a source is taken, so a file that fails to load keeps no
			// source. Without a free source the sound is not played.
			int buffer = mSoundLibrary.GetBuffer(pFileName);
			int source = RequestSource();
			if (source == 0)
				return;
			AL.Source(source, ALSourcei.Buffer, buffer);
			AL.SourcePlay(source);
			mSounds.Add(new Sound(source));
			CheckOpenALErrors();
		}

		//Returns the sources of stopped sounds to the pool
		public void Update()
		{
			for (int i = mSounds.Count - 1; i >= 0; i--)
			{
				if (mSounds[i].IsStopped)
				{
					FreeSource(mSounds[i].Source);
					mSounds.RemoveAt(i);
				}
			}
		}
	}
}
