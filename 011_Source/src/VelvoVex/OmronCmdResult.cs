/*
 * Extends the generic command result with an Omron-typed view of the NACK code and a way to load
 * the inherited result fields from a SendMessageResult.
 */
using System;

namespace VelvoVex
{
    [Serializable]
    public class OmronCmdResult : VCmdResult
    {
        public OmronCmdResult()
        {
        }

        public OmronCmdResult(E_MessageResult pInitMsgResult)
        {
            this._eResult = pInitMsgResult;
        }

        [System.Xml.Serialization.XmlIgnore]
        public new E_OmronNackErrorCodes NackErrorCode
        {
            get
            {
                return (E_OmronNackErrorCodes)(_NACKErrorCode);
            }
            set
            {
                _NACKErrorCode = (int)(value);
            }
        }

        /// <summary>
        /// Keeps the reply by reference, then copies its fields, and CmdExecuted becomes true only
        /// for an Ok result. If the argument is null, _SendMsgResult is left null and false is
        /// returned.
        /// </summary>
        public bool FromSendMessageResult(SendMessageResult pSendMessageResult)
        {
            bool bRes = false;
            try
            {
                _SendMsgResult = pSendMessageResult;

                _eResult = _SendMsgResult.eResult;
                _NACKErrorCode = _SendMsgResult.NackErrorCode;
                _RunTimeException = _SendMsgResult.RunTimeException;

                _CmdExecuted = _SendMsgResult.eResult == E_MessageResult.Ok;

                bRes = true;
            }
            catch
            {
                bRes = false;
            }
            return bRes;
        }
    }
}
