// The game's files name these namespaces in their usings; nothing in them is used.
namespace Yoonity.Init
{
	internal static class InitNamespace { }
}

namespace Yoonity.Ad
{
	internal static class AdNamespace { }
}
