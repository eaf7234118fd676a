// Stand-in for DOTween (DG.Tweening): the members the scripts call. The scripts make no DOTween
// tweens of their own, so the registry of running tweens by id stays as the callers leave it.
using System.Collections.Generic;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly Dictionary<object, System.Action> running = new Dictionary<object, System.Action>();
		public static int maxTweeners = 200, maxSequences = 50;

		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
		{
			maxTweeners = tweenersCapacity;
			maxSequences = sequencesCapacity;
		}

		public static bool IsTweening(object id) { return running.ContainsKey(id); }

		/// <summary>Completes the tweens with that id; returns how many.</summary>
		public static int Complete(object id)
		{
			System.Action complete;
			if (!running.TryGetValue(id, out complete)) return 0;
			running.Remove(id);
			complete();
			return 1;
		}
	}
}
