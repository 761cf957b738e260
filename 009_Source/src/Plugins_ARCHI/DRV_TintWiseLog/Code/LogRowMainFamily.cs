/*
 * Base for the main-family log rows. FromLogRowBase turns an already parsed generic row into the
 * subclass matching its type, and falls back to this class for any other type.
 */
using System;
using System.Xml.Serialization;

namespace EvsaBex
{
    /// <summary>
    /// Log row for properties parsing
    /// </summary>
    public class LogRowMainFamily : LogRowBase
    {

        public LogRowMainFamily()
        {
        }

        public LogRowMainFamily(string pOnFileRow)
            : base(pOnFileRow)
        {
        }

        /// <summary>
        /// Takes its data from an already parsed row through GetFromLogRowBase instead of parsing
        /// file text again.
        /// </summary>
        public LogRowMainFamily(LogRowBase pLogRowBase)
        {
            try
            {GetFromLogRowBase(pLogRowBase);}
            catch (Exception Ex)
            { throw Ex; }
        }

        /// <summary>
        /// Always returns a new object. TintWiseStarted, DatabaseConnection and Login rows get
        /// their own subclasses, and every other type gets a plain LogRowMainFamily. A null row
        /// throws when its Type is read.
        /// </summary>
        public static LogRowMainFamily FromLogRowBase(LogRowBase pLogRowBase)
        {
            try
            {
                LogRowMainFamily ret = null;
                switch (pLogRowBase.Type)
                {
                    case E_TWLogType.TintWiseStarted:
                        ret = new LogRowMainTintWiseStarted(pLogRowBase);
                        break;
                    case E_TWLogType.DatabaseConnection:
                        ret = new LogRowMainDatabaseConnection(pLogRowBase);
                        break;
                    case E_TWLogType.Login:
                        ret = new LogRowMainLogin(pLogRowBase);
                        break;
                    default:
                        ret = new LogRowMainFamily(pLogRowBase);
                        break;
                }
                return ret;
            }
            catch (Exception Ex)
            { throw Ex; }
        }

    }
}
