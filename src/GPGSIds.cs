/// <summary>
/// Maps readable constant names to the achievement identifier strings that are passed to Google
/// Play Games services. Code names an achievement by its constant, so each identifier's text is
/// kept in one place and a mistyped name fails to compile instead of failing at run time.
/// </summary>
public static class GPGSIds
{
    public const string achievement_burglar = "ACHIEVEMENT_ID_BURGLAR";
    public const string achievement_stay_a_little_longer = "ACHIEVEMENT_ID_STAY_A_LITTLE_LONGER";
    public const string achievement_immortal = "ACHIEVEMENT_ID_IMMORTAL";
    public const string achievement_uncle_scrooge = "ACHIEVEMENT_ID_UNCLE_SCROOGE";
    public const string achievement_overachiever = "ACHIEVEMENT_ID_OVERACHIEVER";
    public const string achievement_stubborn_one = "ACHIEVEMENT_ID_STUBBORN_ONE";
    public const string achievement_master = "ACHIEVEMENT_ID_MASTER";
    public const string achievement_off_to_a_good_start = "ACHIEVEMENT_ID_OFF_TO_A_GOOD_START";
    public const string achievement_veteran = "ACHIEVEMENT_ID_VETERAN";
    public const string achievement_bouncer = "ACHIEVEMENT_ID_BOUNCER";
    public const string achievement_back_from_the_future = "ACHIEVEMENT_ID_BACK_FROM_THE_FUTURE";
    public const string achievement_divine_power = "ACHIEVEMENT_ID_DIVINE_POWER";
    public const string achievement_dont_rush = "ACHIEVEMENT_ID_DONT_RUSH";
}
