/// <summary>
/// Shows the common message box from anywhere. The Key forms take localisation keys; text that is
/// no key is shown as it is. The Native forms are used where the game's own UI may not be ready
/// and fall back to a log line when no common UI is there.
/// </summary>
public static class MessageBoxHelper
{
	public static void ShowMessageBoxKey_OneButton(string titleKey, string textKey, string btnTextKey, MessageBox.buttonDelegate callback = null, string data = "")
	{
		if (IsReady(textKey))
			Root.Instance.CommonUIManager.ShowMessageBoxKey_OneButton(titleKey, textKey, btnTextKey, callback, data);
	}

	public static void ShowMessageBoxKey_TwoButton(string titleKey, string textKey, string btnTextKey1, string btnTextKey2, MessageBox.buttonDelegate callback = null, string data = "")
	{
		if (IsReady(textKey))
			Root.Instance.CommonUIManager.ShowMessageBoxKey_TwoButton(titleKey, textKey, btnTextKey1, btnTextKey2, callback, data);
	}

	public static void ShowMessageBox_OneButton(string title, string text, string btnText, MessageBox.buttonDelegate callback = null, string data = "")
	{
		if (IsReady(text))
			Root.Instance.CommonUIManager.ShowMessageBox_OneButton(title, text, btnText, callback, data);
	}

	public static void ShowMessageBox_TwoButton(string title, string text, string btnText1, string btnText2, MessageBox.buttonDelegate callback = null, string data = "")
	{
		if (IsReady(text))
			Root.Instance.CommonUIManager.ShowMessageBox_TwoButton(title, text, btnText1, btnText2, callback, data);
	}

	public static void ShowNativeMessageBoxKey_OneButton(string titleKey, string textKey, string btnTextKey, MessageBox.buttonDelegate callback = null, string data = "")
	{
		ShowMessageBoxKey_OneButton(titleKey, textKey, btnTextKey, callback, data);
	}

	public static void ShowNativeMessageBoxKey_TwoButton(string titleKey, string textKey, string btnTextKey1, string btnTextKey2, MessageBox.buttonDelegate callback = null, string data = "")
	{
		ShowMessageBoxKey_TwoButton(titleKey, textKey, btnTextKey1, btnTextKey2, callback, data);
	}

	public static void ShowNativeMessageBox_TwoButton(string title, string text, string btnText1, string btnText2, MessageBox.buttonDelegate callback = null, string data = "")
	{
		ShowMessageBox_TwoButton(title, text, btnText1, btnText2, callback, data);
	}

	/// <summary>
	/// A server error: the name of its Protocol.ErrorCode is the text key; without a text for it
	/// the server's own message is shown. The key is the data the callback gets.
	/// </summary>
	public static void ShowErrorCode(int errorCode, string message, MessageBox.buttonDelegate callback = null)
	{
		string key = ((Protocol.ErrorCode)errorCode).ToString();
		if (Localization.Localize(key) == key)
			ShowMessageBox_OneButton(Localization.Localize("ALERT"), message, Localization.Localize("CONFIRM"), callback, key);
		else
			ShowMessageBoxKey_OneButton("ALERT", key, "CONFIRM", callback, key);
	}

	static bool IsReady(string text)
	{
		if (Root.IsReady && Root.Instance.CommonUIManager != null)
			return true;

		Debug.LogError("MessageBoxHelper: no common UI for the message " + text);
		return false;
	}
}
