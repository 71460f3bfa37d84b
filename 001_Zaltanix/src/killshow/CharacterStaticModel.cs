/*
 * A character template, deserialized from JSON, carrying balance values, skill ids, per-level
 * experience, skins and ordering. It also derives localization keys and archetype icon names from
 * the template's name and type.
 */
using Newtonsoft.Json;
using zaltanix.core.model.character;
using zaltanix.corebase;

namespace zaltanix.killshow
{
	public class CharacterStaticModel : zaltanix.core.model.character.CharacterStaticModel
	{
		public enum ECharacterType
		{
			Damage,
			Assassin,
			Defender,
			Support,
		}
		/// <summary>
		/// Both arrays are indexed by (int)type, so their order must match ECharacterType: Damage,
		/// Assassin, Defender, Support.
		/// </summary>
		static string[] typeNameKeys = new string[] {
			"TYPE_Damage",
			"TYPE_Assassin",
			"TYPE_Defender",
			"TYPE_Support",
		};
        static string[] typeIconNames = new string[] {
			"icon_archetype_dps",
			"icon_archetype_assassin",
			"icon_archetype_defender",
			"icon_archetype_support",
		};

		[JsonProperty]
		public string icon;
		[JsonProperty]
		public string view;

		#region KillShow Atributes
		//-----------------BALANCE and STRATEGY ATRIBUTES------------------------
		[JsonProperty]
		public int damage_tier = 0;
		[JsonProperty]
		public int move_speed_tier = 0;
		[JsonProperty]
		public int difficulty_tier = 0;
		/// <summary>
		/// The base value for the MOVE_SPEED stat in CharacterModel.SetupStats; aim_move_speed is
		/// copied straight onto the entity.
		/// </summary>
		[JsonProperty]
		public float move_speed = 0;
		[JsonProperty]
		public float aim_move_speed = 0;
		[JsonProperty]
		public float attack_move_speed = 0;

		//-----------------SKILLS------------------------
		[JsonProperty]
		public string basic_skill;
		[JsonProperty]
		public string ultimate_skill;
		[JsonProperty]
		public string weapon_skill;

		[JsonProperty]
		public int[] experience_obtained = null;
		/// <summary>
		/// Id of the leveling table (GameStaticModel.GetLeveling) that the experience bar follows.
		/// </summary>
		[JsonProperty]
		public string exp_curve;
		#endregion

		/// <summary>
		/// Defaults to Damage, so GetTypeName and GetTypeIconName then read the first entry of each
		/// table.
		/// </summary>
		public ECharacterType type = ECharacterType.Damage;
		[JsonProperty]
		public string[] skins;

		[JsonProperty]
		public bool is_preview = false;
		[JsonProperty]
		public int ui_order = 0;

		public CharacterStaticModel() : base()
		{
		}

		public string description {
			get {
				// The key is built by suffix: a name of HERO gives HERO_DESC, and the next two
				// properties give HERO_SUB and HERO_BACKGROUND.
				return name + "_DESC";
			}
		}
		public string subname {
			get {
				return name + "_SUB";
			}
		}
		public string backgroundText {
			get {
				return name + "_BACKGROUND";
			}
		}

		public string GetTypeName()
		{
			// The key from typeNameKeys is looked up with the CHARACTERS argument to Language.Get.
			return Language.Get(typeNameKeys[(int)type], "CHARACTERS");
		}

		public string GetTypeIconName()
		{
			return typeIconNames[(int)type];
		}
	}
}
