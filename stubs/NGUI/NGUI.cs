// Stand-in for the NGUI interface library: widgets, panels, tweens and event delegates as plain values, with no drawing.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text;
    public int fontSize = 20;
    public Color effectColor = Color.white;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    public float fillAmount = 1f;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector2 clipOffset;
}

public class UIGrid : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
    public float pixelSizeAdjustment = 1f;
}

public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;

    /// <summary>
    /// Plays nothing in this stub, whereas NGUI's UIPlaySound plays audioClip at the given volume.
    /// </summary>
    public void Play()
    {
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }
}

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (callback != null)
            callback();
    }

    public static void Execute(List<EventDelegate> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Execute();
        }
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    protected abstract void SetValue(bool isForward);

    /// <summary>
    /// In this stub a tween jumps straight to its end value, whereas NGUI's tweeners change the
    /// value gradually over the duration after the delay. Here only onFinished waits for delay plus
    /// duration.
    /// </summary>
    public void PlayForward()
    {
        SetValue(true);
        Play();
    }

    public void PlayReverse()
    {
        SetValue(false);
        Play();
    }

    public void ResetToBeginning()
    {
        SetValue(false);
    }

    void Play()
    {
        if (onFinished.Count == 0)
            return;
        StopCoroutine("Finish");
        StartCoroutine("Finish");
    }

    IEnumerator Finish()
    {
        yield return new WaitForSeconds(delay + duration);
        EventDelegate.Execute(onFinished);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void SetValue(bool isForward)
    {
        UIPanel panel;
        UIWidget widget;
        if (gameObject.TryGetComponent(out panel))
            panel.alpha = isForward ? to : from;
        else if (gameObject.TryGetComponent(out widget))
            widget.alpha = isForward ? to : from;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void SetValue(bool isForward)
    {
        transform.localPosition = isForward ? to : from;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void SetValue(bool isForward)
    {
        transform.localScale = isForward ? to : from;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void SetValue(bool isForward)
    {
        transform.localEulerAngles = isForward ? to : from;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void SetValue(bool isForward)
    {
        UIWidget widget;
        if (gameObject.TryGetComponent(out widget))
            widget.color = isForward ? to : from;
    }
}
