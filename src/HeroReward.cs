/// <summary>
/// Hero reward resolved by id at construction; an unknown id marks it Ignore, and GiveReward then
/// adds nothing.
/// </summary>
public class HeroReward : BaseReward
{
	public Hero Hero;

	public HeroReward(string heroId)
	{
		Hero = GameData.GetInstance().allHeroes.Get((Hero a) => a.Id == heroId);
		Type = ((Hero == null) ? RewardType.Ignore : RewardType.Hero);
	}

	public override void GiveReward()
	{
		if (Hero != null)
		{
			GameData.GetInstance().playerData.AddHero(Hero);
		}
	}
}
