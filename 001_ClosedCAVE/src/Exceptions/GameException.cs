using System;

namespace ClosedCAVE.Exceptions
{
	/// <summary>
	///		<b>GameException</b>
	/// 
	/// Exception thrown when an in-game error occurs.
	/// 
	/// Example: An actor that is stored in an array and provides an int-key for 
	/// accessing is requested with a key it is not registered with.
	/// </summary>
	public class GameException : ApplicationException
	{
		/// <summary>
		/// Constructor for just an error message.
		/// </summary>
		/// <param name="pMessage">The message that describes the error.</param>
		public GameException(string pMessage) :
			base(pMessage)
		{ }

		/// <summary>
		/// Constructor for an error message and an actual exception that was thrown.
		/// </summary>
		/// <param name="pMessage">The message that describes the error.</param>
		/// <param name="pCause">The exception was caught for generating this exception.</param>
		public GameException(string pMessage, Exception pCause) :
			base(pMessage, pCause)
		{ }
	}
}
