/*
 * Connects the widgets under this GameObject to one listener object and localizes their labels.
 * Awake first announces the manager through Messenger, then assigns a listener, and the listener's
 * setter runs Refresh. Refresh translates every UILabel. When isRegListener is true, Refresh also
 * walks each widget type in the hierarchy, points its receiver at the listener and fills in a
 * callback name built from the child's GameObject name. The other instance methods find children
 * whose names contain a prefix such as "btn", "label" or "img". The static helpers recolor, check,
 * fade or lock widgets without needing a manager instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Adds this component under the "Renvanix/UI" path of the Unity component menu.
/// </summary>
[AddComponentMenu("Renvanix/UI/UIManager")]
public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Object that receives the messages of every auto-registered widget; it stays null until Awake
	/// or an outside caller assigns it.
	/// </summary>
	GameObject listener;
    /// <summary>
    /// When false, Refresh still localizes labels but leaves every widget receiver and callback
    /// name untouched.
    /// </summary>
    public bool isRegListener = true;

    public GameObject Listener
    {
        get { return listener; }
        // Assigning a value rewires the whole hierarchy, because Refresh runs right after the
        // field changes; assigning null makes Refresh fall back to this GameObject.
        set
        {
            listener = value;
            Refresh();
        }
    }

    /// <summary>
    /// The broadcast sends this manager and its GameObject name, and DONT_REQUIRE_LISTENER is
    /// passed so the call goes ahead with no subscriber. Defaulting the listener to this GameObject
    /// then triggers the first Refresh through the setter.
    /// </summary>
    public virtual void Awake()
    {
        

        // 註冊UIManager
        Messenger<UIManager, string>.Broadcast("OnRegUIManager", this, gameObject.name, MessengerMode.DONT_REQUIRE_LISTENER);

        // 如果listener為空，把listener設定成自己
        if (Listener == null)
        {
            Listener = gameObject;
        }
    }

    /// <summary>
    /// Returns the first Camera found on this object or its active children, or null when there is
    /// none.
    /// </summary>
    public Camera GetUICamera()
    {
        return GetComponentInChildren<Camera>();
    }

    // 更新UIManager所有UI
    public void Refresh()
    {
        // Assigning here goes through the setter, which runs a nested Refresh before this call
        // continues.
        if (Listener == null)
        {
            Listener = gameObject;
        }

        // Labels are refreshed even when isRegListener is false.
        RefreshLabels();

        // Each registration pass also searches inactive children, so hidden panels are wired
        // before they are first shown.
        if (Listener != null && isRegListener)
        {
            RegButtonsListener();
            RegCheckboxsListener();
            RegTweenListener();
            RegTweenButtonsListener();
            RegSliderListener();
            RegActivateListener();
            RegXSUICenterOnChildListener();
        }
    }

    // 更新文字
    public virtual void RefreshLabels()
    {
        // 找出繼承UILabel的所有物件
        UILabel[] items = gameObject.transform.GetComponentsInChildren<UILabel>(true);
        // The font of each label is refreshed before its text. A label with an empty localKey
        // keeps its current text. For example, localKey " Title " is trimmed to "Title", and the
        // label shows the translation when Localize returns something different, or "Title" itself
        // when it does not.
        foreach (UILabel item in items)
        {
			item.RefreshFont();
			
            // 檢查LocalizeKey是否存在，沒有設定就不必跑轉文字
            if (item.localKey.Length <= 0) continue;
			
			string key = item.localKey.Trim();
			string translated = Localization.Localize(key);
			
			if(!key.Equals(translated)){
				item.text = translated;
			}else
			{
				item.text = key;
			}
			
        }
    }

    /// <summary>
    /// Unlike RefreshLabels, the key is not trimmed, and a missing translation leaves lb.text as it
    /// was instead of writing the key.
    /// </summary>
    public void InputLabelTextByKey(UILabel lb, string key)
    {
        string output = Localization.Localize(key);

        if (!key.Equals(output))
		{
			lb.text = output;
		}
    }


    /// <summary>
    /// The target is always overwritten with the listener. A functionName already set on the
    /// component is kept, and only an empty one is generated from the trigger and the trimmed
    /// object name.
    /// </summary>
    void RegButtonsListener()
    {
        if (Listener == null) return;

        // 找出繼承UIButtonMessage的所有物件
        UIButtonMessage[] items = gameObject.transform.GetComponentsInChildren<UIButtonMessage>(true);
        foreach (UIButtonMessage item in items)
        {
            // 檢查繼承UIButtonListener的物件中的doNotAutoRegister是否為true，表示不是由UIManager註冊
            if (item.doNotAutoRegister) continue;

            // 把UIManager的listener傳給UIButton的target
            item.target = Listener;

            // 檢查functionName是否有值，沒有的話自己命名(有值的話由設計者自行命名)
            if (item.functionName.Length <= 0)
            {
                // trim是去字串前後空格
				string temp = item.gameObject.name.Trim();

                // 例如命名 => OnClickBtnMission
				item.functionName = item.trigger.ToString() + StringHelper.UpperStartString(temp);
            }
        }
    }

    /// <summary>
    /// Unlike buttons, both eventReceiver and functionName are overwritten on every checkbox that
    /// has not opted out, so a name set by hand is replaced with "OnCheck" plus the converted
    /// object name.
    /// </summary>
    void RegCheckboxsListener()
    {
        if (Listener == null) return;

        UICheckbox[] items = gameObject.transform.GetComponentsInChildren<UICheckbox>(true);
        foreach (UICheckbox item in items)
        {
            if (item.doNotAutoRegister) continue;

            item.eventReceiver = Listener;

			string temp = item.gameObject.name.Trim();
			item.functionName = "OnCheck" + StringHelper.UpperStartString(temp);
        }
    }

    /// <summary>
    /// Only tweens with an OnClick trigger and no eventReceiver are wired. A callback name is
    /// generated only when callWhenFinished is an empty string and the name has more than three
    /// characters, and the first three characters are dropped: "btnReward" becomes
    /// "OnClickTweenReward". A null callback name or a short object name still gets the receiver
    /// but no name.
    /// </summary>
    void RegTweenButtonsListener()
    {
        if (Listener == null) return;

        UIButtonTween[] items = gameObject.transform.GetComponentsInChildren<UIButtonTween>(true);
        foreach (UIButtonTween item in items)
        {
            if (item.doNotAutoRegister) continue;

            if(item.trigger != AnimationOrTween.Trigger.OnClick) continue;

            // 檢查eventReceiver有值的話就不註冊，表示設定的listener和UIManager不同?
            if (item.eventReceiver != null) continue;

            item.eventReceiver = Listener;

            if (item.callWhenFinished != null && item.callWhenFinished.Length <= 0)
            {
				string temp = item.gameObject.name.Trim();
                if (temp.Length > 3)
                {
                    item.callWhenFinished = "OnClickTween" + temp.Remove(0, 3);
                }
            }
        }
    }


    /// <summary>
    /// The target is always overwritten with the listener, and the callback name is rebuilt on
    /// every Refresh.
    /// </summary>
    void RegXSUICenterOnChildListener()
    {
        if (Listener == null) return;

        

        XSUICenterOnChild[] items = gameObject.transform.GetComponentsInChildren<XSUICenterOnChild>(true);
        foreach (XSUICenterOnChild item in items)
        {
            if (item.doNotAutoRegister) continue;
            Debug.Log("RegXSUICenterOnChildListener()");

            // 把UIManager的listener傳給UIButton的target
            item.target = Listener;

            // trim是去字串前後空格
            string temp = item.gameObject.name.Trim();


            // ex.OnFinishedDragCatalog
            temp = item.gameObject.name.Replace("list", string.Empty);
            // Built from the untrimmed object name with every case-sensitive "list" removed, so an
            // object named "listItems" calls OnFinishedDragItems.
            item.functionName = "OnFinishedDrag" + temp;

        }
    }

    /// <summary>
    /// Tweeners that already have a receiver, or whose callWhenFinished is null, are skipped
    /// entirely. An existing non-empty callback name is kept, and the listener still becomes its
    /// receiver.
    /// </summary>
    void RegTweenListener()
    {
        // 檢查Listener是否為空，是的話離開並不執行命名
        if (Listener == null) return;

        UITweener[] items = gameObject.transform.GetComponentsInChildren<UITweener>(true);
        foreach (UITweener item in items)
        {
            if (item.doNotAutoRegister) continue;

            // 檢查eventReceiver有值的話就不註冊，表示設定的listener和UIManager不同?
            if (item.eventReceiver != null) continue;

            // 檢查callWhenFinished是否為null，null表示物件中有UITweener但不有callWhenFinished
            if (item.callWhenFinished == null) continue;

            // checkbox!=null && chcekbox.length==0 才執行
            // => {}和""不同，引用類型和原始類型的比較 (包含string)
            if (item.callWhenFinished.Length <= 0)
            {
				string temp = item.gameObject.name.Trim();
                item.callWhenFinished = "OnFinishedTween" + temp;
            }

            item.eventReceiver = Listener;
        }
    }

    /// <summary>
    /// Sliders have no opt-out check here. The only skip is an eventReceiver that is already set,
    /// and no function name is generated.
    /// </summary>
    void RegSliderListener()
    {
        if (Listener == null) return;

        UISlider[] items = gameObject.transform.GetComponentsInChildren<UISlider>(true);
        foreach (UISlider item in items)
        {
            if (item.eventReceiver != null) continue;

            item.eventReceiver = Listener;
        }
    }

    /// <summary>
    /// The target is filled only when it is empty, unlike UIButtonMessage, which always overwrites
    /// it. The default function name depends on isEnableMessage.
    /// </summary>
    void RegActivateListener()
    {
        if (Listener == null) return;

        UIButtonActivateMessage[] items = gameObject.transform.GetComponentsInChildren<UIButtonActivateMessage>(true);
        foreach (UIButtonActivateMessage item in items)
        {
            if (item.doNotAutoRegister) continue;

            if (item.target == null)
            {
                item.target = Listener;
            }

            if (item.functionName.Length <= 0)
            {
                if (item.isEnableMessage)
                    item.functionName = "OnEnableUI";
                else
                    item.functionName = "OnDisableUI";
            }
        }
    }

    /// <summary>
    /// The search starts from parent, or from this GameObject when parent is null, and a missing
    /// result comes back as null.
    /// </summary>
    public GameObject GetControlGameObject(string name, GameObject parent = null)
    {
        Transform target = null;

		if(parent == null)
		{
		    target = GameObjectHelper.Search(this.gameObject.transform, name);
		}else
		{
			target = GameObjectHelper.Search(parent.transform, name);
		}

		

		if(target == null)
		{
			return null;
		}

		return target.gameObject;
    }

    /// <summary>
    /// Uses the same search as GetControlGameObject, and returns null both when no object matches
    /// and when the match has no T component.
    /// </summary>
    public T GetControlComponent<T>(string name, GameObject parent = null) where T : Component
    {
        Transform target = null;

		if(parent == null)
		{
		    target = GameObjectHelper.Search(this.gameObject.transform, name);
		}else
		{
			target = GameObjectHelper.Search(parent.transform, name);
		}
		
		if(target == null)
		{
			return null;
		}

		return target.gameObject.GetComponent<T>();
    }


    /// <summary>
    /// Returns the first label, inactive ones included, whose object name contains "label" followed
    /// by name. The test is a substring match, so "Gold" also matches "labelGoldMax", and the first
    /// hit in hierarchy order wins. The other Get methods below follow the same pattern with their
    /// own type and prefix.
    /// </summary>
    public UILabel GetLabel(string name, GameObject parent = null)
    {
        UILabel[] items;

        GameObject parentObj = gameObject;

        if (parent != null)
        {
            parentObj = parent;
        }

        items = parentObj.transform.GetComponentsInChildren<UILabel>(true);
        foreach (UILabel item in items)
        {
            if (item.gameObject.name.Contains("label" + name))
            {
                return item;
            }
        }

        return null;
    }

	/// <summary>
	/// A button here is any BoxCollider under the parent whose object name contains "btn" plus
	/// name.
	/// </summary>
	public GameObject GetButton(string name, GameObject parent = null)
	{
		BoxCollider[] items;
		
		GameObject parentObj = gameObject;
		
		if (parent != null)
		{
			parentObj = parent;
		}
		
		items = parentObj.transform.GetComponentsInChildren<BoxCollider>(true);
		foreach (BoxCollider item in items)
		{
			if (item.gameObject.name.Contains("btn" + name))
			{
				return item.gameObject;
			}
		}
		
		return null;
	}



    public UISprite GetSprite(string name, GameObject parent = null)
    {
        UISprite[] items;

        GameObject parentObj = gameObject;

        if (parent != null)
        {
            parentObj = parent;
        }

        items = parentObj.transform.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite item in items)
        {
            if (item.gameObject.name.Contains("img" + name))
            {
                return item;
            }
        }
		
        return null;
    }
	
    public UIGrid GetGrid(string name, GameObject parent = null)
    {

        UIGrid[] items;

        GameObject parentObj = gameObject;

        if (parent != null)
        {
            parentObj = parent;
        }

        items = parentObj.transform.GetComponentsInChildren<UIGrid>(true);
        foreach (UIGrid item in items)
        {
            // Grids share the "list" prefix with GetXSUIList.
            if (item.gameObject.name.Contains("list" + name))
            {
                return item;
            }
        }

        return null;
    }

    public UISlider GetSlider(string name, GameObject parent = null)
    {
        UISlider[] items;

        GameObject parentObj = gameObject;

        if (parent != null)
        {
            parentObj = parent;
        }

        items = parentObj.transform.GetComponentsInChildren<UISlider>(true);
        foreach (UISlider item in items)
        {
            if (item.gameObject.name.Contains("slider" + name))
            {
                return item;
            }
        }

        return null;
    }

    public UICheckbox GetCheckbox(string name, GameObject parent = null)
    {
        UICheckbox[] items;

        GameObject parentObj = gameObject;

        if (parent != null)
        {
            parentObj = parent;
        }

        items = parentObj.transform.GetComponentsInChildren<UICheckbox>(true);
        foreach (UICheckbox item in items)
        {
            // Checkboxes are matched with the "btn" prefix, the same one GetButton uses.
            if (item.gameObject.name.Contains("btn" + name))
            {
                return item;
            }
        }

        return null;
    }

    public UICheckbox[] GetCheckboxArray(string name, GameObject parent = null)
    {
        GameObject parentObj = gameObject;

        if (parent != null)
        {
            parentObj = parent;
        }

        // Returns every checkbox under the parent, inactive ones included.
        return parentObj.transform.GetComponentsInChildren<UICheckbox>(true);
    }



    public XSUIList GetXSUIList(string name, GameObject parent = null)
    {
        XSUIList[] items;

        GameObject parentObj = gameObject;

        if (parent != null)
        {
            parentObj = parent;
        }

        items = parentObj.transform.GetComponentsInChildren<XSUIList>(true);
        foreach (XSUIList item in items)
        {
            if (item.gameObject.name.Contains("list" + name))
            {
                return item;
            }
        }

        return null;
    }

    // 關閉視窗內所有繼承button
    public void EnableButtonsCollider(bool enabled, string name)
    {
        // name must match a descendant of this GameObject, because go is used without a null
        // check. Every BoxCollider below it whose object name contains "btn" is toggled, inactive
        // ones included.
        GameObject go = GetControlGameObject(name, gameObject);
        BoxCollider[] items = go.GetComponentsInChildren<BoxCollider>(true);

        foreach (BoxCollider item in items)
        {
            if (item.gameObject.name.Contains("btn"))
            {
                item.enabled = enabled;
            }
        }
    }

	
	/// <summary>
	/// The base version returns null, so callers must handle null; the property is virtual so
	/// derived managers can supply a set.
	/// </summary>
	public virtual HashSet<string> usingAssetBundles
	{
		get
		{
			return null;
		}
	}
	
	/// <summary>
	/// Copies only red, green and blue, so dest keeps its own alpha: dest (1,1,1,0.5) with a pure
	/// red src becomes (1,0,0,0.5).
	/// </summary>
	public static void SetColor(UIWidget dest, Color src)
	{
		Color color = dest.color;
		color.r = src.r;
		color.g = src.g;
		color.b = src.b;
		dest.color = color;
	}
	
	/// <summary>
	/// optionCanBeNone is set to true only for the duration of the isChecked assignment, then
	/// restored to its earlier value. A null checkbox is ignored.
	/// </summary>
	public static void CheckOn(UICheckbox checkbox, bool value = true)
	{
		if (null != checkbox)
		{
			bool optionCanBeNone = checkbox.optionCanBeNone;
			checkbox.optionCanBeNone = true;
			checkbox.isChecked = value;
			checkbox.optionCanBeNone = optionCanBeNone;
		}
	}

    /// <summary>
    /// Reuses the UILabelAlpha already on go or adds one, then enables it and stores col.
    /// StopLabelAlpha reverses this by disabling the component.
    /// </summary>
    public static UILabelAlpha BeginLabelAlpha(GameObject go, Color col)
    {
        UILabelAlpha la = go.GetComponent<UILabelAlpha>();

        if (la == null)
        {
            la = go.AddComponent<UILabelAlpha>();
        }

        la.enabled = true;
        la.col = col;

        return la;
    }

    /// <summary>
    /// Adds the component if it is missing, so stopping also works on an object that was never
    /// started. The label color is set to col only when the component has a label.
    /// </summary>
    public static UILabelAlpha StopLabelAlpha(GameObject go, Color col)
    {
        UILabelAlpha la = go.GetComponent<UILabelAlpha>();

        if (la == null)
        {
            la = go.AddComponent<UILabelAlpha>();
        }

        la.enabled = false;

        if (la.label != null)
        {
            la.label.color = col;
        }

        return la;
    }

    public enum LockStyle
    {
        Alpha,
        Gray,
    }

    /// <summary>
    /// Activates go even when locking, and toggles only go's own BoxCollider, not its children's.
    /// Every child sprite is tinted: alpha 0.42 or 1 for Alpha, gray or white for Gray. Unlocking
    /// with Gray sets the color to white and drops any earlier tint.
    /// </summary>
    public static void Lock(GameObject go, bool isLock, LockStyle style = LockStyle.Alpha)
    {
        go.SetActive(true);

        BoxCollider collider = go.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = !isLock;
        }

        if (LockStyle.Alpha == style)
        {
            UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);

            foreach (UISprite sprite in sprites)
            {
                sprite.alpha = isLock ? 0.42f : 1f;
            }
        }
        else if (LockStyle.Gray == style)
        {
            UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);

            foreach (UISprite sprite in sprites)
            {
                sprite.color = isLock ? Color.gray : Color.white;
            }
        }
    }
}
