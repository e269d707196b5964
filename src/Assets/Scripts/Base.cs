/*
 * Extension methods that let a GameObject or Transform call O.N and O.FF on itself, as obj.N()
 * instead of O.N(obj).
 */
using UnityEngine;

public static class Base
{
    public static void N(this GameObject obj)
    {
        O.N(obj);
    }
    public static void N(this Transform trn)
    {
        O.N(trn);
    }
    public static void FF(this GameObject obj)
    {
        O.FF(obj);
    }
    public static void FF(this Transform trn)
    {
        O.FF(trn);
    }
}
