/*
 * Holds scale configuration and copies it to and from a live scale object. ScaleSettings covers
 * tare tolerance, steady tolerance and display-digit handling. SerialScaleSettings adds the serial
 * line parameters and can build a SerialPort from them. GetDataFromScale and SetDataToScale check
 * the runtime type of the scale they receive, so a serial scale passed as a plain VScale still has
 * its port settings copied. Each serial copy runs the base copy first and then the port fields.
 */
using System;
using System.IO.Ports;

namespace ZalbeTro
{
    public class ScaleSettings
    {
        /// <summary>
        /// Both tolerances are stored as plain numbers but are exchanged with the scale through the
        /// ScaleWeight of its tolerance Weight objects, so they are expressed in the scale's own
        /// unit.
        /// </summary>
        protected double _TareTolerance = 0.02;
        protected double _DefaultSteadyTolerance = 0.02;
        protected bool _AutodetectScaleDigits = true;
        protected int _ScaleDigits = 2;

        public double TareTolerance
        {
            get { return _TareTolerance; }
            set { _TareTolerance = value; }
        }
        public double DefaultSteadyTolerance
        {
            get { return _DefaultSteadyTolerance; }
            set { _DefaultSteadyTolerance = value; }
        }
        public int ScaleDigits
        {
            get { return _ScaleDigits; }
            set { _ScaleDigits = value; }
        }
        public bool AutodetectScaleDigits
        {
            get { return _AutodetectScaleDigits; }
            set { _AutodetectScaleDigits = value; }
        }

        /// <summary>
        /// Reads the four settings from pScale, overwriting whatever this instance held; if one
        /// read throws, the fields read before it keep their new values.
        /// </summary>
        public virtual void GetDataFromScale(VScale pScale)
        {
            try
            {
                _TareTolerance = pScale.TareTolerance.ScaleWeight;
                _DefaultSteadyTolerance = pScale.DefaultSteadyTolerance.ScaleWeight;
                _AutodetectScaleDigits = pScale.AutodetectScaleDigits;
                _ScaleDigits = pScale.ScaleDigits;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public virtual void SetDataToScale(VScale pScale)
        {
            try
            {
                pScale.TareTolerance.ScaleWeight = _TareTolerance;
                pScale.DefaultSteadyTolerance.ScaleWeight = _DefaultSteadyTolerance;
                pScale.AutodetectScaleDigits = _AutodetectScaleDigits;
                // ScaleDigits is pushed only when autodetection is off; with autodetection on, the
                // scale keeps its current digit count and the stored _ScaleDigits is not applied.
                if (!_AutodetectScaleDigits)
                {
                    pScale.ScaleDigits = _ScaleDigits;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    public class SerialScaleSettings : ScaleSettings
    {
        /// <summary>
        /// The defaults describe COM1 at 9600 baud, even parity, 7 data bits and one stop bit;
        /// _Handshake is left at the enum default, Handshake.None.
        /// </summary>
        protected string _PortName = "COM1";
        protected int _BaudRate = 9600;
        protected Parity _Parity = Parity.Even;
        protected StopBits _StopBits = StopBits.One;
        protected Handshake _Handshake;
        protected int _DataBits = 7;

        public string PortName
        {
            get { return _PortName; }
            set { _PortName = value; }
        }
        public int BaudRate
        {
            get { return _BaudRate; }
            set { _BaudRate = value; }
        }
        public Parity Parity
        {
            get { return _Parity; }
            set { _Parity = value; }
        }
        public StopBits StopBits
        {
            get { return _StopBits; }
            set { _StopBits = value; }
        }
        public Handshake Handshake
        {
            get { return _Handshake; }
            set { _Handshake = value; }
        }
        public int DataBits
        {
            get { return _DataBits; }
            set { _DataBits = value; }
        }
        /// <summary>
        /// Builds a new SerialPort on each call without opening it, so the caller owns it and is
        /// responsible for opening, closing and disposing it.
        /// </summary>
        public SerialPort GetSerialPort()
        {
            try
            {
                return new SerialPort(_PortName, _BaudRate, _Parity, _DataBits, _StopBits) { Handshake = _Handshake };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Checks the runtime type so that a VSerialScale typed as VScale also has its port
        /// settings read; any other scale gets only the base settings.
        /// </summary>
        public override void GetDataFromScale(VScale pScale)
        {
            try
            {
                if (pScale is VSerialScale)
                {
                    GetDataFromSerialScale((VSerialScale)pScale);
                }
                else
                {
                    base.GetDataFromScale(pScale);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Copies the base settings first, then the port settings from pScale.Port, which must not
        /// be null.
        /// </summary>
        public void GetDataFromSerialScale(VSerialScale pScale)
        {
            try
            {
                base.GetDataFromScale(pScale);
                _PortName = pScale.Port.PortName;
                _BaudRate = pScale.Port.BaudRate;
                _Parity = pScale.Port.Parity;
                _StopBits = pScale.Port.StopBits;
                _Handshake = pScale.Port.Handshake;
                _DataBits = pScale.Port.DataBits;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Mirrors GetDataFromScale: a serial scale gets the base settings and the port settings,
        /// and any other scale gets only the base settings.
        /// </summary>
        public override void SetDataToScale(VScale pScale)
        {
            try
            {
                if (pScale is VSerialScale)
                {
                    SetDataToSerialScale((VSerialScale)pScale);
                }
                else
                {
                    base.SetDataToScale(pScale);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Writes the base settings before the port settings, so if a port assignment throws, the
        /// tolerances and digit settings have already been changed on the scale.
        /// </summary>
        public void SetDataToSerialScale(VSerialScale pScale)
        {
            try
            {
                base.SetDataToScale(pScale);
                pScale.Port.PortName = _PortName;
                pScale.Port.BaudRate = _BaudRate;
                pScale.Port.Parity = _Parity;
                pScale.Port.StopBits = _StopBits;
                pScale.Port.Handshake = _Handshake;
                pScale.Port.DataBits = _DataBits;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
