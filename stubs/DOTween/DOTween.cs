// Stand-in for DOTween (DG.Tweening): the members the scripts call. The scripts make no DOTween
// tweens of their own, so no tween is ever running under an id.
namespace DG.Tweening
{
	public static class DOTween
	{
		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

		public static bool IsTweening(object id) { return false; }

		/// <summary>Completes the tweens with that id; returns how many.</summary>
		public static int Complete(object id) { return 0; }
	}
}
