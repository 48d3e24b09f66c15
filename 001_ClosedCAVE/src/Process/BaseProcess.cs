namespace ClosedCAVE.Process
{
	/// <summary>
	/// Base class for processes.
	/// Mostly used within a IProcessManager.
	/// </summary>
	public abstract class BaseProcess : IProcess, IUpdatable
	{
		#region IProcess
		#region Fields
		private bool mEnabled;
		private bool mStarted;
		private bool mDead;
		private IProcess mFollower;
		#endregion

		// State
		// -----

		public bool Enabled
		{
			get { return this.mEnabled; }
			protected set { this.mEnabled = value; }
		}

		/// <summary>
		/// Kill the process.
		/// </summary>
		public void Kill()
		{
			this.Dead = true;
		}

		public bool Started
		{
			get { return this.mStarted; }
			protected set { this.mStarted = value; }
		}

		public bool Dead
		{
			get { return this.mDead; }
			protected set { this.mDead = value; }
		}

		// Following
		// ---------
		public IProcess Follower
		{
			get { return this.mFollower; }
			set { this.mFollower = value; }
		}

		/// <summary>
		/// Marks the process as started and enabled.
		/// </summary>
		public virtual void OnStart()
		{
			this.Started = true;
			this.Enabled = true;
		}

		public void Enable()
		{
			this.Enabled = true;
		}

		public void Disable()
		{
			this.Enabled = false;
		}

		/// <summary>
		/// Prepare process to be run again.
		/// </summary>
		public virtual void Reset()
		{
			this.Started = false;
			this.Dead = false;
		}
		#endregion

		public abstract void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs);
		public abstract void OnDelete();
	}
}
