/*
 * Keeps a static stack of open windows in the order they were enabled. OffWindow acts on the
 * newest one: if its component list is empty it deactivates it, which removes it from the stack
 * through OnDisable, and otherwise it runs those delegates instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnWindow : MonoBehaviour
{
    public static List<GameObject> window = new List<GameObject>();    
    public List<EventDelegate> component = new List<EventDelegate>();


    void OnDisable()
    {
        window.Remove(gameObject);
    }
    void OnEnable()
    {
        window.Add(gameObject);
    }

    public static void OffWindow()
    {
        if (window.Count != 0)
        {
            if (window[window.Count - 1].GetComponent<OnWindow>().component.Count == 0)
            {
                O.FF(window[window.Count - 1]);
            }
            else
            {
                EventDelegate.Execute(window[window.Count - 1].GetComponent<OnWindow>().component);
            }
        }
    }
}
