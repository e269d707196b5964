/*
 * Static shortcuts over NGUI's tween components: each helper looks up TweenAlpha, TweenPosition,
 * TweenScale, TweenColor or TweenRotation on the given GameObject at call time and then sets one
 * field or starts playback. Nothing is cached or stored here, so the component has to be on the
 * object already; otherwise GetComponent returns null and the call throws NullReferenceException.
 * The ResetnPlay helpers call ResetToBeginning before PlayForward, so a tween that already ran
 * starts again from its beginning rather than from where it stopped.
 */
using UnityEngine;

public class Tween : MonoBehaviour {

	/// <summary>
	/// Sets the alpha tween's length; NGUI's duration and delay fields are in seconds.
	/// </summary>
	public static void Alpha_Duration( GameObject obj, float drt )
	{
		obj.GetComponent<TweenAlpha>().duration = drt;
	}
	public static void Alpha_Delay( GameObject obj, float drt )
	{
		obj.GetComponent<TweenAlpha>().delay = drt;
	}
    /// <summary>
    /// Going by the values assigned, alpha runs from 1 down to 0, and the rewind before playing
    /// makes it start at full alpha every time.
    /// </summary>
    public static void Alpha_FadeIn( GameObject obj )
    {
        obj.GetComponent<TweenAlpha>().to = 0;
        obj.GetComponent<TweenAlpha>().from = 1;
        obj.GetComponent<TweenAlpha>().ResetToBeginning();
        obj.GetComponent<TweenAlpha>().PlayForward();
    }
    /// <summary>
    /// The reverse of Alpha_FadeIn: alpha runs from 0 up to 1.
    /// </summary>
    public static void Alpha_FadeOut( GameObject obj )
    {
        obj.GetComponent<TweenAlpha>().to = 1;
        obj.GetComponent<TweenAlpha>().from = 0;
        obj.GetComponent<TweenAlpha>().ResetToBeginning();
        obj.GetComponent<TweenAlpha>().PlayForward();
    }
    public static void Alpha_PlayF(GameObject obj)
    {
        obj.GetComponent<TweenAlpha>().PlayForward();
    }
    public static void Alpha_PlayR(GameObject obj)
    {
        obj.GetComponent<TweenAlpha>().PlayReverse();
    }

    public static void Alpha_ResetnPlay( GameObject obj )
    {
        obj.GetComponent<TweenAlpha>().ResetToBeginning();
        obj.GetComponent<TweenAlpha>().PlayForward();
    }
    /// <summary>
    /// Only rewinds; nothing plays until a PlayF or ResetnPlay helper is called.
    /// </summary>
    public static void Alpha_Reset(GameObject obj)
    {
        obj.GetComponent<TweenAlpha>().ResetToBeginning();
    }

    //=================================================
    //Poisition
    //=================================================
    public static void Position_from(GameObject obj, float x , float y)
    {
        // Position endpoints always get z = 1 whatever the object's current z; only x and y come
        // from the caller.
        obj.GetComponent<TweenPosition>().from = new Vector3(x, y, 1.0f);
    }
    /// <summary>
    /// Vector3.one is (1, 1, 1), not the origin.
    /// </summary>
    public static void Position_fromone(GameObject obj )
    {
        obj.GetComponent<TweenPosition>().from = Vector3.one;
    }
    public static void Position_to(GameObject obj, float x, float y)
    {
        obj.GetComponent<TweenPosition>().to = new Vector3(x, y, 1.0f);
    }
    public static void Position_toone(GameObject obj )
    {
        obj.GetComponent<TweenPosition>().to = Vector3.one;
    }
    public static void Position_Duration(GameObject obj, float drt)
    {
        obj.GetComponent<TweenPosition>().duration = drt;
    }
    public static void Position_Delay(GameObject obj, float dly )
    {
        obj.GetComponent<TweenPosition>().delay = dly;
    }
    public static void Position_PlayF(GameObject obj)
    {
        obj.GetComponent<TweenPosition>().PlayForward();
    }

    /// <summary>
    /// PlayReverse runs the tween from its to value back toward from.
    /// </summary>
    public static void Position_PlayR(GameObject obj)
    {
        obj.GetComponent<TweenPosition>().PlayReverse();
    }
    public static void Position_Reset(GameObject obj)
    {
        obj.GetComponent<TweenPosition>().ResetToBeginning();
    }

    public static void Position_ResetnPlay(GameObject obj)
    {
        obj.GetComponent<TweenPosition>().ResetToBeginning();
        obj.GetComponent<TweenPosition>().PlayForward();
    }

    /// <summary>
    /// Scale z is likewise fixed at 1, so only x and y come from the caller.
    /// </summary>
    public static void Scale_from(GameObject obj , float x , float y )
    {
        obj.GetComponent<TweenScale>().from = new Vector3(x ,y ,1.0f);
    }
    public static void Scale_fromOne(GameObject obj)
    {
        obj.GetComponent<TweenScale>().from = Vector3.one;
    }
    public static void Scale_to(GameObject obj, float x, float y)
    {
        obj.GetComponent<TweenScale>().to = new Vector3(x, y, 1.0f);
    }

    public static void Scale_toOne(GameObject obj)
    {
        obj.GetComponent<TweenScale>().to = Vector3.one;
    }

    public static void Scale_Duration(GameObject obj, float drt)
    {
        obj.GetComponent<TweenScale>().duration = drt;
    }
    public static void Scale_Delay(GameObject obj, float dly)
    {
        obj.GetComponent<TweenScale>().delay = dly;
    }

    public static void Scale_PlayF(GameObject obj)
    {
        obj.GetComponent<TweenScale>().PlayForward();
    }

    public static void Scale_PlayR(GameObject obj)
    {
        obj.GetComponent<TweenScale>().PlayReverse();
    }
    public static void Scale_Reset(GameObject obj)
    {
        obj.GetComponent<TweenScale>().ResetToBeginning();
    }

    public static void Scale_ResetnPlay(GameObject obj)
    {
        obj.GetComponent<TweenScale>().ResetToBeginning();
        obj.GetComponent<TweenScale>().PlayForward();
    }

    /// <summary>
    /// Color has only this helper; its endpoints are never set by this class.
    /// </summary>
    public static void Color_ResetnPlay( GameObject obj )
    {
        obj.GetComponent<TweenColor>().ResetToBeginning();
        obj.GetComponent<TweenColor>().PlayForward();
    }

    public static void Rotation_ResetnPlay(GameObject obj)
    {
        obj.GetComponent<TweenRotation>().ResetToBeginning();
        obj.GetComponent<TweenRotation>().PlayForward();
    }

    public static void Rotation_PlayF(GameObject obj)
    {
        obj.GetComponent<TweenRotation>().PlayForward();
    }

    /// <summary>
    /// Rotation endpoints are Euler angles with x and y fixed at 0, so only the angle about the z
    /// axis is set.
    /// </summary>
    public static void Rotation_from(GameObject obj, float z )
    {
        obj.GetComponent<TweenRotation>().from = new Vector3(0, 0, z );
    }
    public static void Rotation_to(GameObject obj, float z )
    {
        obj.GetComponent<TweenRotation>().to = new Vector3(0, 0, z );
    }
}
