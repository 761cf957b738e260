using SelbeBex;
using SelbeBex.ObjExtend;

namespace VelvoVex
{
}
