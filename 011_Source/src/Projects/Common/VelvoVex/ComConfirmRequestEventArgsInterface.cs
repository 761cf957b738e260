/*
 * Declares the COM view of a confirmation request: the request kind is read-only, and
 * ConfirmResult is settable to carry the answer.
 */
namespace VelvoVex
{
    using System.Runtime.InteropServices;

    [GuidAttribute("DBB5976A-6979-4BC9-BC4B-94BAF1C3D69F")]
    public interface ComConfirmRequestEventArgsInterface
    {
        E_ConfirmRequestType ConfirmRequestType
        {
            get;
        }

        bool ConfirmResult
        {
            get;
            set;
        }
    }
}
