// Stand-ins for DOTween (DG.Tweening) and SimpleJSON: src/ only imports these namespaces.
namespace DG.Tweening
{
	internal static class Marker { }
}

namespace SimpleJSON
{
	internal static class Marker { }
}
