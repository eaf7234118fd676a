// WorldOverlayHandler imports these namespaces and uses nothing from them; C# needs each to hold a
// type.
namespace PriveLio.WeekendQuest
{
	static class NamespaceMarker { }
}

namespace PriveLio.RESTKit
{
	static class NamespaceMarker { }
}

namespace PriveLio.ServerClock
{
	static class NamespaceMarker { }
}
