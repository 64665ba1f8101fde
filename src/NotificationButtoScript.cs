/*
 * Toggles notifications through MyNotificationManager and keeps the notificationsOn indicator
 * matching the manager's state, at start and after each switch.
 */
using UnityEngine;

public class NotificationButtoScript : MonoBehaviour
{
    public GameObject notificationsOn;

    void Start()
    {
        notificationsOn.SetActive(MyNotificationManager.instance.IsNotificationsOn());
    }

    public void Switch()
    {
        MyNotificationManager.instance.Switch();
        notificationsOn.SetActive(MyNotificationManager.instance.IsNotificationsOn());
    }
}
