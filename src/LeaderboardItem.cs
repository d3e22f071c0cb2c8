/*
 * One row of the leaderboard: rank, player name and trophies, tinted to tell the player's own row
 * from the others. position stays -1 until the row is set up.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItem : MonoBehaviour
{
	public TextMeshProUGUI positionText;
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI trophiesText;
	public Image background;

	public int position = -1;

	public void Setup(int position, string playerName, int trophies, Color color)
	{
		this.position = position;
		positionText.text = (position + 1).ToString();
		nameText.text = playerName;
		trophiesText.text = trophies.ToString();
		background.color = color;
	}
}
