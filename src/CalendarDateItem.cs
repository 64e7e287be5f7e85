/*
 * Passes the clicked date cell's child Text string to the shared calendar controller.
 */
using UnityEngine;
using UnityEngine.UI;


public class CalendarDateItem : MonoBehaviour
{
    public void OnDateItemClick()
    {
        CalendarController.Instance.OnDateItemClick(gameObject.GetComponentInChildren<Text>().text);
    }
}
