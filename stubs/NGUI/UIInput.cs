// Stand-in for NGUI's UIInput: a text field. The host types into it by setting value, which
// shows in its label and runs onChange, and submits it with Submit, which runs onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }

    public InputType inputType = InputType.Standard;
    public bool selectAllTextOnFocus = true;
    public string defaultText = "";
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] UILabel mLabel;
    [SerializeField] string mValue = "";

    // The label showing the text: the one set, else the first under the field.
    public UILabel label
    {
        get
        {
            if (mLabel == null) mLabel = GetComponentInChildren<UILabel>();
            return mLabel;
        }
        set { mLabel = value; }
    }

    public bool isSelected { get; set; }
    public int cursorPosition { get; set; }

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    public string text { get { return value; } set { this.value = value; } }

    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }

    void UpdateLabel()
    {
        if (label == null) return;
        if (string.IsNullOrEmpty(mValue)) label.text = defaultText;
        else label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
    }
}
