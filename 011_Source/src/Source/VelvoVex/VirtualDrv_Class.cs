using SelbeBex;
using System.IO.Ports;
using System.Windows.Forms;

using System.Xml.Serialization;
using HERO_Translater;
using HERO_UnitText;
using System.Drawing.Printing;

namespace VelvoVex
{
}
