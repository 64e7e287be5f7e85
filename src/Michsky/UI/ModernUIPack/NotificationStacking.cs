/*
 * Shows queued NotificationManager items one at a time while IsNotifying is set, stepping through
 * Notifications with selectedItem. Each frame the current item is activated. Once its animator on
 * layer 0 reaches the Wait state, the item is initialized, and a coroutine destroys it after its
 * waitingTime plus delay and then advances to the next item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Michsky.UI.ModernUIPack;

namespace Michsky.UI.ModernUIPack
{
    public class NotificationStacking : MonoBehaviour
    {
        [HideInInspector] public List<NotificationManager> Notifications = new List<NotificationManager>();
        [HideInInspector] public bool IsNotifying = false;
        [HeaderAttribute("SETTINGS")]
        public float delay = 1;
        int selectedItem;

        void Update()
        {
            ProcessNotifications();
        }

        public void ProcessNotifications()
        {
            if (IsNotifying == true)
            {
                try
                {
                    Notifications[selectedItem].gameObject.SetActive(true);

                    if (Notifications[selectedItem].notificationAnim.GetCurrentAnimatorStateInfo(0).IsName("Wait") == true)
                    {
                        Notifications[selectedItem].AutoInitializerFunction();
                        StartCoroutine("StartNotification");
                    }

                    // Once selectedItem passes the end, indexing at the SetActive call throws
                    // first, so the catch below usually ends the run and resets selectedItem to 0.
                    if (selectedItem >= Notifications.Count)
                    {
                        IsNotifying = false;
                        selectedItem = 0;
                    }
                }

                catch
                {
                    IsNotifying = false;
                    selectedItem = 0;
                }
            }
        }

        IEnumerator StartNotification()
        {
            yield return new WaitForSeconds(Notifications[selectedItem].waitingTime + delay);
            Destroy(Notifications[selectedItem].gameObject);
            selectedItem = selectedItem + 1;
            // Stopping by name also halts any other StartNotification coroutine that was started
            // by name on this component.
            StopCoroutine("StartNotification");
        }
    }
}
