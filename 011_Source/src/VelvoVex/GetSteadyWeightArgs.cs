/*
 * Bundles the settings for taking a steady weight reading: a Tolerance and four timings named in
 * milliseconds. The timings cover how long a reading must hold, how often to read, the time-out
 * and an initial wait. All five are plain values set through properties.
 */
using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1D56D3E8-E51A-69C7-944E-E72A2214F938")]
    public class GetSteadyWeightArgs : ComGetSteadyWeightArgsInterface
    {
        #region Constructors
        /// <summary>
        /// The constructor overwrites every field initializer, so a default instance gets
        /// InitialWait 1000, not the 500 on its field; the other defaults match. As worked numbers,
        /// 2000 ms is 8 steps of 250 ms and 25000 ms is 100.
        /// </summary>
        public GetSteadyWeightArgs() : this(0.1, 2000, 250, 25000, 1000){ }
        private double _Tolerance = 0.1;
        private int _MinSteadyMSec = 2000;
        private int _ReadEachMSec = 250;
        private int _TimeOutMSec = 25000;
        private int _InitialWait = 500;
        public GetSteadyWeightArgs(double pTolerance, int pMinSteadyMSec, int pReadEachMSec, int pTimeOutMSec, int pInitialWait)
            : base() 
        {
            Tolerance = pTolerance;
            MinSteadyMSec = pMinSteadyMSec;
            ReadEachMSec = pReadEachMSec;
            TimeOutMSec = pTimeOutMSec;
            InitialWait = pInitialWait;
        }
        #endregion Constructors

        public double Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; }
        }
        public int MinSteadyMSec
        {
            get { return _MinSteadyMSec; }
            set { _MinSteadyMSec = value; }
        }
        public int ReadEachMSec
        {
            get { return _ReadEachMSec; }
            set { _ReadEachMSec = value; }
        }
        public int TimeOutMSec
        {
            get { return _TimeOutMSec; }
            set { _TimeOutMSec = value; }
        }
        public int InitialWait
        {
            get { return _InitialWait; }
            set { _InitialWait = value; }
        }

    }
}
