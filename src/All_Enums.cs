/// <summary>
/// Declares the game's shared enumerations: upgrade columns, player and pet animation states, pet
/// roles, mission levels, tutorial steps, shop item kinds, and four upgrade tiers (food, speed,
/// watch, weapon) that each begin with DEFAULT.
/// </summary>
public enum ColumnLevel
{
    UPGRADE,      //Upgrade Level
    BUYALL       //Buy All
};

public enum CurrentPlayerAnimation
{
    Idle,
    Run,
    Attack
}

/// <summary>
/// Values follow declaration order, so DEFAULT is 0 and FOOD_LEVEL_1 is 1, matching the tier
/// number; SpeedType, WatchType and WeaponType share this layout.
/// </summary>
public enum FoodType
{
    DEFAULT,
    FOOD_LEVEL_1,
    FOOD_LEVEL_2,
    FOOD_LEVEL_3,
    FOOD_LEVEL_4,
    FOOD_LEVEL_5,
    FOOD_LEVEL_6,
    FOOD_LEVEL_7
};

/// <summary>
/// With no DEFAULT entry, LEVEL_1 has value 0 and LEVEL_10 has value 9, one less than the level
/// number.
/// </summary>
public enum MissionList
{
    LEVEL_1,
    LEVEL_2,
    LEVEL_3,
    LEVEL_4,
    LEVEL_5,
    LEVEL_6,
    LEVEL_7,
    LEVEL_8,
    LEVEL_9,
    LEVEL_10
};



public enum PetType
{
    Picker,
    Attacker,
    Spiter,
    Keeper
};

public enum PickerAniStats
{
    Idle,
    Walking
};



public enum SpeedType
{
    DEFAULT,
    SPEED_LEVEL_1,
    SPEED_LEVEL_2,
    SPEED_LEVEL_3,
    SPEED_LEVEL_4,
    SPEED_LEVEL_5,
    SPEED_LEVEL_6,
    SPEED_LEVEL_7
};

public enum TutotialSteps
{
    STEP_1,
    STEP_2,
    STEP_3,
    STEP_4,
    STEP_5,
    STEP_6,
    STEP_7,
};

public enum WatchType
{
    DEFAULT,
    WATCH_LEVEL_1,
    WATCH_LEVEL_2,
    WATCH_LEVEL_3,
    WATCH_LEVEL_4,
    WATCH_LEVEL_5,
    WATCH_LEVEL_6,
    WATCH_LEVEL_7
};

public enum WeaponType
{
    DEFAULT,
    WEAPON_LEVEL_1,
    WEAPON_LEVEL_2,
    WEAPON_LEVEL_3,
    WEAPON_LEVEL_4,
    WEAPON_LEVEL_5,
    WEAPON_LEVEL_6,
    WEAPON_LEVEL_7
};

public enum shopItemType
{
    SPEED,        //Speed Upgrade
    POWER,        //Power Upgrade
    TICK,         //Tick
    TIME,
    
    PET_PICKER_BUY,
    PET_PICKER_STATS,
    
    PET_ATTACKER_BUY,
    PET_ATTACKER_STATS,
    
    PET_SPITER_BUY,
    PET_SPITER_STATS,
    
    PET_KEEPER_BUY,
}
