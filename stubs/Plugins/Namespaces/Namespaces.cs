// Stand-in for outside namespaces the game imports without using any member (headless)
namespace GameData { internal static class NamespaceMarker { } }
namespace TurnBasedBattle { internal static class NamespaceMarker { } }
namespace SmoothMoves { internal static class NamespaceMarker { } }
namespace Welrovo.Util { internal static class NamespaceMarker { } }
namespace Welrovo.Game { internal static class NamespaceMarker { } }
namespace Framework { internal static class NamespaceMarker { } }
namespace Google.ProtocolBuffers { internal static class NamespaceMarker { } }
namespace Google.ProtocolBuffers.Collections { internal static class NamespaceMarker { } }
namespace Google.ProtocolBuffers.Descriptors { internal static class NamespaceMarker { } }
