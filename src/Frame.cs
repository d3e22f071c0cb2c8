/*
 * One tick of the fight's timeline (20 a second) with the events due on it. TimeLine runs the
 * oldest frame each tick: the global frame number moves past it and each event is handed to
 * InGameManager.
 */
using System.Collections.Generic;

public class Frame
{
    public int FrameNr;
    public List<FrameEvent> Event = new List<FrameEvent>();

    public void RunFrame()
    {
        TimeLine.GlobalFrameNumber = FrameNr + 1;
        if (InGameManager.instance == null) { return; }
        foreach (FrameEvent frameEvent in Event.ToArray())
        {
            InGameManager.instance.RunEvent(frameEvent);
        }
    }
}
