using UnityEngine;

public class NotificationButtoScript : MonoBehaviour
{
    public GameObject notificationsOn;

    void Start()
    {
        notificationsOn.gameObject.SetActive(MyNotificationManager.instance.IsNotificationsOn());
    }

    public void Switch()
    {
        MyNotificationManager.instance.Switch();
        notificationsOn.gameObject.SetActive(MyNotificationManager.instance.IsNotificationsOn());
    }
}
