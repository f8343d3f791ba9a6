/*
 * An NGUI tweener that counts a whole number shown on a UILabel, formatted through numberFormat.
 * Each Begin overload starts from the number currently shown, so a new target continues from where
 * the last tween left off. A non-positive duration sets the target immediately and disables the
 * component.
 */
using UnityEngine;


/// <summary>
/// Tween a number shown on a label.
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Number")]
public class TweenLong : UITweener {
    public long from;
    private UILabel mLabel;
    public long currentNum;    
    public long to = 1;
    public string numberFormat = "{0:N0}";
    public UILabel Label
    {
        get
        {
            // Looks on this object first, then in its children. Without any label, the tweener
            // logs an error and disables itself.
            if (mLabel == null)
            {
                mLabel = GetComponent<UILabel>();
                if (mLabel == null)
                {
                    mLabel = GetComponentInChildren<UILabel>();
                    if (mLabel == null)
                    {
                        Debug.LogError("TweenNumber needs an UILabel to work with", this);
                        enabled = false;
                    }
                }
            }
            return mLabel;
        }
    }

    public long value {
        get { return currentNum; }       
        set {
            currentNum = value;
            string labelText; 
            if (!string.IsNullOrEmpty(numberFormat))
                labelText = string.Format(numberFormat, currentNum);
            else labelText = currentNum.ToString();
            Label.text = labelText;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) {
        // Mathf.Lerp works in float, which can round large values, so the final frame assigns the
        // exact target.
        if (factor == 1)
            value = to;
        else value = (long)Mathf.Lerp(from, to, factor);
    }

    /// <summary>
    /// Tween the value.
    /// </summary>
    static public TweenLong Begin(GameObject go, long speedPerSecond, long targetNum) {
        // The 1-second duration passed here is overwritten below.
        TweenLong comp = Begin<TweenLong>(go, 1f);
        comp.from = comp.currentNum;
        comp.to = targetNum;
        // Integer division of the distance by the speed. For example, 0 to 25 at 10 per second
        // gives 2 seconds, 0 to 5 gives 0 and snaps, and 0 to 1000 is capped at 2 seconds.
        float duration = speedPerSecond == 0 ? 0 : Mathf.Abs((float)((comp.to - comp.from) / speedPerSecond));
        duration = Mathf.Min(duration, 2f);
        comp.duration = duration;
        if (duration <= 0) {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    static public TweenLong Begin(GameObject go, float duration, long targetNum) {
        TweenLong comp = Begin<TweenLong>(go, 1f);
        comp.from = comp.currentNum;
        comp.to = targetNum;
        comp.duration = duration;
        if (duration <= 0) {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }


    static public TweenLong Begin(GameObject go, float duration, long targetNum, string numFormat) {
        TweenLong comp = Begin<TweenLong>(go, 1f);
        comp.from = comp.currentNum;
        comp.to = targetNum;       
        comp.duration = duration;
        comp.numberFormat = numFormat;
        if (duration <= 0) {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    /// <summary>
    /// The int overloads widen to long and use the speed-based version.
    /// </summary>
    static public TweenLong Begin(GameObject go, int speedPerSecond, int targetNum) {
        return Begin(go, (long)speedPerSecond, (long)targetNum);
    }

    static public TweenLong Begin(GameObject go, int speedPerSecond, uint targetNum) {
        return Begin(go, (long)speedPerSecond, (long)targetNum);
    }
}
