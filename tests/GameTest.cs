using UnityEngine;

public abstract class GameTest
{
    protected GameTest()
    {
        Host.Clear();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Scene.Build();
        Host.Run(0.5f);
    }

    protected static void Click(GameObject obj)
    {
        obj.SendMessage("OnClick");
    }

    protected static string Text(Transform trn)
    {
        return trn.GetComponent<UILabel>().text;
    }
}
