/*
 * Names the column positions of six partial table row classes as nested enums. No member is given
 * a value, so each one counts up from Id at 0 in the order it is declared.
 */
namespace SydaTia.Game
{
	// The column numbers of the partial table rows, in the order of each row's GetFieldHeadIndex.

	public partial class TDEnermy
	{
		public enum DataFieldIndex
		{
			Id,
			ReleaseCount,
			MoveTime,
			Hit,
			TotalHit,
			SpawningHit,
			FullHit,
			Size,
		}
	}

	public partial class TDCarePackage
	{
		public enum DataFieldIndex
		{
			Id,
			CareType,
			UnlockPrestige,
			UnlockWave,
			EffectValue,
			EffectTime,
			Icon,
		}
	}

	public partial class TDPrestiges
	{
		public enum DataFieldIndex
		{
			Id,
			WaveThreshold,
			BonusFactor,
		}
	}

	public partial class TDSkillConfig
	{
		public enum DataFieldIndex
		{
			Id,
			Key,
			Name,
			CoolDownTime,
			InitValue,
			ValueRate,
			InitDuration,
			DurationRate,
			InitPrice,
			PriceRate,
			PlaneIcon,
			/// <summary>
			/// BaseIcon is 11, which makes twelve columns for TDSkillConfig.
			/// </summary>
			BaseIcon,
		}
	}

	public partial class TDTowerConfig
	{
		public enum DataFieldIndex
		{
			Id,
			MileStone,
			DamageFactor,
			SpeedFactor,
			LastOfIntervalSpeedValue,
			/// <summary>
			/// LastOfIntervalDamValue is 5, the last of the six tower columns.
			/// </summary>
			LastOfIntervalDamValue,
		}
	}

	public partial class TDTask
	{
		public enum DataFieldIndex
		{
			Id,
			Title,
			Desc,
			Handler,
			TaskGoal,
			RewardValue,
		}
	}
}
