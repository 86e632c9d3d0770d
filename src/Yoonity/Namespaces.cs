// The game's files name these namespaces in their usings; nothing in them is used.
namespace Yoonity.Init
{
}

namespace Yoonity.Ad
{
}
