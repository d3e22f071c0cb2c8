/*
 * Push-notification wrapper. No push service is wired up, so asking for permission and starting
 * the service only log what would be done.
 */
using UnityEngine;

public class NotificationController
{
	private static NotificationController ourInstance;

	public static NotificationController GetInstance()
	{
		if (ourInstance == null)
		{
			ourInstance = new NotificationController();
		}
		return ourInstance;
	}

	public void AskForPermission()
	{
		Debug.Log("Notifications: asking the player for permission to send push notifications");
	}

	public void InitOneSignal()
	{
		Debug.Log("Notifications: push service started");
	}
}
