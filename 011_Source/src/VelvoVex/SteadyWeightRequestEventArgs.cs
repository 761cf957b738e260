/*
 * Pairs the arguments of a steady weight request with a result object. A default instance builds
 * fresh GetSteadyWeightArgs with the default timings and a GetSteadyWeightResult(0), which is
 * marked successful with weight 0 and SteadyTime 0. The two-argument constructor replaces both
 * objects, storing null if given null.
 */
using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1D56D3E8-E51A-6922-944E-E72A2214F938")]
    public class SteadyWeightRequestEventArgs:ComSteadyWeightRequestEventArgsInterface
    {
        private GetSteadyWeightArgs _eventArgs = new GetSteadyWeightArgs();
        private GetSteadyWeightResult _eventResult = new GetSteadyWeightResult(0);
        #region Constructors
        public SteadyWeightRequestEventArgs() : base() { }
        public SteadyWeightRequestEventArgs(GetSteadyWeightArgs peventArgs, GetSteadyWeightResult peventResult)
            : base() 
        {
            eventArgs = peventArgs;
            eventResult = peventResult;
        }
        #endregion Constructors
        public GetSteadyWeightArgs eventArgs
        {
            get { return _eventArgs; }
            set { _eventArgs = value; }
        }
        public GetSteadyWeightResult eventResult
        {
            get { return _eventResult; }
            set { _eventResult = value; }
        }
    }
}
