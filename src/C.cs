/*
 * Holds the game's fixed strings in one static class: scene and module names, map item names,
 * audio clip paths, in-app product ids and a picture cache path. Most values are compile-time
 * constants. The cache paths are static fields because Application.persistentDataPath is only
 * known at run time. The Random methods each return one clip path from a fixed list of praise
 * lines and laughs. GetTextureName builds a fresh file path in the texture cache and creates its
 * folder first.
 */
using System;
using System.IO;
using UnityEngine;

public class C
{

	#region 游戏参数
	/// <summary>
	/// Set when C is first used at run time. TEXTURE_CACHED_ROOT is built from this value at that
	/// moment, so assigning CACHED_ROOT later does not move the texture folder.
	/// </summary>
	public static string CACHED_ROOT = Application.persistentDataPath + "/Cache/";
    public static string TEXTURE_CACHED_ROOT = CACHED_ROOT + "/textures/";

    /// <summary>
    /// Topping category names. Because they are const, their text is copied into each calling
    /// method when it is compiled.
    /// </summary>
    public const string springkles = "springkles";
    public const string fruit = "fruit";
    public const string candy = "candy";
    public const string syup = "syup";
    /// <summary>
    /// Each scene constant must stay equal to the name of a scene in the build for a load by name
    /// to find it.
    /// </summary>
    public const string LAUNCH_SCENE_NAME = "Launch";
    public const string HOME_SCENE_NAME = "Home";
    public const string COMIC_1_SCENE_NAME = "Comic1";
    public const string COMIC_2_SCENE_NAME = "Comic2";
    public const string MODLUE_CHARACTER_SCENE_NAME = "Character";
    public const string MAP_SCENE_NAME = "MapScene";
    public const string MODULE_1_SCENE_NAME = "Module1_PeanutIceCream";
    public const string MODULE_2_SCENE_NAME = "Module2_FruitySundea";
    public const string MODULE_3_SCENE_NAME = "Module3_Watermelon";
    public const string MODULE_4_SCENE_NAME = "Module4_Slushy";
    public const string MODULE_5_SCENE_NAME = "Module5_SnowCone";
    public const string COMIC_3_SCENE_NAME = "Comic3";

    /// <summary>
    /// Module name strings kept apart from the scene names above; none of these values equals a
    /// scene constant.
    /// </summary>
    public const string MODULE_NAME_CHARACTER = "food1.0_character";
    public const string MODULE_NAME_HOME = "food1.0_home";
    public const string MODULE_NAME_MAP = "food1.0_select";

    /// <summary>
    /// More module names; this class has no scene constant matching any of them.
    /// </summary>
    public const string MODULE_BURGER = "food1.0_core_burger";
    public const string MODULE_SODA = "food1.0_core_icecreamsoda";
    public const string MODULE_CHICKENNUGGETS = "food1.0_core_chickennuggets";
    public const string MODULE_PIZZACONE = "food1.0_core_pizzacone";
    public const string MODULE_SANDWICH = "food1.0_core_sandwich";

    /// <summary>
    /// Map item names. Several echo a dessert scene name, for example peanut and
    /// Module1_PeanutIceCream, but they are separate strings and are not built from the scene
    /// constants.
    /// </summary>
    public const string C_MAP_ITEM_NAME_HOME = "home";
    public const string C_MAP_ITEM_NAME_PEANUT = "peanut";
    public const string C_MAP_ITEM_NAME_SNOWCONE = "snowcone";
    public const string C_MAP_ITEM_NAME_SLUSHY = "slushy";
    public const string C_MAP_ITEM_NAME_SUNDAE = "sundae";
    public const string C_MAP_ITEM_NAME_WATERMELON = "watermelon";
    public const string C_MAP_ITEM_NAME_MAP = "map";

    public const string PRIVACY_URL = "https://www.fenlemex.com/privacy-policy";
    public const int INTERVAL_COUNT = 10;  

    #endregion

    #region Audio
    /// <summary>
    /// Folder prefixes for clip paths. The clip constants below write out the prefix text
    /// themselves rather than using these, so editing a root here does not move them.
    /// </summary>
    public const string AUDIO_ROOT_SOUNDS = "Sounds/";
	public const string AUDIO_ROOT_VO = "VO/";
	/// <summary>
	/// Each clip path is a folder prefix plus a file name with no extension; both parts are
	/// constants, so they are joined at compile time.
	/// </summary>
	public const string AUDIO_HOME_BGM = "Sounds/" + "BGM/Upbeat";
	public const string AUDIO_FOOD_MAKING = "Sounds/" + "BGM/Children morning ukulele";
	public const string AUDIO_HOME_TITLE = "VO/" + "Summer Cool Desserts Party";
	public const string AUDIO_CHARACTER_WHICH = "VO/" + "Which customer do you want to be";
	public const string AUDIO_BUTTON_COMMON = "Sounds/" + "Click button";

    public const string AUDIO_UI_CONGRATULATIONS = "";
	public const string AUDIO_UI_POP_UP_OPEN = "Sounds/" + "Window pop up";
	public const string AUDIO_UI_POP_UP_CLOSE = "";
	public const string AUDIO_UI_SHINY = "";
	public const string AUDIO_UI_MENU_CLOSE = "";
	public const string AUDIO_UI_MENU_OPEN = "";
	public const string AUDIO_UI_MORE_GAME = "";
	public const string AUDIO_UI_TAP_POINTOUT = "";
	public const string AUDIO_UI_BLINK = "";
	public const string AUDIO_KACHA = "Sounds/" + "Camera";
	public const string AUDIO_VO_GOOD_JOB = "VO/" + "Good job";
	public const string AUDIO_VO_GREAT = "VO/" + "Great";
	public const string AUDIO_VO_CREATIVE = "VO/" + "Creative";
	public const string AUDIO_VO_NICE = "VO/" + "Nice";
	public const string AUDIO_VO_FABULOUS = "VO/" + "Fabulous";
	public const string AUDIO_VO_GOOD = "VO/" + "Good";
	public const string AUDIO_VO_SWEET = "VO/" + "Sweet";
	public const string AUDIO_VO_GREAT_CHOICE = "VO/" + "Great choice";
	public const string AUDIO_VO_WELL_DONE = "VO/" + "Well done";
	public const string AUDIO_VO_VERY_TALENT = "VO/" + "Wow you are very talented";
	public const string AUDIO_VO_YUMMY = "VO/" + "Yummy";
	public const string AUDIO_VO_DELICIOUS = "VO/" + "Delicious";
	public const string AUDIO_VO_TAP_TO_EAT = "VO/" + "Please tap to eat";
	/// <summary>
	/// Holds the same path as AUDIO_VO_DO_YOU_WANT_EAT, so both names play one clip.
	/// </summary>
	public const string AUDIO_VO_EAT_OR_SERVE = "VO/" + "Do you want to eat the food";
	public const string AUDIO_VO_THANK_YOU = "VO/" + "Thank you";
	public const string AUDIO_VO_NOT_BAD = "VO/" + "Not bad";
	public const string AUDIO_MAP_VO1 = "VO/" + "Sandwich, burger, chicken nuggets";
	public const string AUDIO_MAP_VO2 = "VO/" + "Which one do you want to try first";
	public const string AUDIO_MAP_LV_SOUND = "Sounds/" + "Shop door bell";
	public const string AUDIO_MAP_LV1 = "VO/" + "Peanut butter cup ice cream";
	public const string AUDIO_MAP_LV2 = "VO/" + "Fruity sundae";
	public const string AUDIO_MAP_LV3 = "VO/" + "Watermelon ice lolly";
	public const string AUDIO_MAP_LV4 = "VO/" + "Rainbow slushy";
	public const string AUDIO_MAP_LV5 = "VO/" + "Rainbow snow cone";
    /// <summary>
    /// Holds the same path as AUDIO_VO_WATERMELON_START2.
    /// </summary>
    public const string AUDIO_VO_MAKE_TOGETHER = "VO/" + "Let's make some together";
	public const string AUDIO_SOUND_TOOL_IN_OR_OUT = "Sounds/" + "Tools slide in and out";
	public const string AUDIO_SOUND_BOTTLE_OPEN = "Sounds/" + "Bottle open";
	public const string AUDIO_SOUND_KIDS_LAUGHING_2 = "Sounds/" + "Kids Laughing 2";
	public const string AUDIO_SOUND_KIDS_LAUGHING_3 = "Sounds/" + "Kids Laughing 3";
	public const string AUDIO_SOUND_MAGIC_EFFECT = "Sounds/" + "Magic effect";
	public const string AUDIO_SOUND_SPOON_JAM = "Sounds/" + "Spoon jam";
	public const string AUDIO_SOUND_SPOON = "Sounds/" + "Spoon";
	public const string AUDIO_SOUND_LIQUID_HIT = "Sounds/" + "Liquid hit";
	public const string AUDIO_SOUND_POUR_CEREAL = "Sounds/" + "Pour Cereal";
	public const string AUDIO_SOUND_POUR_JUICE = "Sounds/" + "Pouring juice";
	public const string AUDIO_SOUND_POUR_SAUCE = "Sounds/" + "Pouring sauce";
	public const string AUDIO_SOUND_HIT = "Sounds/" + "Hit";
	public const string AUDIO_SOUND_LIQUID_MIXING = "Sounds/" + "Liquid mixing";
	public const string AUDIO_SOUND_DING = "Sounds/" + "Ding";
	public const string AUDIO_SOUND_DRINK = "Sounds/" + "Drink";
	public const string AUDIO_VO_WHAT_MESS = "VO/" + "Oops! What a mess! Try to assemble the ice cream maker";
	public const string AUDIO_VO_BELEIVE_YOU_CAN = "VO/" + "I belive you can do it";
	public const string AUDIO_SOUND_DRAG_CORN = "Sounds/" + "Drag corn";
	public const string AUDIO_SOUND_CHILDREN_LAUGH = "Sounds/" + "Children laugh yeah";
	public const string AUDIO_VO_ICECREAM_MAKER_READY = "VO/" + "Well done! Your ice cream maker is ready now";
	public const string AUDIO_VO_USE_IT_MAKE_ICECREAM = "VO/" + "You can use it to make yummy ice cream";
	public const string AUDIO_SOUND_MACHINE_RUN = "Sounds/" + "Freezer running";
	public const string AUDIO_SOUND_SELECTION_BAR_MOVEIN = "Sounds/" + "Selection bar move in";
	public const string AUDIO_VO_TIME_DECORATE = "Sounds/" + "Time to decorate";
	public const string AUDIO_SOUND_SODA_CUP = "Sounds/" + "Soda cup";
	public const string AUDIO_VO_DO_YOU_WANT_EAT = "VO/" + "Do you want to eat the food";
	public const string AUDIO_VO_CHOOSE_SPRINGKLES = "VO/" + "Now, choose your favorite sprinkles";
	public const string AUDIO_SOUND_SLIDE_SIGHT = "Sounds/" + "Slide the sight";
	public const string AUDIO_SOUND_ALARM_FREEZE = "Sounds/" + "Digital alarm clock warning";
	public const string AUDIO_SOUND_OVER_FROST = "Sounds/" + "Ice craking";
	public const string AUDIO_VO_BE_CAREFUL = "Sounds/" + "Be careful don't cut your fingers";
	public const string AUDIO_SOUND_FOOD_BLENDER_RUN = "Sounds/" + "Food blender running";
	public const string AUDIO_SOUND_HANDED_CRUSHER = "Sounds/" + "Handeled ice crusher";
	public const string AUDIO_SOUND_OPEN_LID = "Sounds/" + "Open lid";
	public const string AUDIO_SOUND_OPEN_CLOSE_DOOR = "Sounds/" + "Open Close Door";
	public const string AUDIO_SOUND_ICE_FALL = "Sounds/" + "Ice cubes fall";
	public const string AUDIO_PEANUT_VO1 = "VO/" + "Peanut butter cup ice cream can bring us fun and happiness";
	public const string AUDIO_VO_TRY_AUTO_MIXER = "VO/" + "Try automatic mixer to mix your food even quicker";
	public const string AUDIO_SOUND_PLASTIC_BAG = "Sounds/" + "Plastic bag";
	public const string AUDIO_SOUND_PRESS_KEYBOARD = "Sounds/" + "Press keyboard";
	public const string AUDIO_SOUND_PRESS_BUTTON = "Sounds/" + "Press button";
	/// <summary>
	/// Points into VO/ and holds the same path as AUDIO_VO_SEE_AND_CHOOSE_FAVORITE on the next
	/// line.
	/// </summary>
	public const string AUDIO_SOUND_CHOOSE_CUP = "VO/" + "See all those lovely cups choose your favorite";
	public const string AUDIO_VO_SEE_AND_CHOOSE_FAVORITE = "VO/" + "See all those lovely cups choose your favorite";
	public const string AUDIO_VO_SO_MANY_FLAVORS = "VO/" + "Wow so many flavors which one do you want to try";
	public const string AUDIO_VO_TIME_TO_MAKE_FLAVOR = "VO/" + "Time to make a new sundae flavor";
	public const string AUDIO_VO_WATERMELON_START = "VO/" + "Watermelon ice lollies are the best desserts";
	public const string AUDIO_VO_WATERMELON_START2 = "VO/" + "Let's make some together";
	public const string AUDIO_SOUND_PAPER_TEAR = "Sounds/" + "Paper tear";
	public const string AUDIO_SOUND_SLUSHY_CUP = "Sounds/" + "Slushy cup";
	public const string AUDIO_VO_SNOWCONE_START = "VO/" + "Rainbow snow cones are the best snacks";
	public const string AUDIO_VO_MAKE_FRUIT_JUICE = "VO/" + "Let's make one with ice and your favorite fruit juice";
	public const string AUDIO_VO_CHOOSE_SHAPE = "VO/" + "Then choose your favorite snow shape";
	public const string AUDIO_SOUND_SHAVE_ICE = "Sounds/" + "Shave ice";
	public const string AUDIO_VO_AUTO_CRUSHER = "VO/" + "Try automatic ice crusher to crush the ice even quicker";
	public const string AUDIO_SOUND_SHAKE_SPRINKLES = "Sounds/" + "Shake sprinkles";
	public const string AUDIO_SOUND_CUT_FOOD = "Sounds/" + "Cut food";
	public const string AUDIO_SOUND_SQUEEZE_SYRUP = "Sounds/" + "Squeeze chocalate syrup";
	public const string AUDIO_SOUND_PICK_UP_COINS = "Sounds/" + "Coin toss into piggy bank";
	public const string AUDIO_SOUND_MAGIC_ZING = "Sounds/" + "Magic zing";
	public const string AUDIO_SOUND_RUBBING = "Sounds/" + "Rubbing";
    /// <summary>
    /// AUDIO_SOUND_Dragcorn and AUDIO_SOUND_DRAG_CORN hold the same path, as do
    /// AUDIO_SOUND_Window_pop_up and AUDIO_UI_POP_UP_OPEN.
    /// </summary>
    public const string AUDIO_SOUND_Dragcorn = "Sounds/" + "Drag corn";
    public const string AUDIO_SOUND_Breadfall = "Sounds/" + "Bread fall";
    public const string AUDIO_SOUND_Window_pop_up = "Sounds/" + "Window pop up";
    #endregion

    #region IAP_ID
    /// <summary>
    /// Product ids come in two groups, ending _AM and _GP. Each group has the same four products
    /// (unlock all, level pack, decorations, no ads), but the id text differs between groups. Each
    /// id must match the product registered with the store that sells it, or that store will not
    /// find the product.
    /// </summary>
    public const string IAPID_ALL_AM = "com.fenlemex.backschool_lunchbox.unlockall";
    /// <summary>
    /// 解锁包2-包9
    /// </summary>
    public const string IAPID_PACK_LEVEL_AM = "com.fenlemex.backschool_lunchbox.food";
    /// <summary>
    /// 解锁装扮
    /// </summary>
    public const string IAPID_PACK_DECORATION_AM = "com.fenlemex.backschool_lunchbox.decorations";
    
    public const string IAPID_PACK_NOADS_AM = "com.fenlemex.backschool_lunchbox.noads";

    public const string IAPID_ALL_GP = "com.fenlemex.backtoschool_lunch_box.unlockall";
    /// <summary>
    /// 解锁包2-包9
    /// </summary>
    public const string IAPID_PACK_LEVEL_GP = "com.fenlemex.backtoschool_lunch_box.food";
    /// <summary>
    /// 解锁装扮
    /// </summary>
    public const string IAPID_PACK_DECORATION_GP = "com.fenlemex.backtoschool_lunch_box.decorations";

    public const string IAPID_PACK_NOADS_GP = "com.fenlemex.backtoschool_lunch_box.noads";

    #endregion
    public const string IceCreamMachineKey = "IceCreamMachineKey";

    /// <summary>
    /// Range(0, 100) on ints never returns 100, so rand runs from 0 to 99. Five entries split 100
    /// evenly, so each line comes up for 20 of the 100 values.
    /// </summary>
    public static string GetRangdomForTakePhoto()
    {
        string[] sounds = {AUDIO_VO_GOOD_JOB, AUDIO_VO_GREAT, AUDIO_VO_NICE, AUDIO_VO_FABULOUS, AUDIO_VO_GOOD };
        int rand = UnityEngine.Random.Range(0, 100);
        return sounds[rand % sounds.Length];
    }

    public static string GetRandomNoteOver()
    {
        // Eight entries: 100 % 8 = 4, so indexes 0 to 3 get 13 of the 100 values each and indexes
        // 4 to 7 get 12.
        string[] sounds = { AUDIO_VO_GREAT, AUDIO_VO_NICE, AUDIO_VO_FABULOUS, AUDIO_VO_GREAT_CHOICE, AUDIO_SOUND_KIDS_LAUGHING_2, AUDIO_SOUND_KIDS_LAUGHING_3,AUDIO_VO_GOOD,AUDIO_VO_CREATIVE };
        int rand = UnityEngine.Random.Range(0, 100);
        return sounds[rand % sounds.Length];
    }
    public static string GetRandForMachineFixed()
    {
        // Also eight entries, with the same 13/12 split as GetRandomNoteOver; the array is rebuilt
        // on every call.
        string[] sounds = { AUDIO_VO_GREAT, AUDIO_VO_NICE, AUDIO_VO_FABULOUS, AUDIO_VO_WELL_DONE, AUDIO_VO_VERY_TALENT,AUDIO_SOUND_KIDS_LAUGHING_2,AUDIO_SOUND_KIDS_LAUGHING_3,AUDIO_VO_GOOD};
        int rand = UnityEngine.Random.Range(0, 100);
        return sounds[rand % sounds.Length];
    }
    public static string GetRandomChocolate()
    {
        // AUDIO_VO_GOOD sits at indexes 1 and 4. With six entries 100 % 6 = 4, so it is returned
        // for 17 + 16 = 33 of the 100 values.
        string[] sounds = { AUDIO_VO_GREAT,AUDIO_VO_GOOD,AUDIO_VO_FABULOUS,AUDIO_VO_WELL_DONE,AUDIO_VO_GOOD,AUDIO_VO_NICE };
        int rand = UnityEngine.Random.Range(0, 100);
        return sounds[rand % sounds.Length];
    }
    public static string GetRandomCup()
    {
        // Seven entries: 100 % 7 = 2, so the first two lines get 15 values each and the other five
        // get 14.
        string[] sounds = { AUDIO_VO_GREAT, AUDIO_VO_NICE, AUDIO_VO_FABULOUS, AUDIO_VO_GREAT_CHOICE, AUDIO_SOUND_KIDS_LAUGHING_2, AUDIO_SOUND_KIDS_LAUGHING_3, AUDIO_VO_GOOD };
        int rand = UnityEngine.Random.Range(0, 100);
        return sounds[rand % sounds.Length];
    }
    public static string GetRandomMeat()
    {
        // Seven entries, with the same 15/14 split as GetRandomCup.
        string[] sounds = { AUDIO_VO_GREAT, AUDIO_VO_NICE, AUDIO_VO_GREAT_CHOICE, AUDIO_VO_GOOD, AUDIO_VO_GOOD_JOB, AUDIO_VO_YUMMY, AUDIO_VO_DELICIOUS };
        int rand = UnityEngine.Random.Range(0, 100);
        return sounds[rand % sounds.Length];
    }
    public static string GetRandomWellDone()
    {
        // Four entries split 100 evenly, 25 values each, so the two laugh clips together come up
        // half the time.
        string[] sounds = { AUDIO_VO_NICE, AUDIO_SOUND_KIDS_LAUGHING_2, AUDIO_SOUND_KIDS_LAUGHING_3, AUDIO_VO_WELL_DONE };
        int rand = UnityEngine.Random.Range(0, 100);
        return sounds[rand % sounds.Length];

    }
    public static string GetRandomDecorate()
    {
        // Ten entries, ten values each. Every list here is non-empty, so the modulo never divides
        // by zero and a path is always returned.
        string[] sounds = {AUDIO_VO_GREAT_CHOICE,AUDIO_VO_GREAT,AUDIO_VO_NICE,AUDIO_VO_YUMMY,AUDIO_VO_FABULOUS,AUDIO_VO_DELICIOUS,AUDIO_VO_VERY_TALENT,AUDIO_SOUND_KIDS_LAUGHING_2,AUDIO_SOUND_KIDS_LAUGHING_3,AUDIO_VO_GOOD };
        int rand = UnityEngine.Random.Range(0, 100);
        return sounds[rand % sounds.Length];

    }

    public static string GetTextureName(string key)
    {
        // CreateDirectory also creates any missing parent, such as the Cache folder, so nothing
        // has to be set up beforehand.
        if (!System.IO.Directory.Exists(TEXTURE_CACHED_ROOT))
        {
            System.IO.Directory.CreateDirectory(TEXTURE_CACHED_ROOT);
        }
        // A new Guid on each call makes every path unique even for the same key; for example, key
        // cup gives a path ending cup__ followed by a Guid and .png. Only the path is built; no
        // file is written and earlier files stay on disk.
        string path = System.IO.Path.Combine(TEXTURE_CACHED_ROOT, key + "__" + System.Guid.NewGuid() + ".png");
        return path;
    }
}
