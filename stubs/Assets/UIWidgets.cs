// Stands in for the UIWidgets asset: Switch (IsOn raises OnValueChanged on a change) and Progressbar.
using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
    public class Switch : MonoBehaviour
    {
        public UnityEvent<bool> OnValueChanged = new UnityEvent<bool>();
        bool isOn;

        public bool IsOn
        {
            get { return isOn; }
            set
            {
                if (isOn == value) return;
                isOn = value;
                OnValueChanged.Invoke(value);
            }
        }
    }

    public class Progressbar : MonoBehaviour
    {
        public int Value;
    }
}
