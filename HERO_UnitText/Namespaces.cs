// Namespaces of the HERO_UnitText library that the callers name in `using` lines (011 VelvoVex, 006 TelbeLia);
// nothing from them is used in this repository, so each holds only a marker type that makes it exist.
namespace HERO_UnitText.FileNames { internal static class NamespaceMarker { } }
namespace HERO_UnitText.DbDescriptions { internal static class NamespaceMarker { } }
namespace HERO_UnitText.FormNames { internal static class NamespaceMarker { } }
