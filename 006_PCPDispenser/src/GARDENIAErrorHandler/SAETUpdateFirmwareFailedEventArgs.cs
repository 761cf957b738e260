using System;

namespace TelbeLia
{
    /// <summary>
    ///     Update firmware failed event args
    /// </summary>
    [Serializable()]
    public class SAETUpdateFirmwareFailedEventArgs : EventArgs
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public SAETUpdateFirmwareFailedEventArgs()
            : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        public SAETUpdateFirmwareFailedEventArgs(CheckForSAETUpdateFirmwareResult pFailedUpdate, int pBoardIndex)
            :base()
        {
            // The result is kept by reference, so later changes to that object show through
            // FailedUpdate.
            _FailedUpdate = pFailedUpdate;
            _BoardIndex = pBoardIndex;
        }

        /// <summary>
        ///  failed update log
        /// </summary>
        private CheckForSAETUpdateFirmwareResult _FailedUpdate;

        /// <summary>
        /// Failed update log
        /// </summary>
        public CheckForSAETUpdateFirmwareResult FailedUpdate
        {
            get { return _FailedUpdate; }
            set { _FailedUpdate = value; }
        }


        /// <summary>
        /// Board index
        /// </summary>
        private int _BoardIndex;

        /// <summary>
        /// Board index
        /// </summary>
        public int BoardIndex
        {
            // With the parameterless constructor, FailedUpdate stays null and BoardIndex stays 0.
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        /// <summary>
        /// Retry flag
        /// </summary>
        private bool _Retry;

        /// <summary>
        /// Retry flag
        /// </summary>
        public bool Retry
        {
            // Retry starts false and has a public setter, so whoever receives these args can
            // change it on the same instance.
            get { return _Retry; }
            set { _Retry = value; }
        }

    }
}
