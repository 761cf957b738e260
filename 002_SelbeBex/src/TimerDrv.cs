/*
 * Runs a timer on its own background thread that raises the Timer event once per Interval, passing
 * the time of day of the previous and current tick so that handlers can test whether a given time
 * fell between them. Enabling the timer starts a new thread. Disabling it only clears a flag, and
 * the thread exits when it next wakes. Each loop checks that it is still the registered thread, so
 * an old thread stops once a restart has replaced it.
 */
using System;
using System.Threading;

namespace SelbeBex
{
    public delegate void TimerEventHandler(object sender, TimerEventArgs e);

    public class TimerDrv
    {
        #region Events
        /// <summary>
        /// Subscribers are added and removed under a lock on this instance, and they are invoked on
        /// the timer thread, not on the thread that subscribed.
        /// </summary>
        private TimerEventHandler _TimerHandler;
        public event TimerEventHandler Timer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _TimerHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _TimerHandler -= value;
            }
        }
        #endregion

        #region Variables
        private bool _Enabled = false;
        private volatile Thread _TimerThread = null;
        /// <summary>
        /// Numero di millisecondi da attendere tra una chiamata dell'evento e la successiva
        /// </summary>
        private int _Interval = 1000;
        #endregion

        #region Proprietà
        /// <summary>
        /// Read at every sleep, so a change takes effect from the next wait. Thread.Sleep rejects
        /// negative values other than -1.
        /// </summary>
        public int Interval
        {
            get { return _Interval; }
            set { _Interval = value; }
        }
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                // Only a change of state starts or stops anything, so setting true twice does not
                // start a second thread.
                if (value != _Enabled)
                {
                    if (value)
                    {
                        StartTimer();
                    }
                    else
                    {
                        StopTimer();
                    }
                }
            }
        }
        #endregion

        #region Constructors
        public TimerDrv()
        {
        }
        public TimerDrv(int pInterval)
        {
            _Interval = pInterval;
        }
        #endregion

        #region Destructors
        ~TimerDrv()
        {
            try
            {
                _Enabled = false;
            }
            catch
            {
            }
        }
        #endregion

        #region Funzioni e Procedure
        public void StartTimer()
        {
            try
            {
                if (!_Enabled)
                {
                    _Enabled = true;
                    // The thread is set as the current timer thread before it starts, so its first
                    // loop check already matches it.
                    Thread processThread = new Thread(new ThreadStart(TimerCycle));
                    _TimerThread = processThread;
                    processThread.IsBackground = true;
                    processThread.Start();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Does not wait for the thread to end. A thread that is asleep wakes after up to one
        /// Interval and then exits without raising the event.
        /// </summary>
        public void StopTimer()
        {
            _Enabled = false;
        }
        private void TimerCycle()
        {
            try
            {
                _Enabled = true;
                TimeSpan PreviousExTimer = DateTime.Now.TimeOfDay;
                bool firstTimer = true;

                // A thread that is no longer the one in _TimerThread leaves the loop even while
                // _Enabled is true.
                while (_Enabled && _TimerThread == Thread.CurrentThread)
                {
                    // Handlers run synchronously after the sleep, so the period between ticks is
                    // Interval plus the time the handlers take.
                    Thread.Sleep(_Interval);
                    if (_Enabled && _TimerThread == Thread.CurrentThread)
                    {
                        TimerEventArgs TimerArgs = new TimerEventArgs();
                        TimerArgs.IsFirstTimer = firstTimer;
                        // On the first tick PreviousTimer is the time the thread started.
                        TimerArgs.PreviousTimer = PreviousExTimer;
                        TimerArgs.CurrentTimer = DateTime.Now.TimeOfDay;
                        OnTimer(TimerArgs);
                        PreviousExTimer = TimerArgs.CurrentTimer;
                        firstTimer = false;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        protected virtual void OnTimer(TimerEventArgs e)
        {
            try
            {
                if (_TimerHandler != null)
                    _TimerHandler(this, e);
            }
            catch (Exception e1)
            {
                throw e1;
            }
        }

        #endregion
    }
    public class TimerEventArgs
    {
        #region Variables
        private TimeSpan _CurrentTimer = new TimeSpan(0, 0, 0);
        private TimeSpan _PreviousTimer = new TimeSpan(0, 0, 0);
        private bool _IsFirstTimer = false;
        #endregion

        #region Proprietà
        public TimeSpan PreviousTimer
        {
            get { return _PreviousTimer; }
            set { _PreviousTimer = value; }
        }
        public TimeSpan CurrentTimer
        {
            get { return _CurrentTimer; }
            set { _CurrentTimer = value; }
        }
        public bool IsFirstTimer
        {
            get { return _IsFirstTimer; }
            set { _IsFirstTimer = value; }
        }
        #endregion

        #region Costruttori
        public TimerEventArgs()
        {
        }
        #endregion

        #region Funzioni e Procedure
        /// <summary>
        /// Tests the half-open window (PreviousTimer, CurrentTimer]. For example, with a previous
        /// tick at 10:00:00 and a current tick at 10:00:01, 10:00:01 returns true and 10:00:00
        /// returns false, so each time falls in only one tick. If the window crosses midnight,
        /// CurrentTimer is less than PreviousTimer and no time matches.
        /// </summary>
        public bool IsTimeInInterval(TimeSpan pTime)
        {
            try
            {
                return (pTime > _PreviousTimer && pTime <= _CurrentTimer);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
    }
}
