/*
 * Plays one of two scripted cutscenes on a shared UI label, chosen by the type field when the
 * component is enabled. OnEnable records a PlayerPrefs flag and starts the matching coroutine by
 * name. Each coroutine is a fixed timeline of WaitForSeconds pauses. Between pauses it sets the
 * label's font size, position and effect color, feeds a string from Singleton.Instance.dbSinario
 * (row indexScript, column SetLanguage.scriptLanguage) into the HTE_forInspector typing component,
 * and calls O.N or O.FF on children reached by fixed index paths under this transform. The static
 * indexScript is the shared state that picks the text row: each coroutine resets it at its start
 * (0 or 27), and this class changes it nowhere else. The epilogue also blocks until ClickPresent
 * sets isClick, and both sequences rely on the scene's child order matching the index paths
 * exactly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects a ButtonClick on this GameObject and an HTE_forInspector on the label's GameObject.
/// GetComponent returns null for a missing component, so the following call throws a
/// NullReferenceException.
/// </summary>
public class SinarioManager : MonoBehaviour {
    /// <summary>
    /// OnEnable tests each value with its own if, so exactly one coroutine starts per enable.
    /// </summary>
    public enum Sinario{ Prolog,Epilogue }
    public Sinario type;

    /// <summary>
    /// The label is reused for every step, and each step overwrites only some of its fontSize,
    /// localPosition and effectColor. Unset values carry over: the prolog's first line is typed
    /// before any effectColor is assigned, so it keeps the label's existing color.
    /// </summary>
    public UILabel text;
    public Transform trnNeo, trnNPC;
    /// <summary>
    /// In the epilogue clrNeo is paired with left positions (x -300 or -350, y 125) and clrNPC with
    /// right positions (x 300, y 175). The prolog uses clrNeo on a centered label and clrNPC at
    /// (300, 200).
    /// </summary>
    public Color clrNeo, clrNPC;
    /// <summary>
    /// This per-instance flag is set only by ClickPresent and read only by the epilogue's polling
    /// loop. Nothing here sets it back to false, so after one click a later run of the epilogue on
    /// this instance passes that wait at once.
    /// </summary>
    bool isClick=false;

    /// <summary>
    /// Static, so every instance shares it and other classes can read it. It is the dbSinario row
    /// for every text step, and the row shown is whatever value it holds at that moment.
    /// </summary>
    public static int indexScript = 0;

    /// <summary>
    /// Runs on each enable. Deactivating the GameObject stops its coroutines, so re-enabling starts
    /// the sequence again from the first step. StartCoroutine with a string finds the method by
    /// name, so renaming either coroutine without updating the string means no coroutine starts.
    /// </summary>
    public void OnEnable() {
        if (type == Sinario.Prolog) {
            // The flag is written before the sequence runs, so it is set even if the sequence is
            // cut short. SetInt updates PlayerPrefs in memory, and the value reaches disk on
            // PlayerPrefs.Save or a normal application quit.
            PlayerPrefs.SetInt("Prolog", 1);
            StartCoroutine("StartProlog");
        }

        if (type == Sinario.Epilogue) {
            PlayerPrefs.SetInt("Epilogue", 1);
            StartCoroutine("StartEpilogue");
        }
    }

    /// <summary>
    /// Waits total 78.5 seconds of scaled time, since WaitForSeconds follows Time.timeScale. That
    /// is 5 + 4, then ten pauses of 2.5 or 3 seconds (26 s), seven 1.5-second reveal steps (10.5
    /// s), seven 3-second lines (21 s) and three 4-second waits (12 s). It ends by invoking this
    /// object's ButtonClick.
    /// </summary>
    IEnumerator StartProlog() {
        indexScript = 0;
        // Sound effects are silenced for the opening line. The later assignment sets a fixed 0.7
        // rather than the previous value, so any earlier SFX level is replaced.
        SoundManager.Instance.sndSFX.volume = 0;
        // The static HTE._target is pointed at this label before the first Begin_Typing call. The
        // epilogue assigns it again at several speaker changes.
        NAsoft_HTE.HTE._target = text;

        text.fontSize = 50;
        text.transform.localPosition = Vector3.zero;
        // Every text step is this pair: set originString from the dbSinario cell, then call
        // Begin_Typing. The column is read from SetLanguage.scriptLanguage at each step, so
        // changing the language mid-sequence affects only the steps that follow.
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();



        yield return new WaitForSeconds(5.0f);
        text.text = string.Empty;

        SoundManager.Instance.sndSFX.volume = 0.7f;
        // Children 0 and 1 are handled as a pair here and swapped back after the first speech
        // block. Because these are child indices, reordering children in the scene changes which
        // object each call reaches.
        O.N(transform.GetChild(0));
        O.FF(transform.GetChild(1));

        yield return new WaitForSeconds(4.0f);
        text.fontSize = 60;
        text.transform.localPosition = Vector3.zero;

        text.effectColor = clrNeo;
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.text = string.Empty;

        O.FF(transform.GetChild(0));
        O.N(transform.GetChild(1));

        yield return new WaitForSeconds(2.5f);
        text.effectColor = clrNPC;

        text.fontSize = 35;
        // At (300, 200) the label sits right of center in its parent's local space. The later
        // 35-size block reuses this position.
        text.transform.localPosition = new Vector3(300.0f, 200.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        // O.FF is called on every child of GetChild(1).GetChild(0), and the steps below then call
        // O.N on them one at a time. The loop follows the real child count, but the steps below
        // assume at least seven children (indices 0 to 6); with fewer, GetChild throws.
        for (int i = 0; i < transform.GetChild(1).GetChild(0).childCount; i++)
            O.FF(transform.GetChild(1).GetChild(0).GetChild(i));

        text.fontSize = 80;
        text.transform.localPosition = Vector3.zero;
        // The parent gets O.N only after O.FF has been called on all of its children.
        O.N(transform.GetChild(1).GetChild(0));

        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();
        // Each of the seven steps pairs a text line, O.N on the next child and the Attack2 sound,
        // 1.5 seconds apart. Child 0 comes at 0 s and child 6 at 9 s, followed by a final 1.5 s
        // before the next block.
        O.N(transform.GetChild(1).GetChild(0).GetChild(0));
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Attack2);
        yield return new WaitForSeconds(1.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();
        O.N(transform.GetChild(1).GetChild(0).GetChild(1));
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Attack2);
        yield return new WaitForSeconds(1.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();
        O.N(transform.GetChild(1).GetChild(0).GetChild(2));
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Attack2);
        yield return new WaitForSeconds(1.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();
        O.N(transform.GetChild(1).GetChild(0).GetChild(3));
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Attack2);
        yield return new WaitForSeconds(1.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();
        O.N(transform.GetChild(1).GetChild(0).GetChild(4));
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Attack2);
        yield return new WaitForSeconds(1.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();
        O.N(transform.GetChild(1).GetChild(0).GetChild(5));
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Attack2);
        yield return new WaitForSeconds(1.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();
        O.N(transform.GetChild(1).GetChild(0).GetChild(6));
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Attack2);
        yield return new WaitForSeconds(1.5f);

        // Back to the 35-size, right-of-center layout for seven lines spaced 3 seconds apart.
        text.fontSize = 35;
        text.transform.localPosition = new Vector3(300.0f, 200.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        // Same O.FF loop as before, this time followed by a reverse alpha tween on the whole
        // GetChild(1) branch.
        for (int i = 0; i < transform.GetChild(1).GetChild(0).childCount; i++)
            O.FF(transform.GetChild(1).GetChild(0).GetChild(i));
        // The duration has to be set before PlayReverse so that this play runs over 3 seconds. It
        // overwrites the component's own value, so any later play of this TweenAlpha also lasts 3
        // seconds.
        transform.GetChild(1).GetComponent<TweenAlpha>().duration=3.0f;
        transform.GetChild(1).GetComponent<TweenAlpha>().PlayReverse();

        text.text = string.Empty;
        O.FF(transform.GetChild(1).GetChild(1).GetChild(1));
        yield return new WaitForSeconds(4.0f);
        text.fontSize = 60;
        text.transform.localPosition = Vector3.zero;

        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(4.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(4.0f);
        text.text = string.Empty;
        // Hands off by invoking ButtonClick.OnClick on this GameObject. No wait follows, so
        // whatever OnClick does happens right after the label is cleared.
        GetComponent<ButtonClick>().OnClick();
    }

    /// <summary>
    /// Starts at dbSinario row 27. It then runs a fade, a spoken exchange, a backwards slide
    /// through Singleton.Instance.imgMemories_a and a blocking wait for ClickPresent. After that
    /// come a 34.5-second memory view with its collider off, a music change and a long final
    /// dialogue.
    /// </summary>
    IEnumerator StartEpilogue() {
        indexScript = 27;
        // drcFade2 is played forward and reversed 0.5 s later, and the children are switched
        // between the two calls. Most scene changes below repeat this pattern with waits of 0.5 to
        // 1 second.
        Singleton.Instance.drcFade2.PlayForward();

        yield return new WaitForSeconds(0.5f);
        Singleton.Instance.drcFade2.PlayReverse();
        text.text = string.Empty;
        O.FF(transform.GetChild(1));
        O.FF(transform.GetChild(0).GetChild(2));

        yield return new WaitForSeconds(2.0f);
        // The typing target is set here, after 2.5 s of fading. It is set again before the speaker
        // switches that follow.
        NAsoft_HTE.HTE._target = text;

        text.fontSize = 35;
        text.effectColor = clrNPC;
        text.transform.localPosition = new Vector3(300.0f, 175.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();


        yield return new WaitForSeconds(4.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(4.5f);
        O.N(transform.GetChild(1));
        text.text = string.Empty;

        Singleton.Instance.drcFade2.PlayForward();

        yield return new WaitForSeconds(0.6f);
        // The inner sprite starts on imgMemories_a[Count-2], so the list needs at least two
        // entries. With fewer, the index is negative and the access throws.
        transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgMemories_a[Singleton.Instance.imgMemories_a.Count-2];
        Singleton.Instance.drcFade2.PlayReverse();

        // Together with the next wait, this adds a 1.3-second pause before the slide loop.
        yield return new WaitForSeconds(0.3f);

        yield return new WaitForSeconds(1.0f);

        // Walks the list backwards, putting entry i-1 on the outer sprite and entry i on the inner
        // one. With Count 5, i runs 3, 2, 1, giving the pairs (2,3), (1,2), (0,1), each one second
        // long with a TweenPosition play and the Transition1 sound; entry 4 is not shown in this
        // loop. With Count 2, i starts at 0 and the loop body does not run.
        for (int i = Singleton.Instance.imgMemories_a.Count-2; i > 0; i--) {
            transform.GetChild(1).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgMemories_a[i-1];
            transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgMemories_a[i];
            transform.GetChild(1).GetChild(0).GetComponent<TweenPosition>().PlayForward();
            SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Transition1);
            yield return new WaitForSeconds(1.0f);
            
            // The tween is rewound after every step except the last, so the final TweenPosition
            // play stays where PlayForward left it.
            if(i!=1)
                transform.GetChild(1).GetChild(0).GetComponent<TweenPosition>().ResetToBeginning();
            transform.GetChild(1).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgMemories_a[i - 1];
            transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgMemories_a[i];
        }
        yield return new WaitForSeconds(1.5f);

        Singleton.Instance.drcFade2.PlayForward();

        yield return new WaitForSeconds(0.5f);
        O.FF(transform.GetChild(1));
        Singleton.Instance.drcFade2.PlayReverse();

        yield return new WaitForSeconds(1.0f);
        // O.N is called on children 0 and 1 of GetChild(0).GetChild(0), one second apart. Under
        // the next fade, O.FF is called on that branch and on GetChild(0).GetChild(1), and O.N on
        // GetChild(0).GetChild(2).
        O.N(transform.GetChild(0).GetChild(0).GetChild(0));

        yield return new WaitForSeconds(1.0f);
        O.N(transform.GetChild(0).GetChild(0).GetChild(1));
        yield return new WaitForSeconds(0.5f);

        Singleton.Instance.drcFade2.PlayForward();
        yield return new WaitForSeconds(1.0f);

        O.FF(transform.GetChild(0).GetChild(0));
        O.FF(transform.GetChild(0).GetChild(1));

        O.N(transform.GetChild(0).GetChild(2));
        Singleton.Instance.drcFade2.PlayReverse();
        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        // A speaker change switches only the color and position. The target is re-assigned, but to
        // the same label.
        NAsoft_HTE.HTE._target = text;

        text.effectColor = clrNeo;
        text.transform.localPosition = new Vector3(-300.0f, 125.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);
        NAsoft_HTE.HTE._target = text;

        text.effectColor = clrNPC;
        text.transform.localPosition = new Vector3(300.0f, 175.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);

        text.text = string.Empty;
        // GetChild(0).GetChild(3) gets O.N for the duration of the wait and O.FF once ClickPresent
        // has run.
        O.N(transform.GetChild(0).GetChild(3));
        // Polls every 0.1 seconds until isClick is true. There is no timeout, so the sequence
        // stays here until ClickPresent is called.
        while (!isClick) {
            yield return new WaitForSeconds(0.1f);
        }
        O.FF(transform.GetChild(0).GetChild(3));
        text.text = string.Empty;

        // numMemory is assigned before ViewMemory so that call reads 34.
        Singleton.Instance.numMemory = 34;
        Singleton.Instance.ViewMemory();
        // Turning off the BoxCollider2D on imgMemory_a stops it from taking clicks during the
        // timed view. After 34.5 seconds the code calls its ButtonClick.OnClick directly instead.
        // The collider is not re-enabled in this method.
        Singleton.Instance.imgMemory_a.GetComponent<BoxCollider2D>().enabled = false;

        yield return new WaitForSeconds(34.5f);
        Singleton.Instance.imgMemory_a.GetComponent<ButtonClick>().OnClick();
        // The background music changes right after that OnClick, before the next dialogue block
        // starts.
        SoundManager.Instance.ChangePlayBackGroundMusic(SoundManager.bgm.Story2);

        text.text = string.Empty;
        yield return new WaitForSeconds(1.0f);

        NAsoft_HTE.HTE._target = text;

        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(4.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.5f);
        // Speaker switch to clrNeo at (-350, 125), slightly further left than the earlier (-300,
        // 125).
        text.effectColor = clrNeo;
        text.transform.localPosition = new Vector3(-350.0f, 125.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.0f);
        text.effectColor = clrNPC;
        text.transform.localPosition = new Vector3(300.0f, 175.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(3.0f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.5f);
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(2.0f);
        text.text = string.Empty;

        yield return new WaitForSeconds(2.0f);
        // After the last dialogue line, GetChild(2) gets O.N, then a centered 60-size line is
        // typed, and finally GetChild(2).GetChild(0) gets O.N. Unlike the prolog, nothing is
        // invoked when the coroutine ends.
        O.N(transform.GetChild(2));
        yield return new WaitForSeconds(6.0f);
        text.fontSize = 60;
        text.transform.localPosition = Vector3.zero;

        text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)Singleton.Instance.dbSinario[indexScript][SetLanguage.scriptLanguage];
        text.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();

        yield return new WaitForSeconds(4.0f);
        text.text = string.Empty;

        yield return new WaitForSeconds(2.0f);
        O.N(transform.GetChild(2).GetChild(0));
    }
    /// <summary>
    /// Public entry point for the click the epilogue waits on. It only raises the flag, so calling
    /// it before the wait is reached makes that wait pass at once.
    /// </summary>
    public void ClickPresent() {
        isClick = true;
    }
}
