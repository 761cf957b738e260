/*
 * Gives ModBus reads their own result type by building the generic read result from a send result
 * and copying every field into a ModBusReadAreaResult.
 */
using System;
using VelvoVex;

namespace TelbeLia
{
    [Serializable()]
    public class ModBusReadAreaResult : ReadAreaResult
    {
        #region Costruttori
        public ModBusReadAreaResult()
        {

        }
        /// <summary>
        /// Private, so only FromSendMessageResult uses it, copying each field of an already built
        /// ReadAreaResult.
        /// </summary>
        private ModBusReadAreaResult(ReadAreaResult pReadArea)
        {
            try
            {
                WordList = pReadArea.WordList;
                eResult = pReadArea.eResult;
                MsgDataMasterSend = pReadArea.MsgDataMasterSend;
                MsgDataSlaveResponse = pReadArea.MsgDataSlaveResponse;
                MsgFullMasterSend = pReadArea.MsgFullMasterSend;
                MsgFullSlaveResponse = pReadArea.MsgFullSlaveResponse;
                NackErrorCode = pReadArea.NackErrorCode;
                NumberOfSends = pReadArea.NumberOfSends;
                RunTimeException = pReadArea.RunTimeException;
            }
            catch (Exception ex)
            {

                throw ex;
            }


        }
        #endregion
        #region Metodi
        /// <summary>
        /// 'new' hides the base static of the same name, so calls through ModBusReadAreaResult get
        /// the derived type while the base version still does the conversion.
        /// </summary>
        public new static ModBusReadAreaResult FromSendMessageResult(SendMessageResult pSendMsgResult)
        {
            try
            {
                return new ModBusReadAreaResult(ReadAreaResult.FromSendMessageResult(pSendMsgResult));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
