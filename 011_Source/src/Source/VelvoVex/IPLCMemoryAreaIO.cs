namespace VelvoVex
{
}
