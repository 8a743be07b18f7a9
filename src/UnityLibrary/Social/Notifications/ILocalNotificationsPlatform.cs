/*
 * Registers local notifications by int id with a message and fire time, cancels them by id, and
 * has a separate Apply step.
 */
using System;


namespace UnityLibrary.Social.Notifications
{
    public interface ILocalNotificationsPlatform
    {
        void Register(int notificationId, string message, DateTime fireTime);
        void Cancel(int notificationId);
        void Apply();
    }
}
