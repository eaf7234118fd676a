/// <summary>A logical scene's handler: entered with the parameter of the scene change.</summary>
public interface IGameScene : IHandlerBase
{
	void OnEnterScene(object param);
	void OnLeaveScene();
}
