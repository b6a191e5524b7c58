/*
 * Shared constants: physics layer numbers, day-shop check values, achievement and leaderboard
 * names, store and social links, the best-score list length and in-app purchase indices. The file
 * also holds the serializable CoinLevel record.
 */
using UnityEngine;

public class Enums : MonoBehaviour
{
    /// <summary>
    /// Layer numbers are compared with gameObject.layer and shifted into masks, as in 1 &lt;&lt;
    /// LAYER_ENEMY, so each one must match the project's layer settings.
    /// </summary>
    public const int LAYER_GROUND = 8;
    public const int LAYER_PLAYER = 10;
    public const int LAYER_SAFEZONE = 11;
    public const int LAYER_ENEMY = 12;
    public const int LAYER_PET = 13;
    public const int LAYER_BLOCKPIECE = 14;
    public const int LAYER_ITEMS = 16;
    public const int LAYER_PRODUCT = 17;
    public const int LAYER_SPITING = 19;

    // Day Shop Last CheckDay
    public const int DAYSHOPCHECK_LEVEL_1 = 15;
    /// <summary>
    /// The values drop by one per level, from 15 at level 1 to 9 at level 7.
    /// </summary>
    public const int DAYSHOPCHECK_LEVEL_2 = 14;
    public const int DAYSHOPCHECK_LEVEL_3 = 13;
    public const int DAYSHOPCHECK_LEVEL_4 = 12;
    public const int DAYSHOPCHECK_LEVEL_5 = 11;
    public const int DAYSHOPCHECK_LEVEL_6 = 10;
    public const int DAYSHOPCHECK_LEVEL_7 = 9;

    /// <summary>
    /// _PlayerHero.SetAnimation compares this with the current hat index; when they match, it plays
    /// the GOLD_ prefixed animation states.
    /// </summary>
    public const int GOLD_LIZARDINDEX = 10;

    public const string achive_1_name = "achive_1";
    public const string achive_2_name = "achive_2";
    public const string achive_3_name = "achive_3";
    public const string achive_4_name = "achive_4";
    public const string achive_5_name = "achive_5";
    public const string achive_6_name = "achive_6";
    public const string achive_7_name = "achive_7";
    public const string achive_8_name = "achive_8";
    public const string achive_9_name = "achive_9";
    public const string achive_10_name = "achive_10";

    public const string leaderboard_1_name = "leaderboard_bestrecord";
    public const string leaderboard_2_name = "leaderboard_millionaire";
    public const string leaderboard_3_name = "leaderboard_zookeeper";
    public const string leaderboard_4_name = "leaderboard_best_castlebreaker";
    public const string FBLink = "https://www.facebook.com/ExampleStudio/?fref=ts";
    public const string AndroidLink = "https://play.google.com/store/apps/details?id=com.example.beatcoin";
    public const string iosLink = "https://itunes.apple.com/app/idAPP_STORE_ID?mt=8";
    public const string YoutubeLink = "https://youtu.be/VIDEO_ID";

    /// <summary>
    /// Length cap of the best-score list.
    /// </summary>
    public const int maxBestScorelistCount = 5;
    ////////////////
    //InApp Index
    ////////////////
    public const int INAPP_NOADS_INDEX = 0;
    /// <summary>
    /// Together with INAPP_NOADS_INDEX, the in-app indices run from 0 to 8 with no gaps or repeats.
    /// </summary>
    public const int INAPP_PRIMEPLAYER_INDEX = 1;
    public const int INAPP_WATCH_INDEX = 2;
    public const int INAPP_ATTACKER_INDEX = 3;

    public const int INAPP_MAKER_INDEX = 4;
    public const int INAPP_KEEPER_INDEX = 5;
    public const int INAPP_BLUECAP_INDEX = 6;
    public const int INAPP_RUBBER_INDEX = 7;
    public const int INAPP_GOLDRANGON_INDEX = 8;
}

/// <summary>
/// Marked serializable so that Unity can edit and save a named list of integer levels in the
/// inspector.
/// </summary>
[System.Serializable]
public class CoinLevel
{
    public string name;
    public int[] levels;
}
