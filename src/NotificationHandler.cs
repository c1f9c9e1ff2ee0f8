/*
 * Keeps one local notification, id 1, for when refills finish, through the UTNotifications
 * Manager. Init sets the refill time to now plus the longest time to refill over all modes, and
 * ScheduleRefillNotification only replaces the notification when the new time is not earlier than
 * that.
 */
using UnityEngine;
using System;
using UTNotifications;

public class NotificationHandler
{
    public static DateTime NextRefillNotification;

    public static void Init()
    {
        Manager.Instance.Initialize(false, 0);
        DetermineNextRefill();
    }

    private static void DetermineNextRefill()
    {
        NextRefillNotification = new DateTime(1989, 10, 22);
        // Starting at -1 lets a mode with 0 seconds still count, so the result is never earlier
        // than now.
        var biggestTimeToRefill = -1;
        foreach (GameMode mode in Enum.GetValues(typeof(GameMode)))
        {
            var timeToRefill = ProgressionManager.GetTimeToRefill(mode);
            if (timeToRefill > biggestTimeToRefill)
            {
                biggestTimeToRefill = timeToRefill;
            }
        }
        NextRefillNotification = DateTime.Now.AddSeconds(biggestTimeToRefill);
    }

    public static void CancelRefillNotification()
    {
        Manager.Instance.CancelNotification(1);
    }

    public static void ScheduleRefillNotification(int seconds)
    {
        if (!Settings.EnableNotifications)
            return;

        	// Example: with the current one due in 300 seconds, a request for 120 seconds is
        	// ignored.
        	if (DateTime.Now.AddSeconds(seconds) < NextRefillNotification)
        		return;
        
        // Cancelled first so only one notification with id 1 is pending.
        CancelRefillNotification();
        Manager.Instance.ScheduleNotification(seconds, "--One Final Chaos--", "Your vitality bonus has been refilled for every game mode!", 1);
        NextRefillNotification = DateTime.Now.AddSeconds(seconds);
    }
}
