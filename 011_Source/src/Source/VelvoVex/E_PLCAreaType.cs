using SelbeBex;

namespace VelvoVex
{
}
