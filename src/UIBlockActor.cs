/*
 * Puts a character into a lobby slot and has it alternate between idling and a random reaction.
 * SetBlockActor replaces whatever sits under resize with a newly created character, takes the
 * first animation player, emoticon and face animation found in it, moves it to the LobbyUI layer
 * and enters Idle. Update counts down the idle timer and, at zero, picks laugh or provoke at
 * random; a reaction returns to Idle once its animation stops. State None makes Update do nothing.
 */
using UnityEngine;

public class UIBlockActor : MonoBehaviour {
    public enum STATE { None = 0, Idle, laugh, provoke }
    /// <summary>
    /// None, the default value, stops all behaviour in Update until SetBlockActor sets Idle.
    /// </summary>
    public STATE state;

    public uint ID;

    protected AnimationPlayer player;
    protected UIEmoticon emoticon;
    protected UIFaceAnimation face;

    public Transform resize;

    protected float changeStateTime;

    private void Update()
    {
        if (state == STATE.None)    return;

        if (state == STATE.Idle)
        {
            // Counts down by frame time; the first frame at or below zero triggers a reaction.
            changeStateTime -= Time.deltaTime;

            if (changeStateTime <= 0)
            {
                if (MathHelper.RandomBoolean())
                    SetState(STATE.laugh);
                else
                    SetState(STATE.provoke);
            }
        }
        else
        {
            // Laugh and provoke last as long as their animation plays.
            if (player.isPlaying == false)
            {
                SetState(STATE.Idle);
            }
        }
    }

    public void SetBlockActor(uint id)
    {
        // Old children are destroyed first so only one actor sits under resize.
        GameObjectHelper.DestroyAllChild(resize.gameObject);
        GameObject actor = FactoryHelper.CreateCharacter(id, resize.gameObject);
        actor.SetActive(true);

        var players = actor.GetComponentsInChildren<AnimationPlayer>(true);
        if(0 < players.Length)
        {
            player = players[0];
            player.Init();

            player.moveBox = null;
        }

        var emoticons = actor.GetComponentsInChildren<UIEmoticon>(true);
        if (0 < emoticons.Length)
        {
            emoticon = emoticons[0];
        }

        var faces = actor.GetComponentsInChildren<UIFaceAnimation>(true);
        if (0 < faces.Length)
        {
            face = faces[0];
        }

        // The whole actor hierarchy is moved to the LobbyUI layer.
        GameObjectHelper.ChangeLayersRecursively(actor, "LobbyUI");

        ID = id;

        SetState(STATE.Idle);
    }

    protected void SetState(STATE s)
    {
        switch (s)
        {
            case STATE.Idle:
                player.PlayAnimaion(ECharAnimation.Idle, false, true);
                face.Play(EFaceAnimation.Idle);

                // The next reaction comes after a random 3 to 11 seconds of idling.
                changeStateTime = Random.Range(3f, 11f);
                break;
            case STATE.laugh:
                player.PlayAnimaion(ECharAnimation.ShowJump);
                emoticon.SetEmotion(EEmoticon.SMILE);
                face.Play(EFaceAnimation.Laugh);
                break;
            case STATE.provoke:
                player.PlayAnimaion(ECharAnimation.Attack1);
                emoticon.SetEmotion(EEmoticon.ANGRY);
                face.Play(EFaceAnimation.Idle);
                break;
        }

        // The state is stored after the animations are started for it.
        state = s;
    }
}
