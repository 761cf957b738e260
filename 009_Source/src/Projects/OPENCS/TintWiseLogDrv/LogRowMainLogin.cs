/*
 * Reads and writes a login row's access level and its description, each after the LogRowMainFamily
 * step. The information field holds "Level: N" and the addition field holds the description text
 * unchanged.
 */
using SelbeBex.Statics;

namespace EvsaBex
{
    public class LogRowMainLogin : LogRowMainFamily
    {
        /// <summary>
        /// -1 means no level. It is the value after a failed parse, and it is written as an empty
        /// information field.
        /// </summary>
        private int _Level = -1;
        private string _LevelDescription = "";

        #region Constructors

        public LogRowMainLogin()
        {
            ;
        }

        public LogRowMainLogin(string pOnFileRow) : base(pOnFileRow)
        {
            ;
        }

        public LogRowMainLogin(LogRowBase pLogRowBase) : base(pLogRowBase)
        {
            ;
        }

        #endregion

        #region Properties

        public int Level
        {
            get { return _Level; }
            set { _Level = value; }
        }

        public string LevelDescription
        {
            get { return _LevelDescription; }
            set { _LevelDescription = value; }
        }

        #endregion

        protected override void OnProcessingAdditionalInformation()
        {
            try
            {
                base.OnProcessingAdditionalInformation();

                // Example: "Level: 3" becomes "3" and parses to 3. Text without a plain integer
                // after removing the prefix, including an empty field, gives -1.
                string ll = _OnFileInformation.Replace("Level: ", "");

                try
                {
                    _Level = int.Parse(ll);
                }
                catch
                {
                    _Level = -1;
                }
                _LevelDescription = _OnFileAddition;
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

                // Only non-negative levels are written, which mirrors the parser's -1 for an
                // unreadable level.
                if (_Level >= 0)
                {
                    _OnFileInformation = "Level: " + _Level.ToString();
                }
                else
                {
                    _OnFileInformation = "";
                }

                _OnFileAddition = _LevelDescription;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

    }

}
