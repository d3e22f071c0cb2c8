/*
 * Abstract reward with a type and a non-serialized Amount that a subclass grants in GiveReward.
 */
using System;

public abstract class BaseReward
{
	public RewardType Type;

	[NonSerialized]
	public int Amount;
	
	public abstract void GiveReward();
}
