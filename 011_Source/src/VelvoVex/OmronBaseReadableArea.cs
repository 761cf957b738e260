/*
 * Provides abstract bases for PLC memory areas that are read or written as a block of words. Each
 * base builds its request arguments from three virtual properties (area type, starting address and
 * word count). Their getters here all throw NotImplementedException, so a subclass must override
 * them before any arguments are built. The readable base also inherits the result fields of
 * OmronCmdResult, and FromReadAreaResult fills them from a read reply.
 */
using System;

namespace VelvoVex
{
    [Serializable]
    public abstract class OmronBaseReadableArea : OmronCmdResult, IOmronReadableArea, IOmronGetAddress, IVCdmResult
    {
        /// <summary>
        /// Every property read here throws in this class, so this succeeds only on a subclass that
        /// overrides PLCAreaType, StartingAddress and NOfWords.
        /// </summary>
        public virtual OmronReadAreaArgs GetReadAreaArgs()
        {
            try
            {
                return new OmronReadAreaArgs(this.PLCAreaType, this.StartingAddress, this.NOfWords);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies the reply's result, NACK code and exception into this object first, and the Ok
        /// check runs only if that copy returned true. A null reply makes the copy throw
        /// internally, so the method returns false.
        /// </summary>
        public virtual bool FromReadAreaResult(OmronReadAreaResult pReadAreaResult)
        {
            bool bRes = false;
            try
            {
                bRes = 
                    FromSendMessageResult(pReadAreaResult)
                    && (pReadAreaResult.eResult == E_MessageResult.Ok);
            }
            catch
            {
                bRes = false;
            }
            return bRes;
        }

        #region IOmronGetAddress Members

        [System.Xml.Serialization.XmlIgnore]
        public virtual int StartingAddress
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual int NOfWords
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region IOmronPLCArea Members

        [System.Xml.Serialization.XmlIgnore]
        public virtual E_PLCAreaType PLCAreaType
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }

    public abstract class OmronBaseWriteableArea : IOmronWriteableArea, IOmronGetAddress
    {
        /// <summary>
        /// Passes only area type and starting address, so NOfWords is not read and no word data is
        /// attached to these arguments.
        /// </summary>
        public virtual OmronWriteAreaArgs GetWriteAreaArgs()
        {
            try
            {
                return new OmronWriteAreaArgs(this.PLCAreaType, this.StartingAddress);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region IOmronGetAddress Members

        [System.Xml.Serialization.XmlIgnore]
        public virtual int StartingAddress
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual int NOfWords
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region IOmronPLCArea Members

        [System.Xml.Serialization.XmlIgnore]
        public virtual E_PLCAreaType PLCAreaType
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
