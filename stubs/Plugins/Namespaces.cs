// Stand-in for the SDKs' namespaces that the game imports and uses nothing from (IXVATO.C, DragonU3DSDK.Asset).
// A namespace reaches another assembly only through a type in it, hence the empty internal classes.
namespace IXVATO.C { internal static class Namespace { } }
namespace DragonU3DSDK.Asset { internal static class Namespace { } }
