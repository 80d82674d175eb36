/*
 * Android service that hosts the shared NotificationThread and shows the notifications the thread
 * asks for. The first instance creates a static thread, OnStart starts it, and OnDestroy
 * interrupts it and removes the current notification.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Delta.Platforms.MonoDroid;
using Soulcraft.PushNotifications;
using System;
using System.Threading;

namespace Soulcraft.PushNotifications.Android
{
  [Service]
  public class NotificationServiceAndroid : Service, INotificationService
  {
    /// <summary>
    /// Static, so it is created once and shared by later service instances, and repeated OnStart
    /// calls reach a Run that ignores them.
    /// </summary>
    private static NotificationThread notificationThread;
    int notificationId;
    NotificationManager notificationManager;

    public NotificationServiceAndroid()
    {
      notificationId = 29312;

      if (notificationThread == null)
      {
        notificationThread = new NotificationThread(this);
      }
    }

    public override IBinder OnBind(Intent intent)
    {
      return null;
    }

    public override void OnCreate()
    {
      base.OnCreate();

      notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
    }

    public override void OnStart(Intent intent, int startId)
    {
      base.OnStart(intent, startId);

      notificationThread.Run();
    }

    public override void OnDestroy()
    {
      notificationThread.Thread.Interrupt();

      notificationManager.Cancel(notificationId);

      base.OnDestroy();
    }

    public void ShowNotification(string text)
    {
      Notification notification = new Notification(2131427328, text, DateTime.Now.Ticks);
      var pendingIntent = PendingIntent.GetActivity(this, 0, new Intent(this, typeof(MonoDroidActivity)), 0);

      notification.SetLatestEventInfo(this, "Soulcraft", text, pendingIntent);
      // Posting under the same fixed id replaces any earlier notification, and tapping it opens
      // MonoDroidActivity.
      notificationManager.Notify(notificationId, notification);
    }
  }
}
