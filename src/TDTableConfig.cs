using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// The tables that the framework's TableModule loads at start, in this order (the skill config
	/// comes before the upgrade items, whose skill rows read it as they are parsed).
	/// </summary>
	public static class TDTableConfig
	{
		public static TDTableMetaData[] preLoadTableArray = new TDTableMetaData[]
		{
			TDConstTable.metaData,
			TDLanguageTable.metaData,
			TDEnermyTable.metaData,
			TDTowerConfigTable.metaData,
			TDBossConfigTable.metaData,
			TDCarePackageTable.metaData,
			TDPrestigesTable.metaData,
			TDSkillConfigTable.metaData,
			TDUpgradeItemTable.metaData,
		};
	}
}
