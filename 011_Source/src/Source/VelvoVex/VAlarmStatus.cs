using SelbeBex;
using System.Xml.Serialization;
using SelbeBex.ObjExtend;
using System.Windows.Forms;

namespace VelvoVex
{
}
