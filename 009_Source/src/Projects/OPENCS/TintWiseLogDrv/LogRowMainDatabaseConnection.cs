/*
 * Adds a Version string to a LogRowMainFamily row and stores it one-to-one in the information
 * field. Parsing copies _OnFileInformation into Version after the base step, and writing copies
 * Version back into that field.
 */
namespace EvsaBex
{
    public class LogRowMainDatabaseConnection : LogRowMainFamily
    {
        private string _Version = "";

        #region Constructors

        public LogRowMainDatabaseConnection()
        {
            ;
        }

        public LogRowMainDatabaseConnection(string pOnFileRow) : base(pOnFileRow)
        {
            ;
        }

        /// <summary>
        /// Unlike the calibration and connection rows, this conversion constructor chains to the
        /// LogRowMainFamily constructor that takes a LogRowBase.
        /// </summary>
        public LogRowMainDatabaseConnection(LogRowBase pLogRowBase) : base(pLogRowBase)
        {
            ;
        }
        #endregion

        #region Properties

        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        #endregion

        protected override void OnProcessingAdditionalInformation()
        {
            try
            {
                base.OnProcessingAdditionalInformation();

                _Version = _OnFileInformation;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        protected override void OnCalculatingAdditionalInformation()
        {
            try
            {
                base.OnCalculatingAdditionalInformation();

                _OnFileInformation = _Version;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

    }

}
