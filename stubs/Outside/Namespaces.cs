// Stands in for the LitJson, MiniJSON and DOTween (DG.Tweening) libraries: their namespaces only, as the code names them and calls nothing of them.
namespace LitJson
{
	internal static class StandIn
	{
	}
}

namespace MiniJSON
{
	internal static class StandIn
	{
	}
}

namespace DG.Tweening
{
	internal static class StandIn
	{
	}
}
