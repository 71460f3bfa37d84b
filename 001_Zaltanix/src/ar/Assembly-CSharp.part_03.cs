/*
 * Declares the contracts and shared enums of the game: an AR engine interface, interfaces for
 * targets, badges, model types and a skill info widget, and enums for entity, skill, input,
 * movement, speed and arsenal kinds. ITarget exposes identity, team and death state plus damage
 * and heal entry points that return a float. TYPE_ARSENAL pairs most entries with a lowercase
 * Description name, which is why System.ComponentModel is imported.
 */
using System.ComponentModel;
using UnityEngine;

namespace zaltanix.ar
{
  /// <summary>
  /// GetPointFromScreen takes a screen point and a camera and returns a Transform, not a raw
  /// position; SetHitTransform takes a Transform as its reference.
  /// </summary>
  public interface IAREngine
  {
    bool IsSupported();
    void Start();
    void Stop();
    Transform GetPointFromScreen(Vector2 screenPoint, Camera camera);
    void UpdateCamera(Camera camera);
    void SetCamera(Camera camera);
    void SetHitTransform(Transform reference);
  }
}

namespace zaltanix.killshow
{
  public enum EAttackInputState
  {
    None,
    Tap,
    Swipe,
    SwipeEnd,
    Preview,
  }

  public enum EEntityState
  {
    Stunned,
    Shocked,
    Rooted,
    Burned,
    Removing,
    Frozen,
    Poisoned,
    DamageBuff,
    MoveSpeedBuff,
    Dead,
    Immune,
    FluidCamuflage,
    Slowed,
    /// <summary>
    /// Max follows the 13 real states, so as an int it equals 13, one past the last state, Slowed
    /// at 12.
    /// </summary>
    Max,
  }

  public enum EMoveState
  {
    WaitingPath,
    FollowPath,
    Buff,
    OnlyRotate,
    Skill,
  }

  public enum ESkillInputType
  {
    NoTarget,
    Aim,
    AimAndHold,
    Dash,
    TargetPosition,
    AimHoldable,
    Weapon,
    FixedPosition,
    Tap,
  }

  public enum ESkillMinimapType
  {
    None,
    Activity,
    Reveal,
  }

  public enum ESkillType
  {
    Weapon,
    Basic,
    Ultimate,
    Arsenal,
    /// <summary>
    /// MaxCount equals 4, the number of skill types declared before it.
    /// </summary>
    MaxCount,
  }

  public enum ESpeedState
  {
    Normal,
    AimWeapon,
    AimNoWeapon,
  }

  public interface IBadges
  {
    string GetBadgeId(string name);
  }

  public interface IModelType
  {
    int id { get; }
  }

  public interface ISkillInfoWidget
  {
    /// <summary>
    /// The three overloads take the same category, index and type and differ only in how many
    /// values follow; percentage defaults to false.
    /// </summary>
    void SetStatValue(SkillInfoWidget.eStatCategory category, int index, SkillInfoWidget.eStatType type, float currentValue, float nextValue, bool percentage = false);
    void SetStatValue(SkillInfoWidget.eStatCategory category, int index, SkillInfoWidget.eStatType type, float currentValue);
    void SetStatValue(SkillInfoWidget.eStatCategory category, int index, SkillInfoWidget.eStatType type);
    void HideStatValues(SkillInfoWidget.eStatCategory category, int index);
    void EnableMinionStats();
    void DisableMinionStats();
  }

  public interface ITarget
  {
    int id { get; }
    int teamId { get; }
    bool isDead { get; }
    Transform cachedTransform { get; }
    eEntityType type { get; }
    float coverPercentage { get; }
    /// <summary>
    /// ReceiveDamage and ReceiveHeal both take the attacker id and return a float.
    /// </summary>
    float ReceiveDamage(int attackerId, float damage, bool destroysObstacles);
    float ReceiveHeal(int attackerId, float heal);
    EntityReferences entityReferences { get; }
  }

  public enum POSITION_ARSENAL
  {
    FIRST,
    SECOND,
  }

  public enum TYPE_ARSENAL
  {
    /// <summary>
    /// NONE is -1, outside the zero-based range; each Description gives a lowercase name that need
    /// not match the member, for example HEAL_MID maps to heal_medium.
    /// </summary>
    [Description("none")] NONE = -1, // 0xFFFFFFFF
    [Description("explosive_grenade")] EXPLOSIVE_GRENADE = 0,
    [Description("fire_grenade")] FIRE_GRENADE = 1,
    [Description("ice_grenade")] ICE_GRENADE = 2,
    [Description("electric_grenade")] ELECTRIC_GRENADE = 3,
    [Description("explosive_seeker")] EXPLOSIVE_SEEKER = 4,
    [Description("electric_seeker")] ELECTRIC_SEEKER = 5,
    [Description("ice_seeker")] ICE_SEEKER = 6,
    [Description("fire_seeker")] FIRE_SEEKER = 7,
    [Description("fire_area")] FIRE_AREA = 8,
    [Description("electric_area")] ELECTRIC_AREA = 9,
    [Description("damage_buff_area")] DAMAGE_BUFF_AREA = 10, // 0x0000000A
    [Description("move_speed_buff_area")] MOVE_SPEED_BUFF_AREA = 11, // 0x0000000B
    [Description("fire_wall")] FIRE_WALL = 12, // 0x0000000C
    [Description("electric_wall")] ELECTRIC_WALL = 13, // 0x0000000D
    [Description("cover_wall")] COVER_WALL = 14, // 0x0000000E
    [Description("ice_wall")] ICE_WALL = 15, // 0x0000000F
    [Description("explosive_mine")] EXPLOSIVE_MINE = 16, // 0x00000010
    [Description("fire_mine")] FIRE_MINE = 17, // 0x00000011
    [Description("mantrap")] MANTRAP = 18, // 0x00000012
    [Description("fire_area_turret")] FIRE_AREA_TURRET = 19, // 0x00000013
    [Description("ice_area_turret")] ICE_AREA_TURRET = 20, // 0x00000014
    [Description("fire_turret")] FIRE_TURRET = 21, // 0x00000015
    [Description("heal_large")] HEAL_LARGE = 22, // 0x00000016
    [Description("heal_medium")] HEAL_MID = 23, // 0x00000017
    [Description("heal_small")] HEAL_SMALL = 24, // 0x00000018
    /// <summary>
    /// MAX is 25, the count of real kinds numbered 0 to 24, and it is the only member without a
    /// Description.
    /// </summary>
    MAX = 25, // 0x00000019
  }

  /// <summary>
  /// The four states come in disabled and enabled pairs, skills first, then all attacks.
  /// </summary>
  public enum TYPE_ATTACK_STATE
  {
    ARE_SKILL_DISABLED,
    ARE_SKILL_ENABLED,
    ARE_ALL_ATTACKS_DISABLED,
    ARE_ALL_ATTACKS_ENABLED,
  }

  public enum TYPE_COMPARISION
  {
    MORE,
    LESS,
  }

  public enum eEntityMinimapType
  {
    NONE,
    LARGE,
    SMALL,
  }

  public enum eEntityType
  {
    CHARACTER,
    WALL,
    JUNGLE,
    COVER,
    SHIELD,
    MINION,
  }

  /// <summary>
  /// Names overlap eEntityType but numbers differ: WALL is 0 here and 1 there, and COVER is 1 here
  /// and 3 there, so converting between the two needs a name match rather than an int cast.
  /// </summary>
  public enum eObstacleType
  {
    WALL,
    COVER,
    JUNGLE,
  }
}
