/*
 * Two display modes for message strings: Normal or HexView.
 */
using SelbeBex;

namespace VelvoVex
{
    public enum E_SPMessageStringMode
    {
        Normal,
        HexView
    }
}
