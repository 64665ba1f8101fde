/*
 * Persists the player's reminder switch and schedules local Android notifications through Simple
 * Android Notifications only while that switch is on. The first instance survives scene loads and
 * loads the setting once. Later copies destroy themselves without reloading it.
 */
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class MyNotificationManager : MonoBehaviour {

    public static MyNotificationManager instance = null;

    public Texture2D LargeIcon;

    private bool isNotificationOn;

    private void Awake() {

        if (instance == null) {
            instance = this;

            Init();

        }
        else if (instance != this) {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void Init() {

        Debug.Log("Notifications params loaded");

        // An absent key counts as on, so reminders start enabled for a new player.
        isNotificationOn = PlayerPrefs.GetInt("isNotificationOn", 1) == 1;
    }

    public void Switch() {
        isNotificationOn = !isNotificationOn;
        PlayerPrefs.SetInt("isNotificationOn", isNotificationOn ? 1 : 0);

        // Turning reminders off also cancels every notification already scheduled. Turning them on
        // schedules nothing by itself.
        if (!isNotificationOn) CancelAll();

    }

    public bool IsNotificationsOn() {
        return isNotificationOn;
    }

    public void ShowNotification(string _contentTitle, string _contentText,System.TimeSpan delay) {

        if (isNotificationOn) {

            Debug.Log("ShowNotification "+_contentTitle+ " - "+_contentText);
            // Scheduling always goes through the app-icon variant. The other two helpers differ
            // only in icon, colour and extra parameters.
            ScheduleNormal(_contentTitle, _contentText,delay);
        }

    }

    void ScheduleSimple(string _contentTitle, string _contentText, System.TimeSpan delay) {

        NotificationManager.Send(delay, _contentTitle, _contentText, new Color(1, 0.3f, 0.15f), NotificationIcon.Bell);

    }
    void ScheduleNormal(string _contentTitle, string _contentText, System.TimeSpan delay) {

        NotificationManager.SendWithAppIcon(delay, _contentTitle, _contentText, new Color(0, 0.6f, 1), NotificationIcon.Message);

    }
    void ScheduleCustom(string _contentTitle, string _contentText, System.TimeSpan delay) {

        // A random Id from the non-negative int range gives each custom notification its own
        // identifier.
        var notificationParams = new NotificationParams {
            Id = Random.Range(0, int.MaxValue),
            Delay = delay,
            Title = _contentTitle,
            Message = _contentText,
            Ticker = "Ticker",
            Sound = true,
            Vibrate = true,
            Light = true,
            SmallIcon = NotificationIcon.Heart,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "app_icon"
        };

        NotificationManager.SendCustom(notificationParams);

    }


    /// <summary>
    /// Being static, this cancels scheduled notifications even when no instance exists or reminders
    /// are already off.
    /// </summary>
    public static void CancelAll() {

        Debug.Log("Clear all notifications");

        NotificationManager.CancelAll();

    }
}
