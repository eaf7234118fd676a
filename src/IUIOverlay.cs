/// <summary>An overlay's handler, shown over a scene.</summary>
public interface IUIOverlay
{
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}
