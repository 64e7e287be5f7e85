/*
 * When the attached InputField is selected, selects all of its text one frame later and puts the
 * caret at the end.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(InputField))]
public class SelectAllOnFocus : MonoBehaviour, ISelectHandler
{
    public void OnSelect(BaseEventData eventData)
    {
        // Coroutines cannot be started on a disabled component or inactive object, so selection
        // events arriving then are ignored.
        if (isActiveAndEnabled)
        {
            StartCoroutine(SelectAllNextFrame());
        }
    }

    IEnumerator SelectAllNextFrame()
    {
        // Defers the selection one frame, so it is applied after the current select event has been
        // handled.
        yield return null;
        var inputField = GetComponent<InputField>();
        if (inputField == null) yield break;

        inputField.selectionAnchorPosition = 0;
        inputField.selectionFocusPosition = inputField.text.Length;
        inputField.caretPosition = inputField.text.Length;
        inputField.ForceLabelUpdate();
    }
}
