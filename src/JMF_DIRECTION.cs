/// <summary>A swipe direction on the board; UP is toward the top row.</summary>
public enum JMF_DIRECTION
{
	UP,
	DOWN,
	LEFT,
	RIGHT
}
