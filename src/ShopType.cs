/// <summary>
/// Shop ids are set explicitly; WorldTree is 4 though listed after CrystalStone at 5.
/// </summary>
public enum ShopType
{
	OfflinePvp = 1,//竞技场商店
	Arena = 2,//两对两竞技场商店
	BlackMarket = 3,//黑市商店
	CrystalStone = 5,//水晶商店
	WorldTree = 4,	//世界树商店
	JiaoDouChang = 6,
	ZhanChang = 7,
	GongHui = 8,
}
