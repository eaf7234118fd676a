/// <summary>A cell of the board grid.</summary>
public struct Point
{
	public int x, y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
