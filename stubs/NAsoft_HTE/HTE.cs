// Stand-in for the NAsoft_HTE typing-effect asset, as this game changed it: a line typed into the target label a
// character a frame, and the story moved on to its next line.
using System.Collections;
using UnityEngine;

namespace NAsoft_HTE
{
    public static class HTE
    {
        public static UILabel _target;
    }

    public class HTE_forInspector : MonoBehaviour
    {
        public string originString;

        public void Begin_Typing()
        {
            StopCoroutine("Typing");
            StartCoroutine("Typing", HTE._target);
            SinarioManager.indexScript++;
        }

        IEnumerator Typing(UILabel target)
        {
            string line = originString;
            target.text = string.Empty;
            for (int i = 0; i < line.Length; i++)
            {
                yield return null;
                target.text += line[i];
            }
        }
    }
}
