/*
 * Static helpers that drive a GameObject's legacy Animation component by clip name: playing a clip
 * with a loop or clamp wrap mode, stopping it, pausing it by setting its speed to zero, resuming
 * it by restoring the speed, and reading or setting a state's time, length and clip. Play is the
 * main entry point and sets the wrap mode through SetWrapMode before starting the clip. Pause,
 * IsPause and Resume all treat a speed of 0 as paused.
 */
using UnityEngine;

public static class AnimationController
{
	public static void Play(GameObject o, string animName, bool isLoop, bool isPlayImmediate, bool isPlayNow, bool bForce = false, bool bBlend = true, float speed = 1f, bool ignoreTimeScale = false)
    {
        if(string.IsNullOrEmpty(animName))
        {
            Debug.Log("Animationb Name's Length is 0");
            return;
        }

        if (o == null || o.animation == null)
        {
            Debug.Log("Play() "+(o == null ? "null" : o.name)+" : I don't have "+animName+"  animation");
            return;
        }

        bool bPlay = true;
        // Unless bForce is set, a clip that is already playing is left alone, so calling Play
        // every frame does not restart it; with bForce it restarts from time 0.
        if (!bForce)
        {
			if(o.animation.IsPlaying(animName) == false)
			{
				bPlay = true;
			}
			else
			{
				bPlay = false;
			}
        }

        if(bPlay)
        {
            if(isLoop)
            {
                SetWrapMode(o, animName, WrapMode.Loop);
            }
            else
            {
                SetWrapMode(o, animName, WrapMode.Clamp);
            }

            // When isPlayImmediate is true the clip starts at once and takes the given speed;
            // otherwise it cross-fades in over 0.3 seconds and keeps its current speed.
            if(isPlayImmediate)
            {
                // With bBlend false, every clip on the component is stopped first, so only
                // animName plays.
                if(bBlend == false)
                {
                    o.animation.Stop();
                }

                if(o.animation[animName] != null)
                {
                    o.animation.Play(animName);
                    // Setting time to 0 after Play rewinds a clip that was stopped partway
                    // through.
                    o.animation[animName].time = 0;
                    o.animation[animName].speed = speed;
                }
            }
            else
            {
                if(o.animation[animName] != null)
                {
                    o.animation.CrossFade(animName, 0.3f);
                    o.animation[animName].time = 0;
                }
            }

        }
    }

    public static void Stop(GameObject o, string animName)
    {
        if(o.animation[animName] == null)
        {
            Debug.LogError("AnimationController Stop null : " + animName);
            return;
        }

        o.animation.Stop(animName);
    }

    public static void Pause(GameObject o, string animName)
    {
        if(o.animation[animName] == null)
        {
            Debug.LogError("AnimationController Pause null : " + animName);
            return;
        }

        // Time and state are kept, so Resume continues from the same frame; a Play call with speed
        // 0 also counts as paused.
        o.animation[animName].speed = 0;
    }

    public static bool IsPause(GameObject o, string animName)
    {
        if(o.animation[animName] == null)
        {
            Debug.Log("AnimationController IsPause null : " + animName);
            return false;
        }

        if(o.animation[animName].speed == 0)
        {
            return true;
        }

        return false;
    }

    public static void Resume(GameObject o, string animName, float speed = 1.0f)
    {
        if(o.animation[animName] == null)
        {
            Debug.Log("AnimationController Resume null : " + animName);
            return;
        }

        o.animation[animName].speed = speed;
    }

    public static void SetWrapMode(GameObject o, string animName, WrapMode wrapMode)
    {
        if(o.animation == null)
        {
            Debug.Log("SetWrapMode() "+o.name+" : I don't have "+animName+"  animation");
            return;
        }

        if(animName != string.Empty)
        {
            // The state converts to false when the component has no clip with this name, and an
            // empty name skips the lookup without logging.
            if (o.animation[ animName ])
            {
                o.animation[ animName ].wrapMode = wrapMode;
            }
            else
            {
                Debug.Log("SetWrapMode() "+o.name+" : I don't have "+animName+"  animation");
            }
        }
    }

    public static void SetAnimTime(GameObject o, string name, float time)
    {
        // There is no check for a missing state here or in GetAnimLength, so an unknown name
        // throws when the property is accessed.
        o.animation[name].time = time;
    }

    public static float GetAnimLength(GameObject o, string name)
    {
        return o.animation[name].length;
    }

    public static AnimationClip GetAnimClip(GameObject o, string name)
    {
        return o.animation.GetClip(name);
    }

    public static AnimationState GetAnimationState(GameObject o, string name)
    {
        return o.animation[name];
    }
}
