/// <summary>The items of the store list; each name without "_", in lower case, is a shop id of
/// Resources/ShopTable.</summary>
public enum STOREITEM
{
	COINS_1,
	COINS_2,
	COINS_3,
	COINS_4,
	COINS_5,
	COINS_6,
	ADS_FREE,
	SWEET_TASTE_BOX
}
