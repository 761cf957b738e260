using System;
using System.Threading;

namespace VelvoVex
{
	/// <summary>
	/// This is a base class to handle the auto refresh data thread
	/// Use it all to derive a new class that retrive a data and update it periodically
	/// </summary>
	[Serializable()]
	public class AutoRefreshManagerBaseClass : IDisposable
	{
		#region Class internal data
		//---------------------------
		public event EventHandler Refreshed;
		//---------------------------
		int									_AutoRefreshInterval = 2500;
		/// <summary>
		/// The interval is in milliseconds, because it is passed straight to Thread.Sleep.
		/// </summary>
		bool								_AutoRefreshEnabled = false;
		//---------------------------
		private object			_LockObj = new object();
		/// <summary>
		/// Only one worker exists at a time. Start refuses to run while _AutoRefreshEnabled is set.
		/// </summary>
		private	Thread			_AutoRefreshThread = null;
		#endregion
		//*****************************************************************************
		#region Constructors/Destructor
		/// <summary>
		/// Class constructor. 
		/// Intialize the global resource of it
		/// </summary>
		public AutoRefreshManagerBaseClass() : base()
		{
			// This runs from the base constructor, before the body of any derived constructor.
			// Overrides must not rely on state that those bodies set.
			OnInitialize();
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Class Destructor. 
		/// Release all the resource of it
		/// </summary>
		~AutoRefreshManagerBaseClass()
		{
			try
			{
				StopAutoRefresh();
			}
			catch
			{
			}
		}
		#endregion
		//*****************************************************************************
		#region Overridable methods
		protected virtual void OnInitialize()
		{
		}
		#endregion
		//*****************************************************************************
		#region Standard Properties

		/// <summary>
		/// Set/Return the interval between each auto refresh
		/// </summary>
		public int AutoRefreshInterval
		{
			get { return(_AutoRefreshInterval); }
			set { _AutoRefreshInterval = value; }
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Returns TRUE if the Auto Refresh is on
		/// </summary>
		public bool AutoRefreshEnabled
		{
			get { return(_AutoRefreshEnabled); }
			set
			{
				// Setting the same value again does nothing. Setting true starts the worker with
				// the current AutoRefreshInterval.
				if(_AutoRefreshEnabled != value)
				{
					if(value)
					{
						StartAutoRefresh();
					}
					else
					{
						StopAutoRefresh();
					}
				}
			}
		}
		#endregion
		//*****************************************************************************
		#region Class Methods
		/// <summary>
		/// Start the Auto Refresh mechanism
		/// </summary>
		public bool StartAutoRefresh(int pAutoRefreshInterval)
		{
			bool	OK = false;

			try
			{
				// While the worker is running, the call returns false and the interval argument is
				// ignored.
				if(!_AutoRefreshEnabled)
				{
					_AutoRefreshInterval = pAutoRefreshInterval;
					_AutoRefreshEnabled = true;
					//------------------
					_AutoRefreshThread = new Thread(new ThreadStart(AutoRefresh));
					// A background thread does not keep the process alive on exit.
					_AutoRefreshThread.IsBackground = true;
					_AutoRefreshThread.Start();
					OK = true;
				}
			}
			catch
			{
				OK = false;
			}
			return(OK);
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Start the Auto refresh mechanism
		/// </summary>
		public bool StartAutoRefresh()
		{
			return(StartAutoRefresh(_AutoRefreshInterval));
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Stop the Auto Refresh mechanism
		/// </summary>
		public bool StopAutoRefresh()
		{
			bool	OK = false;

			try
			{
				// Returns false when the worker is not running, so repeated calls from Dispose and
				// the finalizer are harmless.
				if(_AutoRefreshEnabled)
				{
					_AutoRefreshEnabled = false;
					//------------------
					_AutoRefreshThread.Abort();
					OK = true;
				}
			}
			catch
			{
				OK = false;
			}
			return(OK);
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Auto refresh mechanism 
		/// </summary>
		private void AutoRefresh()
		{
			try
			{
				// Refreshed is raised on this worker thread, not on the caller's thread. UI
				// handlers have to marshal the call themselves.
				while(_AutoRefreshEnabled)
				{
					DoRefresh();
					OnRefreshed();
					// The flag is checked again so that a stop requested during the refresh skips
					// the final sleep.
					if(_AutoRefreshEnabled)
					{
						// The interval is read on every pass, so a change takes effect from the
						// next sleep.
						Thread.Sleep(_AutoRefreshInterval);
					}
				}
			}
			catch(ThreadAbortException)
			{
			}
			catch(Exception)
			{
				// An exception from DoRefresh ends the loop and clears the flag without reporting
				// anything. StartAutoRefresh can then start it again.
				_AutoRefreshEnabled = false;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Release all the resource of it
		/// </summary>
		public void Dispose()
		{
			try
			{
				StopAutoRefresh();
			}
			catch
			{
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Must override in the derived class
		/// </summary>
		protected virtual void DoRefresh()
		{
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Methods that triggs the Refreshed event
		/// </summary>
		protected void OnRefreshed()
		{
			// Subscriber exceptions are swallowed here, so a failing handler cannot stop the
			// refresh loop.
			try
			{
				if(Refreshed != null)
				{
					Refreshed(this, EventArgs.Empty);
				}
			}
			catch
			{
			}
		}
		#endregion
	}
}
