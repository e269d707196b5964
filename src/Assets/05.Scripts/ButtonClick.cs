/*
 * Runs a list of UI actions: each Data entry toggles its target's active state or sets it to a
 * fixed state, and then the EventDelegate list executes. Button_Check set to true runs the list on
 * click, and set to false runs it each time the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonClick : MonoBehaviour
{
    public static string current;

    public static GameObject currentObj;

    public bool Button_Check = true;

    public List<Data> GameObject = new List<Data>();

    public List<EventDelegate> Component = new List<EventDelegate>();

    public void OnEnable()
    {
        if (!Button_Check)
        {
            process();
        }
    }

    public void OnClick()
    {
        current = gameObject.name;
        // These are recorded before the Button_Check test, so every click updates current and
        // currentObj even when process does not run.
        currentObj = gameObject;
        if (Button_Check)
        {
            process();
        }
    }

    public void process()
    {
        foreach (Data item in GameObject)
        {
            if (item.target != null)
            {
                if (item.onoff)
                {
                    NGUITools.SetActive(item.target, !item.target.activeInHierarchy);
                }
                else
                {
                    NGUITools.SetActive(item.target, item.state);
                }
            }
        }
        EventDelegate.Execute(Component);
    }

    [System.Serializable]
    public class Data
    {
        public GameObject target;

        public bool state = true;

        public bool onoff = true;
    }
}
