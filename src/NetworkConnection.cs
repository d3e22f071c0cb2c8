/*
 * Keeps two Photon clients in step during a match. Most Send methods skip work in singleplayer and
 * otherwise call an RPC on the shared PhotonView, usually aimed at the other clients. The matching
 * RPC method applies the received data to the local InGameManager, TimeLine or EmojiSelector.
 * Players[0] is handled as the local player and Players[1] as the opponent, so the sender's p1 and
 * p2 values are swapped on arrival. Update pushes the local rage value roughly every quarter
 * second while a multiplayer game is active.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using FenleLio.Singletons;
using UnityEngine;


public class NetworkConnection : MonoBehaviour
{

	/// <summary>
	/// Set by the first Awake; the RPC handlers and other code reach the connection through it.
	/// </summary>
	public static NetworkConnection instance = null;
	public PhotonView pv;
	public bool recivedInfo = false;
	/// <summary>
	/// Parallel to DoneSendingUserInfo: index i holds the information for the user at index i,
	/// because both lists are appended together.
	/// </summary>
	public List<string[]> userInfos = new List<string[]>();

	// A list of users done sending information.
	public List<string> DoneSendingUserInfo = new List<string>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			// A later copy destroys its own GameObject, so instance keeps pointing at the first
			// one.
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Seconds since the last rage send. It only grows while a multiplayer game is active and
	/// resets to 0 after each send.
	/// </summary>
	float _rageUpdateTimer = 0;
	void Update()
	{
		if(InGameSceneManager.GameActive && !GameData.GetInstance().Singleplayer)
		{
			_rageUpdateTimer += Time.deltaTime;
			if(_rageUpdateTimer > 0.25f)
			{
				// Rage is truncated to int for the RPC, and the receiver shows it on its
				// Players[1] bar.
				pv.RPC("SendUpdateOtherPlayerRage", PhotonTargets.Others, (int)InGameManager.instance.Players[0].rageBarObj.Rage);
				_rageUpdateTimer = 0;
			}
		}
	}
	
	public void SendStartHealthToOtherPlayer(float aHealth, float baseBonusDamage, float baseBonusDefence)
	{
	}


	[PunRPC]
	public void SendStartHealthToOtherPlayerRPC(float aHealth, float baseBonusDamage, float baseBonusDefence)
	{
	}

	[PunRPC]
	public void SendUpdateOtherPlayerRage(int aRage)
	{
		if(InGameManager.instance != null)
			InGameManager.instance.Players[1].rageBarObj.SetRage(aRage);
	}

	public void SendWinMessage()
	{
		if(!GameData.GetInstance().Singleplayer)
			pv.RPC ("SendWinMessageRPC", PhotonTargets.Others);
	}

	[PunRPC]
	public void SendWinMessageRPC()
	{
	    InGameManager.instance.LostMessageRecived();
	}

	[PunRPC]
	public void DoneSendingUserInfoRPC(string userID, string[] userInformation)
	{
		// Repeat reports from a user are ignored, which keeps the two lists aligned by index.
		if (!DoneSendingUserInfo.Contains(userID) && !DoneSendingUserInfo.Contains(userID))
		{
			userInfos.Add(userInformation);
			DoneSendingUserInfo.Add(userID);

			// Keeps the information of a recorded user who is not the local player. With two users
			// this is the opponent; with more, the last such user wins.
			for (int i = 0; i < DoneSendingUserInfo.Count; i++)
			{
				if(DoneSendingUserInfo[i] != PhotonNetwork.player.UserId)
					GameData.GetInstance().otherPlayerDataString = userInfos[i];
			}
		}
	}

	public void SendAddToTimeLine(int aFrame, int aEventType, string aOwner, bool wasPerfect)
	{
		if (!GameData.GetInstance().Singleplayer)
			pv.RPC("SendAddToTimeLineRPC", PhotonTargets.Others, aFrame, aEventType, aOwner, wasPerfect);
	}

	[PunRPC]
	public void SendAddToTimeLineRPC(int aFrame, int aEventType, string aOwner, bool wasPerfect)
	{
		FrameEvent frameEvent = new FrameEvent();
		frameEvent.AnimationEvent = (AnimationEventEnum)aEventType;
		frameEvent.PlayerOwner = aOwner;
		frameEvent.wasPerfect = wasPerfect;
		// For event type 0 the sent frame is replaced by the frame number of the local TimeLine's
		// Frames[1].
		if (aEventType == 0)
			aFrame = TimeLine.instance.Frames[1].FrameNr;
		TimeLine.instance.AddEvent(aFrame, frameEvent);
	}

	public void SendValidateEvent(int aFrame, int aEventType, string aOwner)
	{
		if (!GameData.GetInstance().Singleplayer)
			pv.RPC("SendValidateEventRPC", PhotonTargets.Others, aFrame, aEventType, aOwner);
	}

	[PunRPC]
	public void SendValidateEventRPC(int aFrame, int aEventType, string aOwner)
	{
		TimeLine.instance.ValidateEvent(aFrame, aEventType, aOwner);
	}

	public void SyncFrameNr(int aCurrentFrame)
	{
		if (!GameData.GetInstance().Singleplayer)
			pv.RPC("SyncFrameNrRPC", PhotonTargets.Others, aCurrentFrame);
	}

	[PunRPC]
	public void SyncFrameNrRPC(int aCurrentFrame)
	{
		if (TimeLine.instance != null)
			TimeLine.instance.SyncGlobalFrame(aCurrentFrame);
	}

	public void SendIsStunToOtherPlayer(int aAttack, float p1Health, float p2Health)
    {
        if (!GameData.GetInstance().Singleplayer)
            pv.RPC("SendIsStunToOtherPlayerRPC", PhotonTargets.Others, aAttack, (int)p1Health, (int)p2Health);
    }
    
    /// <summary>
    /// Unlike the other senders this targets All, so the sender also runs the RPC, and the ID
    /// decides which side is stunned.
    /// </summary>
    public void SendSmalStunToOtherPlayer(int aPhotnPlayerID)
    {
        if (!GameData.GetInstance().Singleplayer)
            pv.RPC("SendSmalStunToOtherPlayerRPC", PhotonTargets.All, aPhotnPlayerID);
    }

    [PunRPC]
    public void SendSmalStunToOtherPlayerRPC(int aPhotnPlayerID)
    {
        Debug.LogError("Stun Message Recived");
        // A matching ID means the local player, Players[0], is stunned; any other ID stuns the
        // opponent, Players[1].
        if (PhotonNetwork.player.ID == aPhotnPlayerID)
        {
            InGameManager.instance.Players[0].AbortAnimation();
            InGameManager.instance.Players[0].Stunned(0);
        }
        else
        {
            InGameManager.instance.Players[1].AbortAnimation();
            InGameManager.instance.Players[1].Stunned(0);
        }
        
    }

	[PunRPC]
	public void SendIsStunToOtherPlayerRPC(int aAttack, int p1Health, int p2Health)
	{
		// The sender's p1 is its own player, the opponent here. If the sender sent p1=80 and
		// p2=50, local Players[0] gets 50 and Players[1] gets 80.
		InGameManager.instance.Players[0].Health = p2Health;
		InGameManager.instance.Players[0].hpBar.SetHealth(p2Health);
		InGameManager.instance.Players[1].Health = p1Health;
		InGameManager.instance.Players[1].hpBar.SetHealth(p1Health);


		// Health is always updated, but the stun and the opponent's block visuals only play if the
		// local player isn't already stunned.
		if (!InGameManager.instance.Players[0].IsStunned())
		{
				InGameManager.instance.Players[0].Stunned(aAttack);
				InGameManager.instance.Players[1]._animation.Play("Block", 0.5f, 0f);
				// Turning the effect off and then on re-enables it even if it was already active.
				InGameManager.instance.Players[1].BlockEffect.SetActive(false);
				InGameManager.instance.Players[1].BlockEffect.SetActive(true);
				InGameManager.instance.Players[1].BlockText.Play();
		}
	}

	public void SendTakeDamageOtherPlayer(string aDamage, float p1Health, float p2Health, float p1Rage, float p2Rage)
	{
		if (!GameData.GetInstance().Singleplayer)
			pv.RPC("SendTakeDamageOtherPlayerRPC", PhotonTargets.Others, aDamage, (int)p1Health, (int)p2Health,
				(int)p1Rage, (int)p2Rage);
	}

	[PunRPC]
	public void SendTakeDamageOtherPlayerRPC(string aDamage, int p1Health, int p2Health, int p1Rage, int p2Rage)
	{
		InGameManager.instance.Players[0].Health = p2Health;
		InGameManager.instance.Players[0].hpBar.SetHealth(p2Health);
		InGameManager.instance.Players[0].rageBarObj.SetRage(p2Rage);
		InGameManager.instance.Players[1].Health = p1Health;
		InGameManager.instance.Players[1].hpBar.SetHealth(p1Health);
		InGameManager.instance.Players[1].rageBarObj.SetRage(p1Rage);
		// The damage number appears at the opponent's model position.
		InGameManager.instance.Players[1].DmgController.SpawnDamageNumber(aDamage,
					InGameManager.instance.Players[1]._animation.transform.position);
	}

	public void SendEmoji(int emoji)
	{
		// There is no singleplayer check here, unlike the other senders.
		pv.RPC("SendEmojiRPC", PhotonTargets.Others, emoji);
	}

	[PunRPC]
	public void SendEmojiRPC(int emoji)
	{
		if(EmojiSelector.Instance != null)
			EmojiSelector.Instance.EnableEnemyEmoji(emoji);
	}
}
