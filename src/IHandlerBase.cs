/// <summary>Every scene, popup and overlay handler: exchanges its data before it is entered.</summary>
public interface IHandlerBase
{
	void DoDataExchange();
}
