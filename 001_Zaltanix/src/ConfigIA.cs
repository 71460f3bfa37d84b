/*
 * Maps AI difficulty tiers to an aim error and an attack cooldown, picks a tier from an Elo
 * rating, and decides from a stored statistic and the game configuration whether a match counts as
 * a newbie game. Every value is a public static field, so changing one at runtime affects every
 * later lookup. GetDifficultyLevel produces a TYPE_DIFFICULTY that GetAIMError and GetCooldown
 * then turn into numbers.
 */
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Game.Warehouses;
using zaltanix.killshow;
using UnityEngine;

public class ConfigIA : MonoBehaviour
{
    public enum TYPE_DIFFICULTY
    {
        MIN,
        MID,
        HARD,
		NOOB,
    }

    /// <summary>
    /// IA
    /// </summary>
    public static float MID_AIM_ERROR = 0.1f;
    /// <summary>
    /// Aim error values run from 0 for HARD up to 0.8 for NOOB.
    /// </summary>
    public static float MIN_AIM_ERROR = 0.2f;
    public static float HARD_AIM_ERROR = 0f;

	public static float NOOB_AIM_ERROR = 0.8f;

    /// <summary>
    /// Cooldowns grow as the tier drops: 0.5 for HARD, 1 for MID, 2 for MIN and 5 for NOOB.
    /// </summary>
    public static float HARD_COOLDOWN = 0.5f;
    public static float MID_COOLDOWN = 1f;
    public static float MIN_COOLDOWN = 2f;
    public static float NOOB_COOLDOWN = 5f;

    /// <summary>
    /// Together with ELO_MAX this bounds the MID band, and both ends are inclusive.
    /// </summary>
    public  static int  ELO_MIN      = 2600;
    public static int ELO_MAX = 2800;
    public static float GetAIMError(TYPE_DIFFICULTY _diff)
    {
        switch (_diff)
        {
            case TYPE_DIFFICULTY.MIN:
                return ConfigIA.MIN_AIM_ERROR;

            case TYPE_DIFFICULTY.MID:
                return ConfigIA.MID_AIM_ERROR;

            case TYPE_DIFFICULTY.HARD:
                return ConfigIA.HARD_AIM_ERROR;

			case TYPE_DIFFICULTY.NOOB:
				return ConfigIA.NOOB_AIM_ERROR;

			default:
                return ConfigIA.HARD_COOLDOWN;
        }
    }

    public static float GetCooldown(TYPE_DIFFICULTY _diff)
    {
        switch (_diff)
        {
            case TYPE_DIFFICULTY.MIN:
                return ConfigIA.MIN_COOLDOWN;

            case TYPE_DIFFICULTY.MID:
                return ConfigIA.MID_COOLDOWN;

            case TYPE_DIFFICULTY.HARD:
                return ConfigIA.HARD_COOLDOWN;

			case TYPE_DIFFICULTY.NOOB:
				return ConfigIA.NOOB_COOLDOWN;

			default:
                return ConfigIA.HARD_COOLDOWN;
        }
    }

    /// <summary>
    /// Returns only MIN, MID or HARD, so NOOB is never chosen from a rating. Example: 2599 gives
    /// MIN, 2600 and 2800 give MID, and 2801 gives HARD.
    /// </summary>
    public static TYPE_DIFFICULTY GetDifficultyLevel(int _elo)
    {
        if(_elo < ELO_MIN)
        {
            return TYPE_DIFFICULTY.MIN;
        }

        if (_elo > ELO_MAX)
        {
            return TYPE_DIFFICULTY.HARD;
        }

        return TYPE_DIFFICULTY.MID;
    }

    /// <summary>
    /// Returns true while the number of PVP_PLAYED games is below the newbie limit. A missing
    /// statistic counts as zero games, and a null configuration falls back to a limit of 3, so with
    /// neither present the match is a newbie game. Example: 2 games against a limit of 3 gives
    /// true, and 3 games gives false.
    /// </summary>
    public static bool IsNewbieGame(StatisticsWarehouse _statisticsWarehouse, GameStaticModel _gameStaticModel)
    {
        // Get the amount of played game
        int pvpPlayedAmount = 0;
        Zaltanix.Frameworks.Statistics.Statistic pvpPlayedStatistic = _statisticsWarehouse.Find("PVP_PLAYED");
        if (pvpPlayedStatistic != null)
        {
            pvpPlayedAmount = pvpPlayedStatistic.Data.int_value;
        }

        // Get the configured newbie limit
        ConfigurationStaticModel configuration = (ConfigurationStaticModel)_gameStaticModel.GetConfiguration();
        int newbieLimit = configuration != null ? configuration.newbie_games : 3;

        if (pvpPlayedAmount < newbieLimit)
        {
            return true;
        }

        return false;
    }
}
