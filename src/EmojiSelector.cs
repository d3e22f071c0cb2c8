/*
 * Shows emoji reactions in a match: the player's pick is sent over the network and shown in a
 * bubble, and in single player the computer opponent can show its own. Each bubble is hidden after
 * emojiDuration seconds by a coroutine started by name, so StopCoroutine with that name cancels a
 * pending timer when a new emoji replaces it. The player's selector stays hidden for that same
 * span.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EmojiSelector : FenleLio.Singletons.SingletonScene<EmojiSelector>
{


    public GameObject enemyEmoji;
    public Image[] enemyEmojis;

    public GameObject playerEmoji;
    public Image[] playerEmojis;

    public GameObject emojiSelector;

    /// <summary>
    /// Blocks further opponent reactions; set by the three mood helpers and cleared only when
    /// DelayedDisableEnemyEmoji finishes, while EnableEnemyEmoji neither reads nor sets it.
    /// </summary>
    bool aiIsShowingEmoji = false;

    float emojiDuration = 5;


    public override void Awake()
    {
        base.Awake();

        enemyEmoji.SetActive(false);
        playerEmoji.SetActive(false);
        emojiSelector.SetActive(true);
    }

    public void EnableEnemyEmojiHappy()
    {
        if (!aiIsShowingEmoji && GameData.GetInstance().Singleplayer)
        {
            EnableEnemyEmoji(0);
            aiIsShowingEmoji = true;
        }
    }

    public void EnableEnemyEmojiAngry()
    {
        if (!aiIsShowingEmoji && GameData.GetInstance().Singleplayer)
        {
            EnableEnemyEmoji(1);
            aiIsShowingEmoji = true;
        }
    }

    public void EnableEnemyEmojiSad()
    {
        if (!aiIsShowingEmoji && GameData.GetInstance().Singleplayer)
        {
            EnableEnemyEmoji(2);
            aiIsShowingEmoji = true;
        }
    }

    public void EnableEnemyEmoji(int emojiIndex)
    {
        // Cancels a running hide timer so a new emoji gets its full duration instead of being
        // hidden early by the old one.
        StopCoroutine("DelayedDisableEnemyEmoji");

        // An index failing the bound check logs an error and leaves the display unchanged.
        if (emojiIndex.IsInBound(0, enemyEmojis.Length - 1))
        {
            // All icons are hidden first so only the chosen one shows in the bubble.
            foreach (var item in enemyEmojis)
            {
                item.gameObject.SetActive(false);
            }

            enemyEmojis[emojiIndex].gameObject.SetActive(true);

            enemyEmoji.SetActive(true);

            if (enemyEmoji.GetActive())
                enemyEmoji.GetComponent<AnimationManager>().Play("Emoji_Single");

            StartCoroutine("DelayedDisableEnemyEmoji");
        }
        else
        {
            Debug.LogError("Emoji at index not found: " + emojiIndex);
        }
    }

    public void ClickedEmoji(int emojiIndex)
    {
        StopCoroutine("DelayedEnableEmojiSelector");

        NetworkConnection.instance.SendEmoji(emojiIndex);
        emojiSelector.SetActive(false);

        foreach (var item in playerEmojis)
        {
            item.gameObject.SetActive(false);
        }

        playerEmojis[emojiIndex].gameObject.SetActive(true);

        playerEmoji.SetActive(true);

        if (playerEmoji.GetActive())
            playerEmoji.GetComponent<AnimationManager>().Play("Emoji_Single");

        StartCoroutine("DelayedEnableEmojiSelector");

        GameAnalyticsManager.ClickedEmoji((GameAnalyticsManager.Emoji)emojiIndex);

        InGameManager.instance.UsedEmoji(emojiIndex);

        if (InGameManager.instance.IsEmojiTutorial()){
            InGameManager.instance.EmojiTutorialDone();
            // After the tutorial emoji the opponent answers with the angry emoji two seconds
            // later, called by name through Invoke.
            Invoke("EnableEnemyEmojiAngry", 2f);
        }
        else {
            // The stored flag makes the first-use analytics event fire once; later clicks read 1
            // and skip it.
            var usedEmoji = PlayerPrefs.GetInt("HaveUsedEmoji", 0) == 1;

            if (!usedEmoji){
                GameAnalyticsManager.EmojiUsedAtAll();
                PlayerPrefs.SetInt("HaveUsedEmoji", 1);
            }
        }
    }

    IEnumerator DelayedEnableEmojiSelector()
    {
        yield return new WaitForSeconds(emojiDuration);

        emojiSelector.SetActive(true);
        playerEmoji.GetComponent<AnimationManager>().Play("Emoji_Single_Hide");
    }

    IEnumerator DelayedDisableEnemyEmoji()
    {
        yield return new WaitForSeconds(emojiDuration);

        enemyEmoji.GetComponent<AnimationManager>().Play("Emoji_Single_Hide");

        aiIsShowingEmoji = false;
    }
}
