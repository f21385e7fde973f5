/// <summary>
/// Holds the string keys and indices that other classes share. ROUND_NAMES is indexed by
/// SaveData.RoundIndex to pick a round under the RoundInfo object. The BGM and SE names are keys
/// into SoundManager's clip dictionaries, which are filled from clip file names under its Resources
/// folders. FLAG_ON and FLAG_OFF are the values SaveData keeps in its comma-joined flag arrays. The
/// END_INDEX values line up with positions in ENDING_NAMES.
/// </summary>
public static class ConstNames
{
	/// <summary>
	/// Eight entries, matching the eight flags in SaveData's default round clear flags;
	/// RoundInfoHolder.GetInstance throws IndexOutOfRangeException for a RoundIndex plus offset
	/// outside 0 to 7.
	/// </summary>
	public static readonly string[] ROUND_NAMES = new string[]{
		"Prologue",
		"Round1",
		"Round2",
		"Round3",
		"Round4",
		"Round5",
		"Round6",
		"Round7"};
	public const string SCENE_LOGO = "Logo";
	public const string SCENE_TITLE = "Title";
	public const string SCENE_STORY = "Story";
	public const string SCENE_PROFILE = "Profile";
	public const string SCENE_BATTLE = "Battle";
	public const string SCENE_DIARY = "Diary";
	public const string SCENE_ENDING = "Ending";
	public const string SCENE_TUTORIAL = "Tutorial";
	public const string SCENE_DEBUG = "Debug";
	public const string SCENE_ERROR = "Error";

	public static readonly string[] ENDING_NAMES = new string[]{
		"GoodEnd",
		"NormalEnd",
		"BadEnd"
	};

	public const string ENDING_GOOD = "GoodEnd";
	public const string ENDING_NORMAL = "NormalEnd";
	public const string ENDING_BAD = "BadEnd";

	// ------------------------------
	// BGM
	// ------------------------------
	public const string BGM_TITLE = "01";
	public const string BGM_STORY = "03";
	public const string BGM_PROFILE = "04";
	public const string BGM_WIN = "11";
	public const string BGM_BONUS = "23";

	// ------------------------------
	// SE
	// ------------------------------
	public const string SE_CLICK1 = "click1";
	public const string SE_CANCEL = "cancel";

	// ●タイトル
	public const string SE_TITLE_TAP = "02";

	// ●戦闘
	public const string SE_ATTACK = "06";
	public const string SE_SPEAK = "07";
	public const string SE_DAMAGE = "08";
	public const string SE_ATTACK_CANCEL = "09";
	public const string SE_ENEMY_BROKEN = "10";

	public const string SE_FOOTER_CLICK = "22";
	public const string SE_BONUS_ATTACK = "24";
	/// <summary>
	/// Same value as SE_BONUS_ATTACK, so both play one clip.
	/// </summary>
	public const string SE_BONUS_DAMAGE = "24";
	public const string SE_COMBO_CHANCE = "02";
	public const string SE_COMBO_ATTACK = "08";
	public const string SE_COMBO_DAMAGE = "28";

	// ------------------------------
	// フラグ
	// ------------------------------
	public const string FLAG_ON = "1";
	public const string FLAG_OFF = "0";


	// ------------------------------
	// 他
	// ------------------------------

	public const int END_INDEX_GOOD = 0;
	public const int END_INDEX_NORMAL = 1;
	public const int END_INDEX_BAD = 2;

	public const int AD_INTERS_EVERYTIME = 0;
	public const int AD_INTERS_SOMETIME = 1;
	public const int AD_INTERS_KITCHEN = 2;

}
