using System.Windows.Forms;

namespace VelvoVex
{
}
