using System.Collections.Generic;
using UnityEngine;

public class BattleData : MonoBehaviour
{
    public List<Sprite> imgBuff;

    private static BattleData _instance = null;
    public static BattleData Instance
    {
        get
        {
            // Searches the scene only while no instance is cached; if none is found, logs an error
            // and returns null.
            if (_instance == null)
            {
                //Search for existing instance.
                _instance = (BattleData)FindObjectOfType(typeof(BattleData));

                //If there is a class instance that was not destroyed.
                if (_instance == null)
                {
                    Debug.LogError("There's no active StatusClass Object");
                }
            }
            return _instance;
        }
    }
}
