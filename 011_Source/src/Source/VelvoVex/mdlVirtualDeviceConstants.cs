using SelbeBex;
using System.Windows.Forms;

namespace VelvoVex
{
}
