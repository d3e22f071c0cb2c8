/*
 * Shows the daily challenge state on a menu button, reading the player's challenge data when
 * enabled and again once per second. Each refresh sizes the progress bar from the win count and
 * picks one of three displays: countdown, claim prompt or wins so far.
 */
using UnityEngine;
using TMPro;
using FenleLio.TextLocalization;
using UnityEngine.UI;

public class DailyChallengeButton : MonoBehaviour {

	public TextMeshProUGUI text;

	private BackendBalancing.DailyChallenge dailyChallenge;

	public Image progressBar;

	public GameObject anim;

	public Vector2 size = new Vector2(17f, 280f);

	/// <summary>
	/// Seconds until the next refresh; Update counts it down and resets it to one, while OnEnable
	/// covers the immediate first draw.
	/// </summary>
	float refresh = 1;

	void OnEnable(){
		UpdateContent ();
	}

	void Update(){
		refresh -= Time.deltaTime;
		if (refresh <= 0f) {
			UpdateContent();
			refresh = 1f;
		}
	}

	public void UpdateContent(){
		dailyChallenge = GameData.GetInstance().playerData.dailyChallenge;

		// Wins map onto the bar width between size.x and size.y; with the defaults, 5 wins gives
		// 0.5 and a width of 17 + 0.5 × 263 = 148.5, and Mathf.Lerp clamps so more than ten wins
		// stays at full width.
		float barValue = dailyChallenge.matchesWon / 10.0f;

		progressBar.rectTransform.SetWidth(Mathf.Lerp(size.x, size.y, barValue));

		// The bar starts hidden and only the two branches with wins to show turn it back on.
		progressBar.gameObject.SetActive(false);

		if(!dailyChallenge.isChallengeReady && dailyChallenge.matchesWon <= 0){ //Countdown is not over
			if(anim != null){
				anim.GetComponent<Animator>().Stop();
			}

			text.text = dailyChallenge.timeToNextReady.GetXhXminText(true, true);
		} else if(dailyChallenge.matchesWon >= 10){ // Player has won
			if(anim != null){
				anim.GetComponent<Animator>().Play("UI_CallToAction");
			}

			progressBar.gameObject.SetActive(true);

			text.text = Localizer.GetString("Game_Main_DailyChallenge_Claim", TextType.SwipeFighters);
		} else { //Countdown is over
			if(anim != null){
				anim.GetComponent<Animator>().Stop();
			}

			progressBar.gameObject.SetActive(true);

			text.text = Localizer.GetString("Game_Main_DailyChallenge_MatchesLeft", TextType.SwipeFighters, dailyChallenge.matchesWon + "");
		}
	}
}
