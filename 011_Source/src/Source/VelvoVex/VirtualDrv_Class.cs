using SelbeBex;
using System.IO.Ports;
using SelbeBex.ObjExtend;
using System.Windows.Forms;

using System.Xml.Serialization;
using HERO_Translater;
using HERO_Controls;
using HERO_UnitText;
using System.Drawing.Printing;
using SelbeBex.XmlDocument;

namespace VelvoVex
{
}
