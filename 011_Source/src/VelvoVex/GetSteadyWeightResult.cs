/*
 * Returns the outcome of a steady weight reading: the weight, success and time-out flags, how long
 * the reading held steady, and the last status seen. The two constructors set different starting
 * states.
 */
using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("BD862AE8-EC1A-69B7-944E-E72A2CCBC938")]
    public class GetSteadyWeightResult:ComGetSteadyWeightResultInterface
    {
        private double _Weight = 0;
        private bool _Succesful = false;
        private bool _IsInTimeOut = false;
        private IGetStatusResult _LastStatus = null;
        /// <summary>
        /// -1 marks a result from the parameterless constructor, where Succesful is false. The
        /// weight constructor sets 0 and Succesful true, so a weight of 0 built that way still
        /// counts as a success.
        /// </summary>
        private int _SteadyTime = -1;
        #region Constructors
        public GetSteadyWeightResult() : base() { }
        public GetSteadyWeightResult(double pWeight) : base() 
        {
            Weight = pWeight;
            Succesful = true;
            SteadyTime = 0;
        }
        #endregion Constructors
        public double Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }
        public bool Succesful
        {
            get { return _Succesful; }
            set { _Succesful = value; }
        }
        public int SteadyTime
        {
            get { return _SteadyTime; }
            set { _SteadyTime = value; }
        }
        public bool IsInTimeOut
        {
            get { return _IsInTimeOut; }
            set { _IsInTimeOut = value; }
        }
        public IGetStatusResult LastStatus
        {
            get { return _LastStatus; }
            set { _LastStatus = value; }
        }
        
    }
}
