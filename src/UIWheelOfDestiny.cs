/*
 * Rotates a wheel graphic in proportion to the WheelOfDestiny singleton's current/max ratio and
 * keeps it in step while the panel is enabled. Each "SyncWheelOfDestiny" message re-syncs the
 * wheel. The first sync snaps the rotation into place, and later syncs tween from the present
 * angle to the new one. Clicking the wheel requests rank data over the network and stores the
 * reply in the singleton.
 */
using UnityEngine;
using System.Collections;


public class UIWheelOfDestiny : UIManager
{
    /// <summary>
    /// Static flag that is true only while this panel is enabled, so other code can check it.
    /// </summary>
    public static bool enable = false;
    public TweenRotation    tw;
    bool isSynchronized = false;


    #region  UIManager
    void OnEnable()
    {
        enable = true;

        // Until a value has arrived, the wheel stays hidden, and the first message will reveal it.
        if( WheelOfDestiny.instance.isReceived ) {
            SyncWheelOfDestiny();
        }
        else {
            tw.gameObject.SetActive( false );
        }
        Messenger.AddListener( "SyncWheelOfDestiny", SyncWheelOfDestiny );
    }

    void OnDisable()
    {
        enable = false;
        Messenger.RemoveListener( "SyncWheelOfDestiny", SyncWheelOfDestiny);
    }

    void Update()
    {
    }
    #endregion

    /// <summary>
    /// 첫수신
    /// </summary>
    void SyncImmediately()
    {
        tw.enabled = false;

        float ratio = WheelOfDestiny.instance.ratio;
        tw.cachedTransform.localRotation     = Quaternion.AngleAxis( 360.0f * ratio, Vector3.back );

        Debug.Log( " --------------------------------------------------------------------- >>" );
        Debug.Log( " destiny max = " + WheelOfDestiny.instance.Max );
        Debug.Log( " destiny current = " + WheelOfDestiny.instance.Current );
        Debug.Log( " --------------------------------------------------------------------- <<" );
    }

    void SyncByTween()
    {
        tw.Play( true );

        float ratio = WheelOfDestiny.instance.ratio;
        Vector3 euler = Quaternion.AngleAxis( 360.0f * ratio, Vector3.back ).eulerAngles;
        // Small differences are ignored so that an unchanged angle does not trigger a full turn.
        if( Mathf.Abs(euler.z - tw.cachedTransform.localEulerAngles.z) > 0.01f ) {
            // When the target is ahead, subtracting 360 keeps the tween moving toward lower
            // angles; for example, current 30 and target 90 become a tween from 30 to -270.
            if( euler.z > tw.cachedTransform.localEulerAngles.z ) {
                euler.z = euler.z - 360.0f;
            }
        }

        // The tween starts from the wheel's current angles, so it continues from wherever the
        // wheel now stands.
        tw.from = tw.cachedTransform.localEulerAngles;
        tw.toForRotation = euler;
        tw.Reset();
    }

    void SyncWheelOfDestiny()
    {
        tw.gameObject.SetActive( true );

        // The flag is never cleared on disable, so after the first snap every later sync tweens,
        // even across re-enables.
        if( isSynchronized == false ) {
            SyncImmediately();
        }
        else {
            SyncByTween();
        }

        isSynchronized = true;
    }

    #region UIEvent
    void OnClickWheel( GameObject go )
    {
        // The user key identifies whose rank to fetch, and the callback hands the reply to the
        // singleton.
        NetworkManager.Instance.Call( OnNetworkCallback_GetWheelOfDestinyRank, "GlobalService.getWheelOfDestinyRank", new object[] { Root.Instance.UserInfo.Key } );
    }
    void OnNetworkCallback_GetWheelOfDestinyRank( System.Collections.Hashtable result )
    {
        WheelOfDestiny.instance.SetRank( result );
    }
    #endregion
}
