/// <summary>
/// Holds fixed achievement identifier strings for league milestones, in two classes with matching
/// field names, plus two enums for tutorial focus styles and for the UI widgets a tutorial can
/// mask.
/// </summary>
public static class GPGSIds
{
  public const string achievement_join_silver_i_league = "ACHIEVEMENT_ID_SILVER_I";
  public const string achievement_join_gold_ii_league = "ACHIEVEMENT_ID_GOLD_II";
  public const string achievement_join_gold_i_league = "ACHIEVEMENT_ID_GOLD_I";
  public const string achievement_join_gold_iii_league = "ACHIEVEMENT_ID_GOLD_III";
  public const string achievement_join_silver_iii_league = "ACHIEVEMENT_ID_SILVER_III";
  public const string achievement_join_bronze_ii_league = "ACHIEVEMENT_ID_BRONZE_II";
  public const string achievement_join_bronze_i_league = "ACHIEVEMENT_ID_BRONZE_I";
  public const string achievement_join_silver_ii_league = "ACHIEVEMENT_ID_SILVER_II";
}

/// <summary>
/// Uses the same eight field names as GPGSIds, so the same constant name can be read from either
/// class, but each value here is a short lowercase badge key instead of an uppercase identifier.
/// </summary>
public static class IOSBadgeIDs
{
  public const string achievement_join_silver_i_league = "ac_silver_1";
  public const string achievement_join_gold_ii_league = "ac_gold_2";
  public const string achievement_join_gold_i_league = "ac_gold_1";
  public const string achievement_join_gold_iii_league = "ac_gold_3";
  public const string achievement_join_silver_iii_league = "ac_silver_3";
  public const string achievement_join_bronze_ii_league = "ac_bronze_2";
  public const string achievement_join_bronze_i_league = "ac_bronze_1";
  public const string achievement_join_silver_ii_league = "ac_silver_2";
}

/// <summary>
/// NONE sits at -1, outside the zero-based range of the real modes, so the default value of a field
/// of this type is 0, BLUE_HAND, not NONE.
/// </summary>
public enum TYPE_FOCUS_MODE
{
  NONE = -1, // 0xFFFFFFFF
  BLUE_HAND = 0,
  WHITE_HAND = 1,
  BUTTON_FOCUS = 2,
}

/// <summary>
/// Follows the same -1 convention as TYPE_FOCUS_MODE; the real values run 0 to 20 with no gaps, 21
/// widget kinds in all, and a default-initialized field reads LOOT_BOX.
/// </summary>
public enum TYPE_MASKED_WIDGET
{
  NONE = -1, // 0xFFFFFFFF
  LOOT_BOX = 0,
  UNLOCK_BUTTON = 1,
  ARSENAL_MENU_BUTTON = 2,
  ARSENAL_SLOT = 3,
  UPGRADE_BUTTON = 4,
  OPENNOW_BUTTON = 5,
  MOVEMENT_BUTTON = 6,
  BASIC_SHOOT_BUTTON = 7,
  ULTI_BUTTON = 8,
  GACHA_CLOSE_BUTTON = 9,
  GRENADE_BUTTON = 10, // 0x0000000A
  ACCEPT_ERROR_BUTTON = 11, // 0x0000000B
  INVENTORY = 12, // 0x0000000C
  CARDINFO_CLOSE = 13, // 0x0000000D
  BLAZE_WIDGET = 14, // 0x0000000E
  ARSENAL_LOADOUT_RIGHT = 15, // 0x0000000F
  ARSENAL_SLOT_TO_EQUIP = 16, // 0x00000010
  BATTLE_MENU_BUTTON = 17, // 0x00000011
  VICTORY_BOX = 18, // 0x00000012
  FREE_BOX = 19, // 0x00000013
  LOOT_BOXES = 20, // 0x00000014
}
