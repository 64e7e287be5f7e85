using UnityEngine;
using UnityEngine.UI;


public class CalendarDateItem : MonoBehaviour
{
    public void OnDateItemClick()
    {
        CalendarController.lz.OnDateItemClick(gameObject.GetComponentInChildren<Text>().text);
    }
}
