/*
 * Cycles the cut-toon images shown during loading. Cuts are XSUIState states named "Cut" plus the
 * one-based index. The index wraps from endIndex back to 0 on automatic or Next advances, and
 * stops at 0 on Prev. Unity runs Awake, then OnEnable, then Start. So the first cut is shown
 * before Start begins downloading every texture under the cut-toon state. Each view hides the
 * cut's labels, waits a frame if its first texture is not loaded, and then shows them.
 */
using UnityEngine;
using System.Collections;

public class UILoadingToon : MonoBehaviour
{
    #region Var

    protected const float NEXT_CUT_TIME = 10f;

    public XSUIState cutToonState;

    public int cutIndex = 0;
    int endIndex;

    protected float currentCutTime;

    #endregion

    #region Func
    void Awake()
    {
        // th_np_story_01 부터 th_np_story_13 까지
        cutIndex = 12;
        // Indices 0 through 12 give 13 cuts, "Cut1" to "Cut13"; Awake overrides any cutIndex set
        // in the inspector.
        endIndex = 12;
    }

    void Start()
    {
        DownloadTexture[] downLoadTextures = cutToonState.transform.GetComponentsInChildren<DownloadTexture>(true);
        foreach (var texture in downLoadTextures)
        {
            StartCoroutine(texture.DownloadURLTexture());
        }
    }

    void Update()
    {
        currentCutTime += Time.deltaTime;
        // The timer is reset by every cut change, so a manual click restarts the 10-second wait.
        if (currentCutTime >= NEXT_CUT_TIME)
        {
            OnNextCut();
        }
    }

    void OnEnable()
    {
        // Hides the navigation UI while the loading toon is shown, when Root provides that
        // component.
        if (Root.Instance.disableSystemUI != null)
        {
            Root.Instance.disableSystemUI.DisableNavUI();
        }

        StartCoroutine(OnViewCutToon());
    }

    IEnumerator OnViewCutToon()
    {
        // Index 12 selects "Cut13".
        GameObject goCutToon = cutToonState.SetActive("Cut" + (cutIndex + 1).ToString());
        UILabel[] labels = goCutToon.transform.GetComponentsInChildren<UILabel>(true);
        foreach (var l in labels)
            l.gameObject.SetActive(false);

        DownloadTexture[] downLoadTextures = goCutToon.transform.GetComponentsInChildren<DownloadTexture>(true);

        // Yields a single frame only; the labels are shown afterwards whether or not the texture
        // has finished loading.
        if (!downLoadTextures[0].isLoadedTexture)
            yield return null;

        foreach (var l in labels)
            l.gameObject.SetActive(true);
    }

    void OnDisable()
    {

    }

    void OnNextCut()
    {
        int prevIndex = cutIndex;

        cutIndex++;
        // From 12, the index becomes 13, which is past endIndex, so it wraps to 0.
        if (cutIndex > endIndex)
            cutIndex = 0;

        StartCoroutine(OnViewCutToon());

        currentCutTime = 0f;
    }
    #endregion

    #region Click
    void OnClickNext(GameObject go)
    {
        OnNextCut();
    }

    void OnClickPrev(GameObject go)
    {
        int prevIndex = cutIndex;

        cutIndex--;
        // Going back stops at the first cut instead of wrapping.
        if (cutIndex < 0)
            cutIndex = 0;

        StartCoroutine(OnViewCutToon());

        currentCutTime = 0f;
    }
    #endregion
}
