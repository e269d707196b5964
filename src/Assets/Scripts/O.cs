/*
 * Null-tolerant shortcuts that activate (N) or deactivate (FF) a GameObject, given directly or
 * through its Transform; a null argument is ignored.
 */
using UnityEngine;

public class O : MonoBehaviour
{
    public static void N(GameObject obj)
    {
        if (obj != null) obj.SetActive(true);
    }
    public static void N(Transform trn)
    {
        if (trn != null) trn.gameObject.SetActive(true);
    }
    public static void FF(GameObject obj)
    {
        if (obj != null) obj.SetActive(false);
    }
    public static void FF(Transform trn)
    {
        if (trn != null) trn.gameObject.SetActive(false);
    }
}
