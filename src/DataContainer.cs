/// <summary>Holds the one instance of T, made on first use.</summary>
public static class DataContainer<T> where T : new()
{
	static T data;

	public static T Data
	{
		get
		{
			if (data == null) data = new T();
			return data;
		}
	}
}
