/*
 * What a chest or shop reward grants. Gold, Gem, Item and Hero are given rewards; CommonItem,
 * UncommonItem and RareItem are the item rows of a chest reward table; Ignore marks a reward that
 * has nothing to give and is left out when rewards are shown.
 */
public enum RewardType
{
	Gold,
	Gem,
	Item,
	CommonItem,
	UncommonItem,
	RareItem,
	Hero,
	Ignore,
}
