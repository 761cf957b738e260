using System.Windows.Forms;
using System.Xml.Serialization;
using SelbeBex;
using HERO_UnitText;
using HERO_UnitText.FileNames;
using HERO_UnitText.DbDescriptions;

namespace VelvoVex
{
}
