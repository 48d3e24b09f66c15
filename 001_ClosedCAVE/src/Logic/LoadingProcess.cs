using ClosedCAVE.Process;

namespace ClosedCAVE.Logic
{
	/// <summary>
	/// Progress is left to subclasses to set; nothing here keeps it in any range.
	/// </summary>
	public abstract class LoadingProcess : BaseProcess
	{
		private float mProgress;

		/// <summary>
		/// Gets the current progress of the current load task.
		/// </summary>
		/// <value>The progress.</value>
		public float Progress
		{
			get
			{
				return mProgress;
			}
			protected set
			{
				mProgress = value;
			}
		}

		protected LoadingProcess()
		{
		}
	}
}
