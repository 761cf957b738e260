/*
 * Holds one board's synch record (canister count, dispenser type and serial number) and maps it to
 * an XML file named after its element index under the parent list's DataPath. Loading and saving
 * come from BaseSerializableClass, which this class hooks through the path overrides,
 * DoCloneInfoFrom and SetDefaultData. The serial is kept as raw bytes, and the string property is
 * a view over them.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using SelbeBex.BaseClasses;
using System.ComponentModel;
using System.IO;

namespace HERO_SynchTestPOS
{
    public class TesterPOSSynchData : BaseSerializableClass
    {
        private int _CanistersNumber; 
        private  byte[] _SerialNumberBytes = new byte[8];
        private int _DispenserType; 
        private int _ElementIndex;
        private SynchDataList  _Parent;
        public TesterPOSSynchData()
            :this(0, null, false)
        {
        }

        public TesterPOSSynchData(int pElementIndex,SynchDataList pParent)
            : this(pElementIndex,pParent,false)
        {
        }
        public TesterPOSSynchData(int pElementIndex,SynchDataList pParent, bool pLoad)
        {
            _ElementIndex = pElementIndex;
            _Parent = pParent;
            if (pLoad)
                Load();
        }
        [XmlIgnore]
        [Browsable(false)]
        public override string XmlPath
        {
            get 
            {
                // Without a parent the path is empty, so XmlFullFileName is just the bare file
                // name.
                string str = "";
                if(_Parent!= null)
                    str = _Parent.DataPath;
                return str;
            }
        }
       
        public int CanistersNumber
        {
            get { return _CanistersNumber; }
            set { _CanistersNumber = value; }
        }
        
        public int DispenserType
        {
            get { return _DispenserType; }
            set { _DispenserType = value; }
        }
        [XmlIgnore]
        [Browsable(false)]
        public override string XmlFileName
        {
            get
            {
                // Element index 2 gives Board_2.xml. The index, not the list position, decides the
                // file, which is why SynchTestPOS.Read resets it after replacing an element.
                return "Board_" + _ElementIndex.ToString() + ".xml";
            }
        }
        [Browsable(false)]
        [XmlIgnore]
        public override string XmlFullFileName
        {
            get
            {
                return Path.Combine(XmlPath,XmlFileName);
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public override Exception LastException
        {
            get
            {
                return base.LastException;
            }
        }
        [XmlIgnore]
        [Browsable(false)]
        public int ElementIndex
        {
            get { return _ElementIndex; }
            set { _ElementIndex = value; }
        }

        /// <summary>
        /// Marked XmlIgnore so that only SerialNumberByte is serialized. The getter decodes every
        /// stored byte, trailing zero bytes included, and the setter resizes the array to the
        /// string's length.
        /// </summary>
        [XmlIgnore]
        public string SerialNumber
        {
            get 
            {
                return Encoding.ASCII.GetString(_SerialNumberBytes);
            }
            set
            {
               _SerialNumberBytes = Encoding.ASCII.GetBytes(value);
            }
        }

        [Browsable(false)]
        public byte[] SerialNumberByte
        {
            get { return _SerialNumberBytes; }
            set { _SerialNumberBytes = value; }
        }

        protected override void DoCloneInfoFrom(object pClone)
        {
            try
            {
                TesterPOSSynchData p = (TesterPOSSynchData)pClone;
                CanistersNumber = p.CanistersNumber;
                // Copies the array reference, so both records share the same serial bytes
                // afterwards. An argument of another type throws InvalidCastException.
                SerialNumberByte = p.SerialNumberByte;
                DispenserType = p.DispenserType;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected override void SetDefaultData()
        {
            try
            {
                _CanistersNumber = 0;
                _DispenserType = 0;
                // The defaults are count 0, type 0 and eight zero bytes, the same values
                // SynchTestPOS.Read reports as DataEmpty.
                _SerialNumberBytes = new byte[8];

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        
    }
}
