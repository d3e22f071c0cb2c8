/*
 * The graphic of one chest (in a chest slot, on the hero screen and in the reward-open panel).
 * Open plays the opening animation; its event, when the lid is up, runs whatever was set in
 * OnAnimationInvokeDynamic, so each Open shows one more reward. Shake marks a chest ready to open,
 * ShowNew one just won; SetGraphicColor tints its images. The stack limits say how many cards of
 * one item this chest gives per rarity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChestController : MonoBehaviour
{
	[Serializable]
	public class StackLimits
	{
		public ItemTemplate.ItemDropRate rarity;
		public int min = 1;
		public int max = 1;

		public int GetRandom()
		{
			return UnityEngine.Random.Range(min, max + 1);
		}
	}

	public AnimationManager anim;
	public GameObject newTag;
	public float openEventDelay = 0.4f;
	public List<StackLimits> stackLimits = new List<StackLimits>();

	[NonSerialized]
	public Action OnAnimationInvokeDynamic;

	public StackLimits GetStackLimits(ItemTemplate.ItemDropRate rarity)
	{
		return stackLimits.Find(s => s.rarity == rarity) ?? new StackLimits { rarity = rarity };
	}

	public void Open()
	{
		anim.PlayAnim("Open");
		Invoke("AnimationInvokeDynamic", openEventDelay);
	}

	/// <summary>
	/// The open animation's event: Open has it run openEventDelay later, when the lid is up.
	/// </summary>
	public void AnimationInvokeDynamic()
	{
		if (OnAnimationInvokeDynamic != null)
		{
			OnAnimationInvokeDynamic();
		}
	}

	public void Shake()
	{
		anim.PlayLoop("Shake");
	}

	public void ShowNew()
	{
		newTag.SetActive(true);
		anim.PlayAnim("New");
	}

	public void SetGraphicColor(Color color)
	{
		foreach (Image graphic in GetComponentsInChildren<Image>(true))
		{
			graphic.color = color;
		}
	}
}
