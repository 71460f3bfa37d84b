/*
 * Enums that parameterize scripted actions: battle menu toggles, bot, loot and server checks, game
 * start and end, input switching, dialog placement and robot faces, joystick and drag tutorials,
 * move targets and drone spawn sides; a TestData struct wraps one game data model.
 */
namespace zaltanix.killshow.actions
{
  public enum BATTLEMENU_ACTION
  {
    DISABLE_ALL,
    ENABLE_ALL,
    ENABLE_OBJECT,
    DISABLE_OBJECT,
  }

  public enum BotCheckConditions
  {
    IS_DEAD,
  }

  public enum CHECK_LOOT_ACTION
  {
    THERE_ARE_LOOT,
    IS_OPENING,
  }

  public enum CHECK_SERVER_ACTIONS
  {
    BOX_INFOPOPUP,
    CARD_INFOPOPUP,
    BOX_WIDGET,
  }

  public enum GameplayActions
  {
    START_GAME,
    END_GAME,
  }

  public enum SET_INPUT_ACTIONS
  {
    ENABLE,
    DISABLE,
  }

  public enum TYPE_DRAGGABLE_TUTORIAL
  {
    NONE = -1, // 0xFFFFFFFF
    LOADOUT_RIGHT = 0,
  }

  public enum TYPE_FACE_ROBOT
  {
    NONE,
    INDIFERENCE,
    LOVE,
    HAPPY,
    WOW,
  }

  public enum TYPE_HEIGHT_DIALOG
  {
    BOTTOM,
    MID,
    TOP,
  }

  /// <summary>
  /// NONE is -1, keeping 0 for the first real tutorial, so a default-initialized field reads
  /// MOVEMENT rather than NONE.
  /// </summary>
  public enum TYPE_JOYSTICK_TUTORIAL
  {
    NONE = -1, // 0xFFFFFFFF
    MOVEMENT = 0,
    AIM = 1,
    ULTI = 2,
    GRENADE = 3,
    MINIMAP = 4,
  }

  public enum TYPE_MOVE_TARGET
  {
    CENTER,
    BOX,
  }

  public enum TYPE_POSITION_DIALOG
  {
    CORNER_LEFT_UP,
    CORNER_LEFT_DOWN,
    CORNER_RIGHT_UP,
    CORNER_RIGHT_DOWN,
    MID_LEFT,
    MID_MID,
    MID_RIGHT,
    CENTER_LEFT,
    CENTER_RIGHT,
    CENTER,
  }

  public enum TYPE_SIDE_DIALOG
  {
    LEFT,
    CENTER,
    RIGHT,
  }

  public enum TYPE_SPAWN_DRONES
  {
    UP,
    RIGHT,
    BOT,
    LEFT,
  }
}

namespace zaltanix.test.gamedata
{
  public struct TestData
  {
    public corebase.IGameStaticModel gameData;
  }
}
