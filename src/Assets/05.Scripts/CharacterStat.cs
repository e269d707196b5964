/*
 * On first access, Instance finds a CharacterStat in the scene and caches it. If none is found, it
 * logs an error and returns null, and the search runs again on the next access.
 */
using UnityEngine;

public class CharacterStat : MonoBehaviour
{
    private static CharacterStat _instance = null;

    public static CharacterStat Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(CharacterStat)) as CharacterStat;
                if (_instance == null)
                {
                    Debug.LogError("There's no active StatusClass Object");
                }
            }
            return _instance;
        }
    }
}
