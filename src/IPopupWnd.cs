/// <summary>A popup's handler: entered with the parameter of ShowPopup, left on ClosePopup.</summary>
public interface IPopupWnd : IHandlerBase
{
	void OnEnterPopup(object param);
	void OnLeavePopup();
}
