/*
 * Takes a coupon code split across three input fields. Focus moves to the next field as each field
 * fills up. Both submitting the third field and pressing confirm join the three parts, uppercase
 * them, require a length of 12 and then send the code to the server. A reply with a positive
 * mailKey counts one more unconfirmed mail, notifies the menu and closes the window; any other
 * reply shows a failure message.
 */
using UnityEngine;
using System.Collections;

public class UICoupon : UIManager {

	UIInput inputFirst;
	UIInput inputSecond;
	UIInput inputThird;

	string inputFirstString
	{
		get{ return inputFirst != null ? inputFirst.label.text : string.Empty; }
	}

	string inputSecondString
	{
		get{ return inputSecond != null ? inputSecond.label.text : string.Empty; }
	}

	string inputThirdString
	{
		get{ return inputThird != null ? inputThird.label.text : string.Empty; }
	}

	void OnEnable () {

		GameObject codeGroup = GetControlGameObject ("Code", this.gameObject);

		if (codeGroup != null) 
		{
			// Each input is looked up and wired only once and then kept, so re-enabling does not
			// attach its handlers again.
			if (inputFirst == null) 
			{
				inputFirst = GetControlComponent<UIInput> ("0", codeGroup);
				inputFirst.onInputChanged = OnInputChangedFirst;
			}

			if (inputSecond == null) 
			{
				inputSecond = GetControlComponent<UIInput> ("1", codeGroup);
				inputSecond.onInputChanged = OnInputChangedSecond;
			}

			if (inputThird == null) 
			{
				inputThird = GetControlComponent<UIInput> ("2", codeGroup);
				inputThird.onInputChanged = OnInputChangedThird;
				inputThird.onSubmit = OnSubmitThird;
			}
		}

		// All three fields are cleared on each open, and focus is placed on the first.
		inputFirst.text = string.Empty;
		inputSecond.text = string.Empty;
		inputThird.text = string.Empty;

		inputFirst.selected = true;
	}

	void OnInputChangedFirst(UIInput input)
	{
		// Once the field reaches its maxChars limit, focus jumps ahead. For example, with maxChars
		// 4, typing the fourth character selects the second field.
		if (input.text.Length >= input.maxChars) {
			inputSecond.selected = true;
		}
	}

	void OnInputChangedSecond(UIInput input)
	{
		if (input.text.Length >= input.maxChars) {
			inputThird.selected = true;
		}
	}

	void OnInputChangedThird(UIInput input)
	{

	}

	void OnSubmitThird(string inputString)
	{
		// The submitted string is used for the third part instead of the field's label. For
		// example, "abcd" + "efgh" + "ijkl" becomes "ABCDEFGHIJKL", which has length 12 and
		// passes.
		string couponCode = inputFirstString.ToUpper () + inputSecondString.ToUpper () + inputString.ToUpper ();

		if (couponCode.Length != 12)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton ("CONFIRM", "UI_LABEL_COUPON_LENGTH_ERROR", "CONFIRM");

			return; 
		}

		NetworkManager.Instance.Call (NetworkCallback_Confirm, "CouponService.confirm", couponCode);
	}



	void OnClickConfirm(GameObject go)
	{
		string couponCode = inputFirstString.ToUpper () + inputSecondString.ToUpper () + inputThirdString.ToUpper ();

		if (couponCode.Length != 12)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton ("CONFIRM", "UI_LABEL_COUPON_LENGTH_ERROR", "CONFIRM");

			return; 
		}

		NetworkManager.Instance.Call (NetworkCallback_Confirm, "CouponService.confirm", couponCode);

	}

	void NetworkCallback_Confirm(System.Collections.Hashtable data)// error , mailKey
	{
		// Success requires mailKey to be present and to parse to a value above 0.
		if (data ["mailKey"] != null && int.Parse (data ["mailKey"].ToString()) > 0) {
			// Increments a static counter of unconfirmed mail, which the broadcast below asks the
			// menu to reflect.
			MailInfo.notConfirmCount++;

			MessageBoxHelper.ShowMessageBoxKey_OneButton ("CONFIRM", "UI_LABEL_COUPON_AUTH_SUCCESS", "CONFIRM");
			Messenger.Broadcast ("RefreshButtonMenuNotice", MessengerMode.DONT_REQUIRE_LISTENER);
			gameObject.SetActive (false);
		} else {
			MessageBoxHelper.ShowMessageBoxKey_OneButton ("CONFIRM", "UI_LABEL_COUPON_AUTH_FAIL", "CONFIRM");
		}
	}


}
