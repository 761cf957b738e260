/*
 * Result of a can range check: Ok, ValueNotSpecified, Warning or Failed.
 */
using SelbeBex;
using System.Xml.Serialization;
using HERO_UnitText;
using System.Windows.Forms;

namespace VelvoVex
{
    public enum E_ValidCanRangeResult
    {
        Ok,
        ValueNotSpecified,
        Warning,
        Failed
    }
}
