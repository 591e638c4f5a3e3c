// Stand-in for Mono.Android: namespaces the app imports; each needs one type to exist.
namespace Android.Content.Res { internal class Placeholder { } }
namespace Android.Locations { internal class Placeholder { } }
