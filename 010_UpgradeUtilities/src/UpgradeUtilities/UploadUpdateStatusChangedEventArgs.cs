using System;

namespace HERO_UpgradeUtilities
{
    /// <summary>
    /// Event arguments for upload update status changed
    /// </summary>
    public class UploadUpdateStatusChangedEventArgs : EventArgs
    {
        private E_UploadUpdateStatus _PreviousStatus;

        private E_UploadUpdateStatus _CurrentStatus;

        public UploadUpdateStatusChangedEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Previous upload status
        /// </summary>
        public E_UploadUpdateStatus PreviousStatus
        {
            get { return _PreviousStatus; }
            set { _PreviousStatus = value; }
        }

        /// <summary>
        /// Current upload status
        /// </summary>
        public E_UploadUpdateStatus CurrentStatus
        {
            get { return _CurrentStatus; }
            set { _CurrentStatus = value; }
        }
    }
}
