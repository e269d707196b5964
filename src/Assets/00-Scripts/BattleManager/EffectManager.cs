/*
 * Gives access to a scene-wide effect manager that is found the first time it is asked for. It
 * replays a card-throw tween and places effects from a list at a target's position. Instance
 * returns null and logs an error if no such component is found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour 
{
    private static EffectManager _instance = null;
    public static EffectManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // FindObjectOfType searches only active objects, and once a result is found it is
                // kept for every later call.
                _instance = FindObjectOfType(typeof(EffectManager)) as EffectManager;

                if (_instance == null)
                    Debug.LogError("There's no active StatusClass Object");
            }

            return _instance;
        }
    }

    public List<Transform> listEffect;
    public Transform eftCost;
    public Transform eftThrow;
    

    public void ThrowCard()
    {
        // Resetting all three tweens before they play forward makes each throw start from the same
        // beginning pose.
        eftThrow.GetComponent<TweenPosition>().ResetToBeginning();
        eftThrow.GetComponent<TweenScale>().ResetToBeginning();
        eftThrow.GetComponent<TweenRotation>().ResetToBeginning();

        Base.N(eftThrow);

        eftThrow.GetComponent<TweenPosition>().PlayForward();
        eftThrow.GetComponent<TweenScale>().PlayForward();
        eftThrow.GetComponent<TweenRotation>().PlayForward();
    }

    public IEnumerator ExcuteEffect(int num, Transform target)
    {
        // The effect is placed on the target's first child, and num must be a valid index into
        // listEffect.
        listEffect[num].position = target.GetChild(0).position;

        // If this effect is still active in the hierarchy, Base.FF is called on it before Base.N,
        // so a repeated call goes through both.
        if (listEffect[num].gameObject.activeInHierarchy) Base.FF(listEffect[num]);
        
        Base.N(listEffect[num]);
        // Yields a single frame, and nothing runs after it.
        yield return null;
    }
}
