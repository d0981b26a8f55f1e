using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The large card of one character: its model under "Model", and the name, level, enchant,
/// ultimate and like mark under "FrameInfo". callback is told when a model has been made.
/// </summary>
public class UICharacterFrameMid : MonoBehaviour
{
	public delegate void LoadCallback(UICharacterFrameMid frame, GameObject go);

	/// <summary>
	/// The asset bundles a model is loaded from.
	/// </summary>
	public class Request
	{
		public string bundleName;
		public List<string> injectBundles = new List<string>();
		public string assetName;
	}

	public LoadCallback callback;
	/// <summary>
	/// How long an upgrade sequence shows the character before the change.
	/// </summary>
	public float sequenceTime = 1f;
	/// <summary>
	/// The bundle request of the shown model; null while models come from Resources.
	/// </summary>
	public Request request;

	uint characterID;
	GameObject model;

	/// <summary>
	/// Only the model of that character, without the player's values.
	/// </summary>
	public void SetCharacterID(int id)
	{
		Load((uint)id);
		transform.SetActive("FrameInfo", false);
	}

	public void SetPlayerCharacterID(int id, int level, int lvEnchant, int ultimate, bool like)
	{
		if (!Load((uint)id))
			return;

		transform.SetActive("FrameInfo", true);
		SetLabel("labelName", DataActor.GetByID((uint)id).GetNAME());
		SetLabel("labelLevel", "Lv." + level);
		SetLabel("labelEnchant", lvEnchant > 0 ? "+" + lvEnchant : null);
		SetLabel("labelUltimate", ultimate > 0 ? ultimate.ToString() : null);
		transform.SetActive("imgLike", like);
	}

	public void SetPlayerCharacterKey(int id, int key, int level, int lvEnchant, int ultimate)
	{
		SetPlayerCharacterID(id, level, lvEnchant, ultimate, GameDataManager.Instance.IsLike((uint)key));
	}

	/// <summary>
	/// An empty card.
	/// </summary>
	public void Reset()
	{
		RemoveModel();
		transform.SetActive("FrameInfo", false);
	}

	/// <summary>
	/// Puts the card back to its own size, as it is laid out in a list.
	/// </summary>
	public void ResetScale()
	{
		transform.localScale = Vector3.one;
	}

	public void SetAnimation(ECharAnimation anim)
	{
		AnimationController.Play(model, anim.ToString(), anim == ECharAnimation.Idle, true, true, true);
	}

	public void SetFaceAnimation(EFaceAnimation anim)
	{
		UIFaceAnimation face = model != null ? model.GetComponentInChildren<UIFaceAnimation>(true) : null;
		if (face != null)
		{
			face.Play(anim);
		}
	}

	public void SetEmoticon(EEmoticon emoticon)
	{
		UIEmoticon emotion = model != null ? model.GetComponentInChildren<UIEmoticon>(true) : null;
		if (emotion != null)
		{
			emotion.SetEmotion(emoticon);
		}
	}

	/// <summary>
	/// Shows the character as it was, then as it is now.
	/// </summary>
	public void ShowUpgradeSequence(CharInfo before, CharInfo after)
	{
		StartCoroutine(UpgradeSequence(before, after));
	}

	public void ShowUpgradeSequence(DataActor before, DataActor after)
	{
		StartCoroutine(UpgradeSequence(before, after));
	}

	IEnumerator UpgradeSequence(CharInfo before, CharInfo after)
	{
		SetPlayerCharacterKey((int)before.ID, (int)before.Key, before.Level, before.LvEnchant, before.ultimate);
		yield return new WaitForSeconds(sequenceTime);
		SetPlayerCharacterKey((int)after.ID, (int)after.Key, after.Level, after.LvEnchant, after.ultimate);
	}

	IEnumerator UpgradeSequence(DataActor before, DataActor after)
	{
		SetCharacterID((int)before.GetID());
		yield return new WaitForSeconds(sequenceTime);
		SetCharacterID((int)after.GetID());
	}

	/// <summary>
	/// Makes the model of that character unless it is shown already; false for an unknown one.
	/// </summary>
	bool Load(uint id)
	{
		if (DataActor.GetByID(id) == null)
		{
			Reset();
			return false;
		}

		if (model == null || characterID != id)
		{
			RemoveModel();
			Transform root = transform.Search("Model");
			model = FactoryHelper.CreateCharacter(id, root != null ? root.gameObject : gameObject);
			characterID = id;
			if (model != null && callback != null)
			{
				callback(this, model);
			}
		}
		return true;
	}

	void RemoveModel()
	{
		if (model != null)
		{
			Destroy(model);
		}
		model = null;
		characterID = 0;
	}

	void SetLabel(string name, string text)
	{
		Transform child = transform.Search(name);
		if (child != null)
		{
			child.gameObject.SetActive(text != null);
			child.GetComponent<UILabel>().text = text;
		}
	}
}
