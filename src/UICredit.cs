/*
 * Each time the credits open, every assigned portrait is hidden and the user's nickname is filled
 * into the localized thanks text.
 */
using UnityEngine;

public class UICredit : UIManager {
    public GameObject[] portraitObjects;
    public UILabel labelUserNickName;

    void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {

        for (int i = 0; i < portraitObjects.Length; i++)
        {
            if (portraitObjects[i] != null)
            {
                portraitObjects[i].SetActive(false);
            }
        }

        labelUserNickName.text = string.Format(Localization.instance.Get("CREDIT_SPECIALTHANKSTO_DESC"), Root.Instance.UserInfo.Nickname);
    }
}
