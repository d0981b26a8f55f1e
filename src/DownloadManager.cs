/*
 * Downloads files by URL into the app's persistent data folder and reports per-path progress and
 * start, complete and fail events through Messenger broadcasts. A local copy is kept when its MD5
 * hex matches a .txt file served next to it. DownloadList runs Download for each path in turn.
 * Download either awaits WarnningDownload directly or shows a message box whose callback starts
 * it, then polls a pending list until it ends. BaseNetworkInterface counts unanswered requests
 * and, once the oldest window passes 30 real-time seconds, fires its timeout hooks; this only
 * happens if Update is called every frame.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;


public class RenvanixDownloadManager : MonoBehaviour
{
    /// <summary>
    /// Set either by Awake or by the Instance getter. AddComponent runs Awake before it returns, so
    /// a component created there also assigns itself through Awake.
    /// </summary>
    private static RenvanixDownloadManager instance;
    public static RenvanixDownloadManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(RenvanixDownloadManager)) as RenvanixDownloadManager;
                if (instance == null)
                {
                    GameObject container = new GameObject("[Manager] Download");
                    DontDestroyOnLoad(container);

                    instance = container.AddComponent<RenvanixDownloadManager>();
                }
            }

            return instance;
        }
    }

    string defaultURL = string.Empty;
    /// <summary>
    /// Keyed by the path string passed to Download, with values from 0 to 1.
    /// </summary>
    Dictionary<string, float> progress = new Dictionary<string, float>();
    /// <summary>
    /// Paths whose box-triggered download has not ended yet; Download polls this list and
    /// WarnningDownloadFromBox removes entries.
    /// </summary>
    List<string> pendingBoxDownloads = new List<string>();

    /// <summary>
    /// Unknown paths report 0 rather than throwing.
    /// </summary>
    public float GetProgress(string path)
    {
        if (!progress.ContainsKey(path))
            return 0f;
        else
            return progress[path];
    }

    // MonoBehaviour
    void Awake()
    {
        // The first component keeps itself and survives scene loads; any later one destroys its
        // whole GameObject, so only one manager stays alive.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            Debug.Log("DownloadManager::Awake()");
        }
        else
            Destroy(gameObject);
    }

    /// <summary>
    /// Files are handled one after another. A failed Download just ends, so the loop continues and
    /// OnCompletedDownloadList is still broadcast with the full count.
    /// </summary>
    public IEnumerator DownloadList(string[] paths)
    {
        Root.Instance.CommonUIManager.ShowServerLoding();
        Messenger<int>.Broadcast("OnStartDownloadList", paths.Length, MessengerMode.DONT_REQUIRE_LISTENER);

        foreach (string path in paths)
        {
            yield return StartCoroutine(Download(path));
        }

        Messenger<int>.Broadcast("OnCompletedDownloadList", paths.Length, MessengerMode.DONT_REQUIRE_LISTENER);
        Root.Instance.CommonUIManager.HideServerLoading();
    }

    /// <summary>
    /// Button index 0 does nothing; any other index returns to the intro.
    /// </summary>
    void OnMessageBox_Error(int index, string data)
    {
        if(index == 0)
        {
        }
        else
        {
            //	타이틀로..
            NetworkManager.Instance.ReturnToIntro();
        }
    }
    public IEnumerator Download(string path, bool showMessageBox = true)
    {
        progress[path] = 0f;
        Messenger<string>.Broadcast("OnStartDownload", path, MessengerMode.DONT_REQUIRE_LISTENER);

        Debug.Log("persistentDataPath=" + Application.persistentDataPath);
        Debug.Log("temporaryCachePath=" + Application.temporaryCachePath);

        bool isNeedDownload = false;
        string localPath = Application.persistentDataPath + "/" + Path.GetFileName(path);

        Debug.Log("File.Exists=" + localPath);
        if (File.Exists(localPath))
        {
            string txtURL = Path.ChangeExtension(path, "txt") + "?p=" + UnityEngine.Random.Range(0, 10000000);

            WWW www = null;
            try
            {
                www = new WWW(txtURL);
            }
            catch (System.Exception e)
            {
                Root.Instance.SetNewUserState(ENewUserState.StartDownload, "Download:" + e.Message + ":::" + e.StackTrace);
                MessageBoxHelper.ShowNativeMessageBox_TwoButton(Localization.Localize("ALERT")
                                    , e.Message
                                    , Localization.Localize("CANCEL")
                                    , Localization.Localize("GO_TITLE")
                                    , OnMessageBox_Error
                                    , string.Empty);
            }

            yield return www;

            if (www.error == null)
            {
                // This is an exact string comparison: the .txt body must equal BytesToHex's output
                // character for character, and any extra whitespace counts as a mismatch.
                if (!MD5Crypto.BytesToHex(MD5Crypto.MakeMD5(localPath)).Equals(www.text))
                {
                    Debug.Log("unmatch MD5=" + path + ", " + MD5Crypto.BytesToHex(MD5Crypto.MakeMD5(localPath)));
                    isNeedDownload = true;
                }
                else
                {
                    Debug.Log("match MD5=" + path + ", " + MD5Crypto.BytesToHex(MD5Crypto.MakeMD5(localPath)));
                }
            }
            else
            {
                // If the checksum file cannot be fetched, the path is reported as failed even
                // though a local copy exists, and its progress stays at 0.
                Debug.Log("www.error=" + www.error);

                Messenger<string>.Broadcast("OnFailedDownload", path, MessengerMode.DONT_REQUIRE_LISTENER);
                yield break;
            }
        }
        else
        {
            Debug.Log("not found file=" + path);
            // A missing local file is downloaded without any checksum request.
            isNeedDownload = true;
        }

        if (isNeedDownload)
        {
            if (showMessageBox)
            {
                // The callback starts the download whichever button is pressed, and Download waits
                // until that download has ended.
                pendingBoxDownloads.Add(path);
                MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", string.Format("UI_LABEL_WIFI_WARNNING"), "CONFIRM", OnMessageBoxCallback_WarnningDownload, path);
                // This checks once per frame. The entry is removed after WarnningDownload ends,
                // whether it succeeded or failed.
                while (pendingBoxDownloads.Contains(path))
                    yield return null;
            }
            else
            {
                // This coroutine is awaited, so DownloadList moves on only after the file arrives.
                yield return StartCoroutine(WarnningDownload(path));
            }               

        }
        else
        {
            Debug.Log("Same File : Not Need Download.....");
            // An up-to-date file completes at once, and its broadcast carries the URL path.
            progress[path] = 1f;
            Messenger<string>.Broadcast("OnCompletedDownload", path, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private IEnumerator WarnningDownload(string path)
    {
        Debug.Log("Downloading  : " + path);

        WWW www = null;
        try
        {
            www = new WWW(path + "?p=" + UnityEngine.Random.Range(0, 10000000));
        }
        catch (System.Exception e)
        {
            Root.Instance.SetNewUserState(ENewUserState.StartDownload, "WarnningDownload:" + e.Message + ":::" + e.StackTrace);
            MessageBoxHelper.ShowNativeMessageBox_TwoButton(Localization.Localize("ALERT")
                                    , e.Message
                                    , Localization.Localize("CANCEL")
                                    , Localization.Localize("GO_TITLE")
                                    , OnMessageBox_Error
                                    , string.Empty);
        }

        while (!www.isDone)
        {
            progress[path] = www.progress;
            yield return null;
        }

        if (www.error == null)
        {
            progress[path] = 1f;
            // One frame passes with progress at 1 before the file is written.
            yield return null;

            string pathLocal = Application.persistentDataPath + "/" + Path.GetFileName(path);

            try
            {
                File.WriteAllBytes(pathLocal, www.bytes);
                Messenger<string>.Broadcast("OnCompletedDownload", pathLocal, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            catch (System.Exception e)
            {
                Root.Instance.SetNewUserState(ENewUserState.StartDownload, "WarnningDownload File.Write:" + e.Message + ":::" + e.StackTrace);
                MessageBoxHelper.ShowNativeMessageBox_TwoButton(Localization.Localize("ALERT")
                                    , e.Message
                                    , Localization.Localize("CANCEL")
                                    , Localization.Localize("GO_TITLE")
                                    , OnMessageBox_Error
                                    , string.Empty);
            }
        }
        else
        {

            Root.Instance.SetNewUserState(ENewUserState.StartDownload, string.Format("WarnningDownload faild URL:{0} Error:{1}", path, www.error));
            Debug.Log(string.Format("URL:{0} Error:{1}", path, www.error));

            Messenger<string>.Broadcast("OnFailedDownload", path, MessengerMode.DONT_REQUIRE_LISTENER);
            yield break;
        }
    }

    /// <summary>
    /// The button index is ignored, so any button starts the download.
    /// </summary>
    private void OnMessageBoxCallback_WarnningDownload(int buttonIndex, string path)
    {
        StartCoroutine(WarnningDownloadFromBox(path));
    }

    private IEnumerator WarnningDownloadFromBox(string path)
    {
        // Removing the path only after the awaited download lets Download's polling loop in the
        // showMessageBox branch end.
        yield return StartCoroutine(WarnningDownload(path));
        pendingBoxDownloads.Remove(path);
    }
}



public class BaseNetworkInterface
{
    public delegate void DelegatePacketTimeOut();
    public delegate void DelegateTimeOut();
    /// <summary>
    /// Starting with an empty delegate lets CheckPacketTimeOut invoke it without a null check.
    /// </summary>
    public DelegatePacketTimeOut OnPacketTimeOut = delegate () { };

    //------------------------------------------
    // 사용자 이벤트
    //------------------------------------------
    protected List<DelegateTimeOut> mTimeOutDelegates = new List<DelegateTimeOut>();

    //------------------------------------------
    // 네트워크 관련
    //------------------------------------------
    public const float MAX_WAITTING_TIME_FOR_RESPONSE = 30.0f;

    //------------------------------------------
    //	개발용으로만 사용
    //------------------------------------------
    public bool mbShowDebug = false;

    /// <summary>
    /// Refreshed on every waiting send and every receive, so the window runs from the latest
    /// traffic. For example, sends at 10s and 25s with no reply time out only after 55s.
    /// </summary>
    protected float mLastSendTime = 0.0f;
    /// <summary>
    /// Number of responses still expected; it is clamped so it never goes below zero.
    /// </summary>
    protected int mNumberOfWaitting = 0;
    protected int mNumberOfNoticePopup = 0;



    //////////////////////////////////////////////////////////////////////////
    // Override
    //////////////////////////////////////////////////////////////////////////
    public virtual void Update()
    {
        // An override that does not call base.Update skips the timeout check entirely.
        CheckPacketTimeOut();
    }
    public void PrintDebug()
    {
        // Logs only while responses or notices are outstanding.
        if(mNumberOfWaitting != 0 || mNumberOfNoticePopup != 0)
        {
            Debug.Log(string.Format("{0}: NumberOfWaitting ={1}, NumberOfNoticePopup={2}, DelegateTimeOutCount={3}", Time.realtimeSinceStartup, mNumberOfWaitting,mNumberOfNoticePopup, mTimeOutDelegates.Count));
        }
       
    }
    void CheckPacketTimeOut()
    {
        // A timeout needs both a pending response and more than 30 seconds of real time since
        // mLastSendTime. With mLastSendTime at 100 and the clock at 130.5, it fires.
        if (mNumberOfWaitting > 0 && Time.realtimeSinceStartup - mLastSendTime > MAX_WAITTING_TIME_FOR_RESPONSE)
        {
            OnPacketTimeOut();

            ClearNetworkNotice();       // WaittingUI, NetworkNoticeUI 제거
            mNumberOfWaitting = 0;      // 응답 대기 수 초기화

            // Callbacks run after the counter is reset, so a callback that sends a new waiting
            // request starts a fresh window.
            CallTimeOutDelegates();
        }
    }
    /// <summary>
    /// Each registered callback runs once and the list is then cleared, so registrations are
    /// one-shot. Callbacks must not add or remove entries while the list is being enumerated.
    /// </summary>
    void CallTimeOutDelegates()
    {
        foreach (DelegateTimeOut func in mTimeOutDelegates)
        {
            func();
        }

        mTimeOutDelegates.Clear();
    }
    public void AddTimeOutDelegate(DelegateTimeOut func)
    {
        // Duplicates are detected by delegate equality, meaning the same target and method.
        if (mTimeOutDelegates.IndexOf(func) == -1)
        {
            mTimeOutDelegates.Add(func);
        }
    }
    public void RemoveTimeOutDelegate(DelegateTimeOut func)
    {
        mTimeOutDelegates.Remove(func);
    }


    //////////////////////////////////////////////////////////////////////////
    // Member
    //////////////////////////////////////////////////////////////////////////
    protected void PostSendPacket(bool bWaitForRespond)
    {
        // Requests that expect no reply leave both the counter and the timer untouched.
        if (bWaitForRespond)
        {
            //	응답 패킷을 기다리는 상태로 설정
            mNumberOfWaitting++;
            mLastSendTime = Time.realtimeSinceStartup;
        }
    }


    /// <summary>
    /// Restarts the window without changing how many responses are pending.
    /// </summary>
    protected void PostReceivePacket_ResetTimeOut()
    {
        mLastSendTime = Time.realtimeSinceStartup;
    }
    protected void PostReceivePacket()
    {
        mNumberOfWaitting--;
        if (mNumberOfWaitting < 0)
            mNumberOfWaitting = 0;

        mLastSendTime = Time.realtimeSinceStartup;
    }

    public void PushNetworkNotice(string strKey)
    {
        // Counts open notices; PopNetworkNotice and ClearNetworkNotice undo this.
        mNumberOfNoticePopup++;
    }
    public void PopNetworkNotice()
    {
        mNumberOfNoticePopup--;
        if (mNumberOfNoticePopup < 0)
        {
            mNumberOfNoticePopup = 0;
        }
    }
    public virtual void ClearNetworkNotice()
    {
        // Resets the notice count, which CheckPacketTimeOut relies on when it times out.
        mNumberOfNoticePopup = 0;
    }

    //------------------------------------------------------------------------------
    // NetLog
    //------------------------------------------------------------------------------
    protected void NetLog(string strMessage)
    {
    }

    /// <summary>
    /// Both logging hooks have empty bodies, so calls to them produce no output.
    /// </summary>
    protected void NetLogError(string strMessage)
    {
    }
}
