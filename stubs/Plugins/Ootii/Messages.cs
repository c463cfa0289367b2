// Stand-in for the com.ootii.Messages namespace (ootii's message dispatcher). The game imports it and uses
// nothing from it (its Messenger is its own class). A namespace reaches another assembly only through a type
// declared in it, hence the one empty internal type.
namespace com.ootii.Messages
{
	internal static class NamespaceMarker
	{
	}
}
