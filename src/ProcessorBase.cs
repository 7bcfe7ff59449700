using System;

namespace CaptchaService
{
	/// <summary>
	/// Answers some of the requests that the host receives.
	/// </summary>
	public abstract class ProcessorBase
	{
		/// <summary>
		/// Handles the specified request.
		/// </summary>
		/// <param name="message">The request.</param>
		/// <returns>True if this instance has answered the request.</returns>
		public abstract bool Handle(IMessage message);
	}
}
