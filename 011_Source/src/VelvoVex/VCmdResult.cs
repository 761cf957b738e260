/*
 * Holds the outcome of a sent command: whether it ran, the message result, NACK code, exception,
 * demo-mode flag and the raw SendMessageResult. Every public property is marked XmlIgnore, so
 * XmlSerializer writes none of them.
 */
using System;

namespace VelvoVex
{
    [Serializable]
    public class VCmdResult
    {
        public VCmdResult()
        {
        }

        /// <summary>
        /// Sets only the message result, and CmdExecuted stays false until it is set.
        /// </summary>
        public VCmdResult(E_MessageResult pInitMsgResult)
        {
            this._eResult = pInitMsgResult;
        }

        protected bool _CmdExecuted;

        [System.Xml.Serialization.XmlIgnore]
        public virtual bool CmdExecuted
        {
            get { return _CmdExecuted; }
            set { _CmdExecuted = value; }
        }

        protected E_MessageResult _eResult;

        [System.Xml.Serialization.XmlIgnore]
        public virtual E_MessageResult eResult
        {
            get { return _eResult; }
            set { _eResult = value; }
        }

        protected int _NACKErrorCode;

        [System.Xml.Serialization.XmlIgnore]
        public virtual int NackErrorCode
        {
            get { return _NACKErrorCode; }
            set { _NACKErrorCode = value; }
        }
        /// <summary>
        /// Starts as an empty Exception rather than null, so RunTimeException is non-null until
        /// something assigns it.
        /// </summary>
        protected Exception _RunTimeException = new Exception();

        [System.Xml.Serialization.XmlIgnore]
        public virtual Exception RunTimeException
        {
            get { return _RunTimeException; }
            set { _RunTimeException = value; }
        }
        protected bool _InDemoMode;

        [System.Xml.Serialization.XmlIgnore]
        public virtual bool InDemoMode
        {
            get { return _InDemoMode; }
            set { _InDemoMode = value; }
        }

        /// <summary>
        /// This is also non-null by default, and FromSendMessageResult in OmronCmdResult replaces
        /// it with the reply it is given.
        /// </summary>
        protected SendMessageResult _SendMsgResult = new SendMessageResult();

        [System.Xml.Serialization.XmlIgnore]
        public virtual SendMessageResult SendMsgResult
        {
            get
            {
                return _SendMsgResult;
            }
            set
            {
                _SendMsgResult = value;
            }
        }
    }
}
