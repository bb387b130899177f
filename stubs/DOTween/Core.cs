// Stand-in for DOTween's DG.Tweening.Core and DG.Tweening.Core.Enums namespaces (getter / setter delegates, a tween's run state).
namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Enums
{
	/// <summary>Where a tween is in its life; Complete and Killed tweens are done.</summary>
	internal enum TweenState
	{
		Waiting,   // in its delay, start value not yet read
		Running,
		Complete,
		Killed,
	}
}
