/*
 * Caches its Animator on Awake; the static Idle and Run methods are empty.
 */
using UnityEngine;

public class AnimationCharacter : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public static void Idle()
    {
    }
    public static void Run()
    {
    }
}
