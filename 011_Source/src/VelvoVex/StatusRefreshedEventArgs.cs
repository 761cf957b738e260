/*
 * Wraps one IGetStatusResult so a refreshed status reaches handlers through a COM-visible
 * argument; the status is stored by reference, and the parameterless constructor leaves it null.
 */
using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [Guid("1D56D3E8-E51A-69C7-944E-E72A3334F938")]
    [ClassInterface(ClassInterfaceType.None)]
    public class StatusRefreshedEventArgs: ComStatusRefreshedEventArgsInterface
    {
        private IGetStatusResult _Status;
        #region Constructors
        public StatusRefreshedEventArgs() : base() { }
        public StatusRefreshedEventArgs(IGetStatusResult pStatus)
            : base() 
        {
            _Status = pStatus;
        }
        #endregion Constructors
        public IGetStatusResult Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
