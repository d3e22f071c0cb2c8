/*
 * Turns recognised drawn gestures into player actions and drives the sign objects that show what
 * was accepted. SendShape drops a gesture unless the game is in progress, InGameManager allows it
 * and its match percentage reaches that symbol's minimum. It then maps the symbol to a block or to
 * an attack ID on the player's timeline. On success it lights a sign and reports tutorial
 * progress. Update counts down two timers that hide those signs again, and each frame it mirrors
 * player 0's blocking cooldown into BlockingCooldown and Signs[0]. ActivateEffect indexes Signs up
 * to 4, and the special-sign methods index SpecialSigns 0 and 1.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class InputManager : MonoBehaviour
{
    public HealthBar BlockingCooldown;

    public GameObject PerfectExclemationMarks;
    public GameObject PerfectExclemationText;

    public static InputManager instance;

    public List<GameObject> Signs = new List<GameObject>();
    public List<GameObject> SpecialSigns = new List<GameObject>();


    /// <summary>
    /// Countdown in seconds until every Sign is hidden; -1 means idle. It starts at 0, so the first
    /// Update drops it below zero, hides all Signs and parks it at -1.
    /// </summary>
    private float _DisableTimer;

    public MainActivity mainAct;

    /// <summary>
    /// Countdown until SpecialSigns[0] is hidden, armed to 2 seconds by a successful Bag special;
    /// -1 means idle.
    /// </summary>
    private float _DisableSpecialMoveSign = -1.0f;

    private float _TimeToShowPerfectTiming = -1.0f;
    /// <summary>
    /// Must be above zero for a Z, W or Bag attack to count as perfect.
    /// </summary>
    private float _TimerPerfectWindow = -1.0f;

    private void Start()
    {
        instance = this;
    }

    private void Update()
    {
        if(_DisableTimer != -1)
        {
            _DisableTimer -= Time.deltaTime;
            if(_DisableTimer < 0.0f)
            {
                for (int i = 0; i < Signs.Count; i++) //Clear
                {
                    Signs[i].SetActive(false);
                }

                _DisableTimer = -1;
            }
        }

        // Runs every frame and overrides ActivateEffect for slot 0: while the cooldown is above
        // zero, Signs[0] is forced on, and once it reaches zero, Signs[0] is forced off. A
        // normalized 0.25 becomes 25 on the bar.
        float BlockCD = InGameManager.instance.Players[0].GetBlockingCooldownNormalized();
        if(BlockCD > 0)
        {
            if(!BlockingCooldown.gameObject.activeSelf)
            {
                BlockingCooldown.gameObject.SetActive(true);
            }

            if (!Signs[0].activeSelf)
            {
                Signs[0].SetActive(true);
            }

            BlockingCooldown.SetHealth((BlockCD * 100.0f));
        }
        else
        {
            if (BlockingCooldown.gameObject.activeSelf)
            {
                BlockingCooldown.gameObject.SetActive(false);
            }

            if (Signs[0].activeSelf)
            {
                Signs[0].SetActive(false);
            }
        }

        if (_DisableSpecialMoveSign != -1)
        {
            _DisableSpecialMoveSign -= Time.deltaTime;
            if (_DisableSpecialMoveSign < 0.0f)
            {
                _DisableSpecialMoveSign = -1;
                SpecialSigns[0].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Per-symbol minimum match: Bag 40, W and Z 30, LineH, LineV and Side 50; for example, a LineV
    /// at 45 is dropped. Symbols pass only these thresholds and feed the action mapping below. Sign
    /// slots are LineV 0, LineH 1, Side 2, Z 3, W 4; attack IDs are LineH 0, Side 1, W 2, Z 3, and
    /// Bag uses the equipped item's ID.
    /// </summary>
    public void SendShape(Symbol.SymbolType aSymbol, float aProcentage, string aGestureType)
    {
        if (InGameManager.instance.GameStatus != GameStatusEnum.InProgress) { return; }

        if (!InGameManager.instance.AllowAttack(aSymbol, aGestureType)) { return; }

        if (aSymbol == Symbol.SymbolType.Bag && aProcentage < 40)
        {
            return;
        }

        if (aSymbol == Symbol.SymbolType.W && aProcentage < 30)
        {
            return;
        }
        if (aSymbol == Symbol.SymbolType.Z && aProcentage < 30)
        {
            return;
        }
        if (aSymbol == Symbol.SymbolType.LineH && aProcentage < 50)
        {
            return;
        }
        if (aSymbol == Symbol.SymbolType.LineV && aProcentage < 50)
        {
            return;
        }
        if (aSymbol == Symbol.SymbolType.Side && aProcentage < 50)
        {
            return;
        }


        // Set once the thresholds pass, even when the attacking check just below then discards the
        // gesture.
        mainAct.playedEffectsGoFromEvent = true;

        if (InGameManager.instance.Players[0].isAttacking) { return; }

        bool didSucess = false;

        if (aSymbol == Symbol.SymbolType.LineV)
        {
            didSucess = InGameManager.instance.AddBlockToTimeline(NetworkType.Player);
            if (didSucess) { ActivateEffect(0); }
        }

        if (aSymbol == Symbol.SymbolType.LineH)
        {
            didSucess = InGameManager.instance.AddAttackToTimeline(NetworkType.Player, 0, false);

            if (didSucess) { ActivateEffect(1); }
        }

        if (aSymbol == Symbol.SymbolType.Side)
        {
            didSucess = InGameManager.instance.AddAttackToTimeline(NetworkType.Player, 1, false);

            if (didSucess) { ActivateEffect(2); }
        }

        if (aSymbol == Symbol.SymbolType.Z)
        {
            // A perfect Z, W or Bag also needs the player's AttackEffect to be inactive.
            bool isPerfect = _TimerPerfectWindow > 0.0f && !InGameManager.instance.Players[0].AttackEffect.activeSelf;
            didSucess = InGameManager.instance.AddAttackToTimeline(NetworkType.Player, 3, isPerfect);

            if (didSucess) { ActivateEffect(3); }
        }

        if (aSymbol == Symbol.SymbolType.W)
        {
            bool isPerfect = _TimerPerfectWindow > 0.0f && !InGameManager.instance.Players[0].AttackEffect.activeSelf;
            didSucess = InGameManager.instance.AddAttackToTimeline(NetworkType.Player, 2, isPerfect);

            if (didSucess) { ActivateEffect(4); }
        }

        if (aSymbol == Symbol.SymbolType.Bag)
        {
            bool isPerfect = _TimerPerfectWindow > 0.0f && !InGameManager.instance.Players[0].AttackEffect.activeSelf;
            didSucess = InGameManager.instance.AddAttackToTimeline(NetworkType.Player, InGameManager.instance.Players[0].GetAttackIDFromEquipedItem(), isPerfect);
            if (didSucess)
            {
                // A successful special arms the 2-second hide timer for SpecialSigns[0] and
                // empties the rage bar.
                _DisableSpecialMoveSign = 2.0f;
                ActivateSpecialSign();
                InGameManager.instance.Players[0].rageBarObj.SetRage(0.0f);
            }
        }

        if (didSucess)
        {
            InGameManager.instance.TutorialDone(aSymbol, aGestureType);
        }
    }

    public void StopedDrawing()
    {
        _TimeToShowPerfectTiming = -1;
    }

    public void StartedDrawing()
    {
        // The integer Random.Range excludes its upper bound, so this yields 7 to 14 tenths, from
        // 0.7 to 1.4 seconds.
        _TimeToShowPerfectTiming = Random.Range(7, 15) / 10.0f;
    }

    /// <summary>
    /// Hides every sign, then shows only the chosen slot for 0.3 seconds. Setting it inactive first
    /// makes the object re-enable even if it was already showing.
    /// </summary>
    public void ActivateEffect(int aSlot)
    {
        for (int i = 0; i < Signs.Count; i++) //Clear
        {
            Signs[i].SetActive(false);
        }

        Signs[aSlot].SetActive(false);
        Signs[aSlot].SetActive(true);
        _DisableTimer = 0.3f;
    }

    /// <summary>
    /// Hides both special signs, then shows SpecialSigns[1], re-enabling it even when already
    /// visible.
    /// </summary>
    public void TurnOnSpecialSign()
    {
        SpecialSigns[0].SetActive(false);
        SpecialSigns[1].SetActive(false);

        SpecialSigns[1].SetActive(true);
    }

    public void TurnOffSpecialSign()
    {
        SpecialSigns[1].SetActive(false);
    }

    /// <summary>
    /// Shows SpecialSigns[0] in place of SpecialSigns[1], re-enabling it even if it was already
    /// visible.
    /// </summary>
    public void ActivateSpecialSign()
    {
        SpecialSigns[1].SetActive(false);
        SpecialSigns[0].SetActive(false);
        SpecialSigns[0].SetActive(true);
    }
}
