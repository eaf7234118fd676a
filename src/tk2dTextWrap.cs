using System;

/// <summary>A text mesh bound to a value: setting Value writes it (through the custom converter,
/// if one is set) and commits.</summary>
public class tk2dTextWrap<T>
{
	readonly tk2dTextMesh textMesh;
	Func<T, string> converter;
	T value;

	public tk2dTextWrap(tk2dTextMesh textMesh, T value)
	{
		this.textMesh = textMesh;
		Value = value;
	}

	public T Value
	{
		get { return value; }
		set
		{
			this.value = value;
			textMesh.text = converter != null ? converter(value) : value.ToString();
			textMesh.Commit();
		}
	}

	public void SetCustomConverter(Func<T, string> converter)
	{
		this.converter = converter;
		Value = value;
	}
}
