/// <summary>What the notice popup tells: no connection, or an update.</summary>
public enum NOTICEPOPUP_TYPE
{
	CONNECTION_FAIL,
	UPDATE
}
