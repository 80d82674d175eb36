/*
 * Runs a background loop that shows a reminder once the game has been out of the foreground long
 * enough. While MonoDroidActivity is inactive, the loop reloads NotificationData about once a
 * minute and notifies when GameStartTime is at least 2850 minutes old, then resets and saves the
 * time. On the first pass after the activity becomes active, it writes a fresh time and localized
 * text instead. The check of Setup.AllowPushNotifications comes after each pass, so the body runs
 * at least once.
 */
using Android.Content;
using Delta.Utilities.Helpers;
using Soulcraft.PushNotifications.Android;
using System;
using System.Threading;
using Delta.Platforms.MonoDroid;
using Delta.UserInterface.I18n;

namespace Soulcraft.PushNotifications
{
  public class NotificationThread
  {
    private readonly INotificationService service;
    private DateTime startDateTime;

    public Thread Thread { get; private set; }

    public NotificationThread(INotificationService setService)
    {
      this.service = setService;
    }

    internal void Run()
    {
      // Only the first call starts a thread, and later calls return here.
      if (Thread != null)
      {
        return;
      }

      this.startDateTime = DateTime.Now;

      Thread = new Thread(
        new ThreadStart(
          delegate
          {
            bool reactivatedFromTray = false;

            try
            {
              Log.Info("Started notification Thread, push notifications are " + Setup.AllowPushNotifications + ".");

              do
              {
                if (!MonoDroidActivity.IsActive)
                {
                  reactivatedFromTray = false;

                  NotificationData data = new NotificationData();

                  if (data.Load())
                  {
                    // For example, with GameStartTime 2900 minutes ago the notification shows and
                    // the clock restarts, while at 2800 minutes nothing happens until a later
                    // pass.
                    if ((DateTime.Now - data.GameStartTime).TotalMinutes >= 2850)
                    {
                      this.service.ShowNotification(data.NotificationLocalized);

                      data.GameStartTime = DateTime.Now;
                      data.Save();
                    }
                  }

                  Thread.Sleep(1000 * 60);
                }
                else if (!reactivatedFromTray)
                {
                    // The flag limits this save to once per return to the foreground, instead of
                    // on every 100 ms pass.
                    reactivatedFromTray = true;

                    NotificationData data = new NotificationData();

                    data.GameStartTime = DateTime.Now;
                    data.NotificationLocalized = Localization.Get("messagetext_push_new_quests");
                    data.Save();
                }
                Thread.Sleep(100);
              } while (Setup.AllowPushNotifications);

              Log.Info("Ended push notification Thread.");
            }
            catch (Exception ex)
            {
              // An Interrupt from the service's OnDestroy during a Sleep ends the loop here with a
              // ThreadInterruptedException.
              Log.Info("Crashed push notification Thread: " + ex);
            }

          }));

      // Marked as a background thread, so it does not keep the process alive.
      Thread.IsBackground = true;
      Thread.Start();
    }
  }
}
