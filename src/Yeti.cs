/// <summary>The board's boss; Current is the one on the board, if any.</summary>
public class Yeti : BMRecycler
{
	public static Yeti Current { get; private set; }

	void OnEnable() { Current = this; }

	void OnDisable()
	{
		if (Current == this) Current = null;
	}

	public void Recycle() { BMPool.Abandon(gameObject); }
}
