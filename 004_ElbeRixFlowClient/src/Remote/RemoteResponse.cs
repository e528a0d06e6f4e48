using System;

namespace ElbeRix.Flow.Client.Remote
{
	/// <summary>
	/// A remote response
	/// </summary>
	public abstract class RemoteResponse : IDisposable
	{
		/// <summary>
		/// Gets the response status.
		/// </summary>
		public abstract ResponseStatus Status { get; }

		/// <summary>
		/// Gets the response body.
		/// </summary>
		public abstract System.IO.Stream ResponseBody { get; }

		/// <summary>
		/// Indicates whether a remote error was stored in the response body.
		/// </summary>
		public abstract bool FailureInResponseBody { get; }



		/// <summary>
		/// Returns true if the response has successful status.
		/// </summary>
		public bool IsSuccessStatus
		{
			get
			{
				// Only OK counts as success; any other status, including other 2xx-like values the
				// enum may hold, makes this false.
				return this.Status == ResponseStatus.OK;
			}
		}

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		/// <param name="disposing">True when actually disposing.</param>
		protected abstract void Dispose(Boolean disposing);

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public void Dispose()
		{
			// Lets a derived class free its stream and other resources; no finalizer is declared
			// here, so suppressing finalization only matters for subclasses that add one.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteResponse"/> class.
		/// </summary>
		protected RemoteResponse()
		{
		}

	}
}
