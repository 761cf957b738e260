using System.Windows.Forms;
using SelbeBex;
using HERO_Controls;
using System.Xml.Serialization;
using SelbeBex.ObjExtend;
using HERO_UnitText;
using HERO_Translater;

namespace VelvoVex
{
}
