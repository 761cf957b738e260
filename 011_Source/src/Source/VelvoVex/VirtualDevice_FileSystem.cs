using System.Windows.Forms;

using System.Data.OleDb;
using System.Drawing.Printing;

using SelbeBex;
using System.Xml.Serialization;
using System.Xml.XPath;

using HERO_UnitText;
using HERO_UnitText.DbDescriptions;
using HERO_UnitText.FileNames;

namespace VelvoVex
{
}
