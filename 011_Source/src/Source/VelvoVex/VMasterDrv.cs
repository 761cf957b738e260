using SelbeBex;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Runtime.InteropServices;// for dll
using System.IO.Ports;

using System.Net.Sockets;
using System.Xml.Serialization;
using System.Xml.XPath;

using HERO_Translater;
using HERO_UnitText;
using HERO_UnitText.FileNames;
using HERO_UnitText.DbDescriptions;
using HERO_UnitText.FormNames;

namespace VelvoVex
{
}
