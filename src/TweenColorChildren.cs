/*
 * Tweens the color of every UIWidget under applyTarget together, using UITweener's timing. Awake
 * caches the widgets once, so widgets added later are not tinted. OnUpdate lerps from "from" to
 * "to" by the tween factor and writes the result through the color property.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/ColorChildren")]
public class TweenColorChildren : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public bool ignoreAlpha = false;
    public bool includeInactive = false;

    Transform mTrans;
    Color _color = Color.white;
    UIWidget[] mWidgets;

    /// <summary>
    /// With ignoreAlpha set, each widget keeps its own alpha and takes only the RGB values. Before
    /// Awake fills the widget array, setting color changes only the stored value.
    /// </summary>
    public Color color { get { return _color; } set { _color = value; if (ignoreAlpha) { if (mWidgets != null) foreach (UIWidget uiWidget in mWidgets) uiWidget.color = new Color(_color.r, _color.g, _color.b, uiWidget.color.a); } else { if (mWidgets != null) foreach (UIWidget uiWidget in mWidgets) uiWidget.color = _color; } } }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The start time is pushed back by delay in real time; OnUpdate does nothing before it.
        mStartTime = Time.realtimeSinceStartup + delay;
    }

    void Awake()
    {
        if (applyTarget == null) applyTarget = gameObject;
        mWidgets = applyTarget.GetComponentsInChildren<UIWidget>(includeInactive);
        
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float deltaTime = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
        if (Time.realtimeSinceStartup < mStartTime) return;
        color = Color.Lerp(from, to, factor);
    }

    static public TweenColorChildren Begin(GameObject go, float duration, Color color)
    {
        TweenColorChildren comp = UITweener.Begin<TweenColorChildren>(go, duration);
        // "from" takes the stored color, which is the last value set through color (white at
        // first), not a value read from the widgets.
        comp.from = comp.color;
        comp.to = color;

        // A zero or negative duration jumps straight to the end color and disables the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
