/*
 * Shows XP progress within the current level as gained/needed text and as a bar whose width is
 * lerped between minWidth and maxWidth. OnEnable computes the current fraction, draws it at once,
 * then holds the bar for 0.7 seconds. After that, Update eases the shown fraction toward the
 * target each frame, with a step four times larger when the bar shrinks.
 */
using UnityEngine;
using TMPro;

public class XPShower : MonoBehaviour
{
	public TextMeshProUGUI text;

	public RectTransform xpBar;

	public float minWidth;
	public float maxWidth = 290;

	private float oldPercentage = 0;
	public float catchUpSpeed = 0.1f;

	[System.NonSerialized]
	public float delayToUpdate = -1;

	private void OnEnable()
	{
		// The level is clamped to the list's index range, the previous entry gives the level's
		// start (0 for the first), and an empty list uses 500 as the target: with thresholds [100,
		// 300, 600], level 1 and 200 XP, the text reads 100/200 and the fraction is 0.5.
		int levelToDisplayIndex =
			GameData.GetInstance().playerData.level < 0 ?
				0 :
				GameData.GetInstance().playerData.level >= PlayFabHandler.instance.balancing.cumulativeXpNeeded.Count ?
					PlayFabHandler.instance.balancing.cumulativeXpNeeded.Count - 1 :
					GameData.GetInstance().playerData.level;

		int lastLevelXP =
			levelToDisplayIndex - 1 < 0 ?
				0 :
				PlayFabHandler.instance.balancing.cumulativeXpNeeded[levelToDisplayIndex - 1];

		int levelToDisplayXP =
			PlayFabHandler.instance.balancing.cumulativeXpNeeded.Count == 0 ?
				500 :
				PlayFabHandler.instance.balancing.cumulativeXpNeeded[levelToDisplayIndex];

		oldPercentage = Mathf.Min(1, (float)(GameData.GetInstance().playerData.exp - lastLevelXP) / (levelToDisplayXP - lastLevelXP));

		// Clearing the delay lets the direct Update call pass its check and draw once before the
		// hold starts.
		delayToUpdate = -1;
		Update();

		delayToUpdate = 0.7f;
	}

	void Reset()
	{
		text = GetComponent<TextMeshProUGUI>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (delayToUpdate > 0)
		{
			delayToUpdate -= Time.deltaTime;
			return;
		}

		int levelToDisplayIndex =
			GameData.GetInstance().playerData.level < 0 ?
				0 :
				GameData.GetInstance().playerData.level >= PlayFabHandler.instance.balancing.cumulativeXpNeeded.Count ?
					PlayFabHandler.instance.balancing.cumulativeXpNeeded.Count - 1 :
					GameData.GetInstance().playerData.level;

		int lastLevelXP =
			levelToDisplayIndex - 1 < 0 ?
				0 :
				PlayFabHandler.instance.balancing.cumulativeXpNeeded[levelToDisplayIndex - 1];
				

		int levelToDisplayXP =
			PlayFabHandler.instance.balancing.cumulativeXpNeeded.Count == 0 ?
				500 :
				PlayFabHandler.instance.balancing.cumulativeXpNeeded[levelToDisplayIndex];

		text.text = (GameData.GetInstance().playerData.exp - lastLevelXP).ToString() + "/" + (levelToDisplayXP - lastLevelXP).ToString();

		float targetPercentage = Mathf.Min(1, (float)(GameData.GetInstance().playerData.exp - lastLevelXP) / (levelToDisplayXP - lastLevelXP));

		if (!targetPercentage.Similar(oldPercentage, 0.004f))
			oldPercentage = oldPercentage.MoveTo(targetPercentage, (targetPercentage < oldPercentage ? 4 : 1) * Time.deltaTime * catchUpSpeed);

		xpBar.SetWidth(Mathf.Lerp(minWidth, maxWidth, oldPercentage));
	}
}
