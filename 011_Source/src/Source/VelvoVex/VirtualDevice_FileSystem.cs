using System.Windows.Forms;

using System.Data.OleDb;
using System.Drawing.Printing;

using SelbeBex;
using SelbeBex.XmlDocument;
using System.Xml.Serialization;
using System.Xml.XPath;

using HERO_UnitText;
using HERO_UnitText.DbDescriptions;
using HERO_UnitText.FileNames;
using HERO_Controls;

namespace VelvoVex
{
}
