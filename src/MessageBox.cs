/*
 * Shows a box with a title, a message and either one or two buttons. The pressed button's index is
 * reported to a delegate given to Show, together with a string passed through from Show. Show
 * wires each click trigger to a handler on this object by name, and each handler hides the box
 * before calling back.
 */
using System;
using UnityEngine;

public class MessageBox : MonoBehaviour
{
    public enum Mode
    {
        OneButton = 0,
        TwoButton = 1
    }

    public UILabel labelTitle;
    public UILabel labelMessage;
    public GameObject oneButton;
    public GameObject twoButton1;
    public GameObject twoButton2;

    /// <summary>
    /// Passed back unchanged to the callback; every Show replaces it, with an empty string as the
    /// default.
    /// </summary>
    private string data;
    private buttonDelegate onClickButton = null;

    // Shows the MessageBox with text.
    public void Show(string title, string text, Mode mode, string btnText1, string btnText2 = "", buttonDelegate callback = null, string data = "")
    {
        gameObject.SetActive(true);

        labelTitle.text = title;
        labelMessage.text = text;

        this.data = data;

        switch (mode)
        {
            case Mode.OneButton:
                {
                    oneButton.SetActive(true);
                    oneButton.GetComponentInChildren<UILabel>().text = btnText1;

                    twoButton1.SetActive(false);
                    twoButton2.SetActive(false);
                    break;
                }

            case Mode.TwoButton:
                {
                    oneButton.SetActive(false);
                    twoButton1.SetActive(true);
                    twoButton2.SetActive(true);

                    twoButton1.GetComponentInChildren<UILabel>().text = btnText1;
                    twoButton2.GetComponentInChildren<UILabel>().text = btnText2;
                    break;
                }
        }

        // The callback is replaced on each Show, so with a null callback a click only hides the
        // box.
        onClickButton = callback;
        SettingOnClickCallback();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void SettingOnClickCallback()
    {
        // Inactive children are included, so buttons hidden in this mode are wired too. The target
        // function is "OnClick" plus StringHelper.UpperStartString of the trimmed object name, so
        // each child's name must yield OneButton, TwoButton1 or TwoButton2 to reach the handlers
        // below.
        UIButtonMessage[] buttonMessages = gameObject.transform.GetComponentsInChildren<UIButtonMessage>(true);

        for (int i = 0; i < buttonMessages.Length; ++i)
        {
            if (buttonMessages[i].trigger != UIButtonMessage.Trigger.OnClick)
            {
                continue;
            }

            buttonMessages[i].target = gameObject;
            string buttonName = buttonMessages[i].gameObject.name.Trim();

            buttonMessages[i].functionName = "OnClick" + StringHelper.UpperStartString(buttonName);
        }
    }

    private void OnClickOneButton()
    {
        Hide();

        if (onClickButton != null)
        {
            onClickButton(0, data);
        }
    }

    /// <summary>
    /// The single button and the first of two buttons both report index 0; only TwoButton2 reports
    /// 1.
    /// </summary>
    private void OnClickTwoButton1()
    {
        Hide();

        if (onClickButton != null)
        {
            onClickButton(0, data);
        }
    }

    private void OnClickTwoButton2()
    {
        Hide();

        if (onClickButton != null)
        {
            onClickButton(1, data);
        }
    }

    public delegate void buttonDelegate(int buttonIndex, string data);
}
