/*
 * Log row for the TintWise-started entry. It moves the row's _OnFileInformation text into Version
 * when the row is processed, and writes Version back when the row is calculated.
 */
using System;
using System.Xml.Serialization;

namespace EvsaBex
{
    /// <summary>
    /// Log row for properties parsing
    /// </summary>
    public class LogRowMainTintWiseStarted : LogRowMainFamily
    {
        string _Version = "";
        
        public LogRowMainTintWiseStarted()
        {
        }

        public LogRowMainTintWiseStarted(string pOnFileRow)
            : base(pOnFileRow)
        {
        }

        public LogRowMainTintWiseStarted(LogRowBase pLogRowBase)
            : base(pLogRowBase)
        {
        }

        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        /// <summary>
        /// Base processing runs first, then the on-file information text becomes Version unchanged.
        /// </summary>
        protected override void OnProcessingAdditionalInformation()
        {
            try
            {
                base.OnProcessingAdditionalInformation();
                _Version = _OnFileInformation;
            }
            catch (Exception Ex)
            { throw Ex; }
        }

        /// <summary>
        /// Base calculation runs first, then _OnFileInformation is overwritten with Version,
        /// replacing anything the base put there.
        /// </summary>
        protected override void OnCalculatingAdditionalInformation()
        {
            try
            {
                base.OnCalculatingAdditionalInformation();
                _OnFileInformation = _Version;
            }
            catch (Exception Ex)
            { throw Ex; }
        }
    }
}
