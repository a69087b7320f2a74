/*
 * Turns Enter in a Unity InputField into a submit event. The field is set to multi-line so that
 * Enter arrives as a newline character, which the validation hook swallows after raising onSubmit
 * with the text typed so far.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable] public class StringUnityEvent : UnityEvent<string> {}

[RequireComponent(typeof(InputField))]
public class InputFieldSubmit : MonoBehaviour
{
    public StringUnityEvent onSubmit;
    InputField inputField;

    void Awake ()
    {
        inputField = GetComponent<InputField> ();
        inputField.lineType = InputField.LineType.MultiLineNewline;
    }

    void OnEnable ()
    {
        inputField.onValidateInput += CheckForEnter;
    }

    void OnDisable ()
    {
        inputField.onValidateInput -= CheckForEnter;
    }

    char CheckForEnter (string text, int charIndex, char addedChar)
    {
        if (addedChar == '\n' && onSubmit != null)
        {
            onSubmit.Invoke(text);

            return '\0';
        }
        return addedChar;
    }
}
