// Stands in for the Rewired input plugin: the game imports its namespace and uses nothing from it.
namespace Rewired
{
	internal static class RewiredPlaceholder
	{
	}
}
