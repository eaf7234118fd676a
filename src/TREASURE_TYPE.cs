/// <summary>The treasures (sinkers) a level drops to the bottom; the numbers index Level.sinkers.</summary>
public enum TREASURE_TYPE
{
	COLLECT01,
	COLLECT02,
	COLLECT03,
	COLLECT04,
	COLLECT05,
	PENGUIN
}
