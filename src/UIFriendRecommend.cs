/*
 * Runs a friend-recommendation popup. When shown, it writes how many recommendations remain out of
 * a server-defined maximum. On confirm, it Base64-decodes the entered code to UTF-8 text, parses
 * it as an unsigned number and sends it to the server. A code that fails decoding or parsing, is
 * zero, or equals the player's own key only brings up a failure message box. The server reply
 * stores the new recommendation count, shows success and broadcasts a refresh event.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;

public class UIFriendRecommend : UIManager
{
    public UILabel labelFreindCode;

    void OnEnable()
    {
        labelFreindCode.text = "friend code";

        UILabel label = GetControlComponent<UILabel>("Desc1", gameObject);
        if (label != null)
        {
            // Remaining is the server maximum minus the used count: with a maximum of 5 and
            // Recommendation 2, the format string gets 3 and 5.
            label.text = string.Format(Localization.instance.Get("FRIEND_RECOMMEND_DESC1"), NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "recommendation") - Root.Instance.UserInfo.Recommendation, NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "recommendation"));
        }
    }

    void OnClickConfirm()
    {
        Debug.Log(labelFreindCode.text);

        var base64EncodedData = labelFreindCode.text;
        byte[] decodedByteArray;
        try
        {
            // FromBase64String throws on null or malformed input; both catches below show the same
            // failure box and return before any parsing.
            decodedByteArray = Convert.FromBase64String(base64EncodedData);
        }
        catch (System.ArgumentNullException)
        {
            Debug.LogError("Base 64 string is null.");
            MessageBoxHelper.ShowMessageBoxKey_OneButton(
                "ALERT",
                "FRIEND_RECOMMEND_FAIL",
                "CONFIRM",
                null,
                string.Empty);
            return;
        }
        catch (FormatException)
        {
            Debug.LogError("Base 64 string length is not 4 or is not an even multiple of 4.");
            MessageBoxHelper.ShowMessageBoxKey_OneButton(
                "ALERT",
                "FRIEND_RECOMMEND_FAIL",
                "CONFIRM",
                null,
                string.Empty);
            return;
        }

        string decodedString = System.Text.Encoding.UTF8.GetString(decodedByteArray);
        uint decodedCode = 0;
        if (!uint.TryParse(decodedString, out decodedCode))
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton(
                "ALERT",
                "FRIEND_RECOMMEND_FAIL",
                "CONFIRM",
                null,
                string.Empty);
        }
        else
        {
            // Zero is rejected along with the player's own key, so a user cannot recommend
            // themselves.
            if (decodedCode == 0 || decodedCode == Root.Instance.UserInfo.Key)
            {
                MessageBoxHelper.ShowMessageBoxKey_OneButton(
                    "ALERT",
                    "FRIEND_RECOMMEND_FAIL",
                    "CONFIRM",
                    null,
                    string.Empty);
            }
            else
            {
                Debug.Log("decodedCode : " + decodedCode);

                NetworkManager.Instance.Call(OnNetworkCallback_Recommendation, "UserService.recommendation", decodedCode);
                // The popup closes right after sending, without waiting for the reply, which
                // arrives later in OnNetworkCallback_Recommendation.
                gameObject.SetActive(false);
            }
        }
    }

    void OnClickCancel()
    {
        gameObject.SetActive(false);
    }

    void OnNetworkCallback_Recommendation(Hashtable result)
    {
        // The count arrives as a boxed long, so it is unboxed as long before narrowing to int;
        // casting the object straight to int would throw.
        Root.Instance.UserInfo.Recommendation = (int)((long)result["recommendation"]);
        Debug.LogError("Recommendation count : " + Root.Instance.UserInfo.Recommendation);

        MessageBoxHelper.ShowMessageBoxKey_OneButton(
            "ALERT",
            "FRIEND_RECOMMEND_SUCCESS",
            "CONFIRM",
            null,
            string.Empty);
        Messenger.Broadcast("RefreshFriendRecommend", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
