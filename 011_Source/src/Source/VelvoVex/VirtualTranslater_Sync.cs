using System.Windows.Forms;
using SelbeBex;
using System.Xml.Serialization;
using HERO_UnitText;
using HERO_Translater;

namespace VelvoVex
{
}
