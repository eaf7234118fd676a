/// <summary>The pages of the weekday quest popup; the map says NOTIFICATION for the notice.</summary>
public enum WEEKDAYSQUESTPOPUP_TYPE
{
	NOTICE,
	NOTIFICATION = NOTICE,
	ALERT,
	COMPLETE
}
