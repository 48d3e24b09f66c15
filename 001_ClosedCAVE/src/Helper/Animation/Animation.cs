namespace ClosedCAVE.Helper.Animation
{
    /// <summary>
    /// Calculates a progress value from [0:1] from the current Time and DurationMs
    /// </summary>
	public class Animation : IUpdatable
	{
		/// <summary>
		/// Tracks progress from 0 to 1 over DurationMs, driven by the frame deltas passed to
		/// OnUpdate. StartTimeMs is stored but not used in the calculation.
		/// </summary>
		public bool Enabled
		{
            get; protected set;
		}
		public int DurationMs
		{
            get; protected set;
		}
		public long StartTimeMs
		{
            get; protected set;
		}
		public float Progress
		{
            get; protected set;
		}
		public int ProgressTimeMs
		{
            get; protected set;
		}
		public bool Started
		{
            get; protected set;
		}
		public bool Finished
		{
            get; protected set;
		}
		public bool Repeat
		{
            get; set;
		}

		#region Constructors
		public Animation()
		{
			Reset();
			// Nothing runs before Start, so OnUpdate leaves a new animation alone.
			Finished = true;
			DurationMs = 0;
			StartTimeMs = 0;
			Repeat = false;
		}
		public void Start(int pDurationMs, long pStartTimeMs = 0, bool pReapeat = false)
		{
			Reset();
			DurationMs = pDurationMs;
			StartTimeMs = pStartTimeMs;
			Repeat = pReapeat;
			Started = true;
		}
		#endregion

        /// <summary>
        /// Updates the animation state.
        /// </summary>
        /// <param name="pTimeDeltaMs">the time since last frame in ms</param>
        /// <param name="pTimeElapsedMs">the absolute time elapsed until now in ms</param>
		public void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
		{
			if (!Finished)
			{

                // A duration of 0 makes Progress NaN here, or a division-by-zero exception when
                // Repeat is on, before the completion check below.
                ProgressTimeMs += pTimeDeltaMs;
                if (Repeat)
                {
                    // With Repeat, the elapsed time wraps around and never reaches DurationMs, so
                    // the animation never finishes on its own. For example, 1100 ms into a 1000 ms
                    // animation gives progress 0.1.
                    ProgressTimeMs %= DurationMs;
                }
                Progress = (float)ProgressTimeMs / DurationMs;
                // Progress is clamped to exactly 1 at the end, so the last frame lands on the end
                // value.
                if (ProgressTimeMs >= DurationMs)
                {
                    ProgressTimeMs = DurationMs;
                    Progress = 1f;
                    Finished = true;
                }
			}
		}
		public void Stop()
		{ //abort by setting values to end result
			ProgressTimeMs = DurationMs;
			Progress = 1f;
			Finished = true;
		}
		public void Reset()	//just set progress to zero (not Started and not Finished)
		{
			Progress = 0f;
			ProgressTimeMs = 0;
			Started = false;
			Finished = false;
		}
		/// <summary>
		/// Mirrors the current progress so the animation can run backwards from the same point. For
		/// example, progress 0.3 becomes 0.7 and the animation resumes. It does nothing before
		/// Start.
		/// </summary>
		public void Revert()
		{
			if (Started)
			{
				ProgressTimeMs = DurationMs - ProgressTimeMs;
				Progress = 1f - Progress;
				Finished = false;
			}
		}
	}
}
