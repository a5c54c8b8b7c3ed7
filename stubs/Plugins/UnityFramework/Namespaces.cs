// Stand-in for UnityFramework (headless): the namespaces BaseScene imports that hold no member the game uses
namespace UnityFramework { internal static class NamespaceMarker { } }
namespace UnityFramework.Platform { internal static class NamespaceMarker { } }
namespace UnityFramework.Business { internal static class NamespaceMarker { } }
namespace UnityFramework.Scene { internal static class NamespaceMarker { } }
namespace UnityFramework.Audio { internal static class NamespaceMarker { } }
