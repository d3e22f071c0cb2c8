/*
 * One action put on the fight's timeline: what it is, whose it is (a Photon user id, or "AI" for
 * the computer opponent), whether it was drawn with perfect timing, and whether both devices have
 * agreed on it (an online event only runs once validated).
 */
public class FrameEvent
{
    public AnimationEventEnum AnimationEvent;
    public string PlayerOwner;
    public bool wasPerfect;
    public bool Player1Validated;
    public bool Player2Validated;
}
