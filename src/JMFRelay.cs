using System;

/// <summary>The board's events, raised by GameManager.</summary>
public static class JMFRelay
{
	public static Action OnGameReady;
	public static Action OnGameStart;
	public static Action OnPlayerMove;
	public static Action OnStartBonus;
	public static Action<long> OnChangeScore;
	public static Action<int> OnAchieveStar;
	/// <summary>isWin, grade (stars), score.</summary>
	public static Func<bool, int, int, int> OnGameOver;
}
