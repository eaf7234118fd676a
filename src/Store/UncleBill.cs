namespace Store
{
	/// <summary>The billing service as WeekendSalePopupHandler names it, with only PriveLio imported.</summary>
	public class UncleBill : PriveLio.Store.UncleBill
	{
	}
}
