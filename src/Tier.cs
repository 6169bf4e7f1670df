/// <summary>
/// Two tiers plus a value for lying outside both.
/// </summary>
public enum Tier {
	TIER_1,
	TIER_2,
	OUTSIDE_TIER
}
