/*
 * Keeps a sliding window of 100 numbered frames that advances one frame every 1/20 second. On each
 * tick it runs the oldest frame, shifts the rest down and appends a frame numbered one past the
 * last. Events are placed into frames by frame number. Events other than Block are either sent
 * over the network, for the local player, or marked validated and confirmed back, for the remote
 * player. The master client sends the static GlobalFrameNumber every 0.15 seconds, and
 * SyncGlobalFrame renumbers the window to match. In Debug mode, 30 copies of child 0 are laid out
 * as markers that TimeLineEditor colours by frame contents.
 */
using UnityEngine;

public class TimeLine : MonoBehaviour
{
    /// <summary>
    /// Shared across instances; Start resets it to 0, and SyncGlobalFrame sets it from the received
    /// value.
    /// </summary>
    public static int GlobalFrameNumber = 0;

    public Frame[] Frames = new Frame[100];

    public bool Debug = false;

    public static TimeLine instance = null;

    private float _timer = 0;
    private float TickTime;

    private float _syncUpdate = 0;

    // Start is called before the first frame update
    void Start()
    {
        GlobalFrameNumber = 0;

        instance = this;

        // The window starts numbered 0 to 99, one frame per slot.
        for (int i = 0; i < 100; i++)
        {
            Frames[i] = new Frame();
            Frames[i].FrameNr = i;
        }

        TickTime = 1.0f / 20.0f;


        if (Debug)
        {
            InitUI();
        }
        else { this.transform.GetChild(0).gameObject.SetActive(false); }
    }

    private void InitUI()
    {
        GameObject TimelineObj = this.transform.GetChild(0).gameObject;

        Vector3 xPos = TimelineObj.transform.position;
        // Places 30 copies 0.20 units apart to the right of child 0, so child i can display
        // Frames[i].
        for (int i = 0; i < 30; i++)
        {
            xPos += new Vector3(0.20f, 0, 0);
            var frameMarker = Instantiate(TimelineObj, xPos, Quaternion.identity);
            frameMarker.transform.SetParent(this.gameObject.transform);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        _timer = _timer + UnityEngine.Time.deltaTime;
        // _timer is reset to zero instead of reduced by TickTime, so time beyond TickTime is
        // dropped. At most one tick happens per Update, so the timeline can run slower than 20
        // frames per second.
        if (_timer > TickTime)
        {
            Frames[0].RunFrame();

            for (int i = 0; i < 99; i++)
            {
                Frames[i] = Frames[i + 1];
            }

            Frames[99] = new Frame();
            // After one tick, a window numbered 0 to 99 becomes 1 to 100.
            Frames[99].FrameNr = Frames[98].FrameNr + 1;
            Frames[99].Event.Clear();

            if (Debug)
            {
                TimeLineEditor();
            }
            _timer = 0f;
        }

        _syncUpdate += UnityEngine.Time.deltaTime;
        if (_syncUpdate > 0.15f)
        {
            SyncFramesUpdate();
            _syncUpdate = 0f;
        }
    }


    /// <summary>
    /// Drops every queued event and renumbers the window from 0, whatever GlobalFrameNumber
    /// currently is.
    /// </summary>
    public void ClearFrames()
    {
        for (int i = 0; i < 100; i++)
        {
            Frames[i] = new Frame();
            Frames[i].FrameNr = i;
        }
    }

    private void SyncFramesUpdate()
    {
        if(PhotonNetwork.isMasterClient){ NetworkConnection.instance.SyncFrameNr(TimeLine.GlobalFrameNumber); }
    }

    void TimeLineEditor()
    {
        // Child i shows Frames[i] for the first 29 slots. A frame with events is drawn tall, green
        // if its first event has Player1Validated and red otherwise. An empty frame is drawn white
        // and short, and each marker is labelled with its frame number.
        for (int i = 0; i < 29; i++)
        {
            if (Frames[i].Event.Count > 0)
            {
                if (Frames[i].Event[0].Player1Validated)
                {
                    this.transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(0, 1, 0, 1);
                }
                else
                {
                    this.transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 1);
                }

                this.transform.GetChild(i).localScale = new Vector3(0.12906f, 0.32906f, 0.12906f);
            }
            else
            {
                this.transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                this.transform.GetChild(i).localScale = new Vector3(0.12906f, 0.12906f, 0.12906f);
            }
            this.transform.GetChild(i).GetChild(0).GetComponent<TextMesh>().text = Frames[i].FrameNr.ToString();
        }
    }

    /// <summary>
    /// The event is dropped when no frame in the window has that number.
    /// </summary>
    public void AddEvent(int aFrame, FrameEvent aEvent)
    {
        for (int i = 0; i < Frames.Length; i++)
        {
            if (Frames[i].FrameNr == aFrame)
            {
                aEvent.Player1Validated = false;
                aEvent.Player2Validated = false;
                // Block events are only stored locally. For other events, the local owner sends
                // the event to the other side. An event owned by the other player is marked
                // validated and a validation is sent back.
                if (aEvent.AnimationEvent != AnimationEventEnum.Block)
                {
                    if (aEvent.PlayerOwner == PhotonNetwork.player.UserId)
                    {
                        NetworkConnection.instance.SendAddToTimeLine(aFrame, (int)aEvent.AnimationEvent, aEvent.PlayerOwner, aEvent.wasPerfect);
                    }
                    else
                    {
                        aEvent.Player1Validated = true;
                        aEvent.Player2Validated = true;
                        NetworkConnection.instance.SendValidateEvent(aFrame, (int)aEvent.AnimationEvent, aEvent.PlayerOwner);
                    }
                }

                // A local player's Attack1 triggers InGameManager.Attack at once and leaves the
                // loop without storing the event in the frame.
                if (aEvent.AnimationEvent == AnimationEventEnum.Attack1)
                {
                    if (aEvent.PlayerOwner == PhotonNetwork.player.UserId)
                    {
                        if (aEvent.AnimationEvent == AnimationEventEnum.Attack1)
                        {
                            InGameManager.instance.Attack(NetworkType.Player, (int)AnimationEventEnum.Attack1, false);
                        }
                        break;
                    }
                }

                Frames[i].Event.Add(aEvent);
            }
        }
    }

    /// <summary>
    /// Returns true when any frame numbered below aFrame holds a local player's event that is one
    /// of the listed attacks, Stun or Block. Frames numbered aFrame or higher are not checked.
    /// </summary>
    public bool CheckIfAttackQueuedAfterFrame(int aFrame)
    {
        for (int i = 0; i < Frames.Length; i++)
        {
            if (Frames[i].FrameNr < aFrame)
            {
                if (Frames[i].Event.Count > 0)
                {
                    for (int e = 0; e < Frames[i].Event.Count; e++)
                    {
                        if (Frames[i].Event[e].PlayerOwner == PhotonNetwork.player.UserId)
                        {
                            if (Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack1 || Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack2 ||
                               Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack3 || Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack4_BamboStick ||
                               Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack5_Samurai || Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack6_SwordAndSheild ||
                               Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack7_Dagger || Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack8_BlackSticks ||
                               Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack9_BillyStick || Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack10_Uzi ||
                               Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Attack11_Revolver || Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Stun || Frames[i].Event[e].AnimationEvent == AnimationEventEnum.Block)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Marks every event in the frame that matches both type and owner as validated; nothing
    /// changes if that frame has already left the window.
    /// </summary>
    public void ValidateEvent(int aFrame, int aEvent, string aOwner)
    {
        Frame TheFrame = GetFrame(aFrame);

        if (TheFrame != null)
        {
            if (TheFrame.Event.Count > 0)
            {
                for (int i = 0; i < TheFrame.Event.Count; i++)
                {
                    if ((int)TheFrame.Event[i].AnimationEvent == aEvent && TheFrame.Event[i].PlayerOwner == aOwner)
                    {
                        TheFrame.Event[i].Player1Validated = true;
                        TheFrame.Event[i].Player2Validated = true;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Returns null when the number lies outside the current window.
    /// </summary>
    private Frame GetFrame(int aFrameNr)
    {
        for (int i = 0; i < Frames.Length; i++)
        {
            if (Frames[i].FrameNr == aFrameNr) { return Frames[i]; }
        }
        return null;
    }

    /// <summary>
    /// Renumbers the window so slot i becomes aGlobalFrame + i (250 gives 250 to 349), leaving each
    /// slot's events in place. Nothing changes when the number already matches.
    /// </summary>
    public void SyncGlobalFrame(int aGlobalFrame)
    {
        if (aGlobalFrame != TimeLine.GlobalFrameNumber)
        {
            for (int i = 0; i < Frames.Length; i++)
            {
                Frames[i].FrameNr = aGlobalFrame + i;
            }

            TimeLine.GlobalFrameNumber = aGlobalFrame;
        }
    }
}
