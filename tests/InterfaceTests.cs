/*
 * Checks the small UI components (ButtonClick, the back key, Timmerfunc, PressView, ButtonPress
 * and Tween) on bare GameObjects, plus the loading screen and saving on exit. It works by sending
 * messages and stepping time through Host.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class InterfaceTests : GameTest
{
    [Fact]
    public void ButtonClickSwitchesItsTargetsThenRunsItsDelegates()
    {
        GameObject objToggle = new GameObject("Toggle");
        GameObject objShow = new GameObject("Show");
        objShow.SetActive(false);
        int cntCall = 0;
        ButtonClick btn = new GameObject("Button").AddComponent<ButtonClick>();
        // A Data entry with only a target flips that target on each click. The second entry, with
        // state true and onoff false, makes objShow active every time.
        btn.GameObject.Add(new ButtonClick.Data { target = objToggle });
        btn.GameObject.Add(new ButtonClick.Data { target = objShow, state = true, onoff = false });
        // The delegate adds 1 if objShow is already active and 100 if not. A count of 1 therefore
        // proves that targets are switched before delegates run.
        btn.Component.Add(new EventDelegate(() => cntCall += objShow.activeSelf ? 1 : 100));
        Click(btn.gameObject);
        Assert.False(objToggle.activeSelf);
        Assert.True(objShow.activeSelf);
        Assert.Equal(1, cntCall);
        Assert.Equal("Button", ButtonClick.current);
        Click(btn.gameObject);
        Assert.True(objToggle.activeSelf);
        Assert.True(objShow.activeSelf);

        // With Button_Check false, enabling the object runs the click again: the toggle flips off
        // and cntCall goes from 2 to 3.
        btn.Button_Check = false;
        btn.gameObject.SetActive(false);
        btn.gameObject.SetActive(true);
        Assert.False(objToggle.activeSelf);
        Assert.Equal(3, cntCall);
    }

    [Fact]
    public void BackKeyClosesTheTopWindowOrRunsItsDelegatesButNotDuringTheStory()
    {
        O.N(Scene.mngShop.gameObject);
        O.N(Scene.mngQuest.gameObject);
        // Escape closes the window opened last, the quest screen, and leaves the shop open.
        Host.ReleaseKey(KeyCode.Escape);
        Host.Run(0.1f);
        Assert.False(Scene.mngQuest.gameObject.activeSelf);
        Assert.True(Scene.mngShop.gameObject.activeSelf);

        int cntCall = 0;
        // Once the shop's OnWindow has a delegate, Escape runs it instead of closing the shop.
        Scene.mngShop.GetComponent<OnWindow>().component.Add(new EventDelegate(() => cntCall++));
        Host.ReleaseKey(KeyCode.Escape);
        Host.Run(0.1f);
        Assert.Equal(1, cntCall);
        Assert.True(Scene.mngShop.gameObject.activeSelf);

        // While the prolog is active, Escape does nothing, so cntCall stays 1.
        O.N(Scene.scnProlog.gameObject);
        Host.ReleaseKey(KeyCode.Escape);
        Host.Run(0.1f);
        Assert.Equal(1, cntCall);
    }

    [Fact]
    public void TimmerfuncSwitchesItsTargetsAfterItsWait()
    {
        GameObject objTarget = new GameObject("Target");
        int cntCall = 0;
        GameObject objTimer = new GameObject("Timer");
        objTimer.SetActive(false);
        Timmerfunc timer = objTimer.AddComponent<Timmerfunc>();
        timer.waitTime = 2f;
        timer.GameObject.Add(new Timmerfunc.Data { target = objTarget, state = false });
        timer.Component.Add(new EventDelegate(() => cntCall++));
        objTimer.SetActive(true);
        // waitTime is 2, so at 1.5 seconds the target is still on. By 2.5 seconds it is off and
        // the delegate has run once.
        Host.Run(1.5f);
        Assert.True(objTarget.activeSelf);
        Host.Run(1f);
        Assert.False(objTarget.activeSelf);
        Assert.Equal(1, cntCall);
    }

    [Fact]
    public void PressViewAndButtonPressShowWhilePressedAndRestore()
    {
        GameObject objTarget = new GameObject("Target");
        int cntCall = 0;
        GameObject objView = new GameObject("View");
        objView.SetActive(false);
        PressView view = objView.AddComponent<PressView>();
        view.target = objTarget.transform;
        // Enabling the view hides its target; pressing shows it and releasing hides it again.
        objView.SetActive(true);
        Assert.False(objTarget.activeSelf);
        objView.SendMessage("OnPress", true);
        Assert.True(objTarget.activeSelf);
        objView.SendMessage("OnPress", false);
        Assert.False(objTarget.activeSelf);
        view.component = new EventDelegate(() => cntCall++);
        objView.SendMessage("OnPress", true);
        Assert.Equal(1, cntCall);

        UI2DSprite img = new GameObject("Button").AddComponent<UI2DSprite>();
        img.sprite2D = new Sprite { name = "Before" };
        ButtonPress btn = img.gameObject.AddComponent<ButtonPress>();
        Host.Run(0.1f);
        // Pressing turns the sprite gray and releasing makes it white. Once imgAfter is set, the
        // sprite is swapped for it while pressed and restored on release.
        img.gameObject.SendMessage("OnPress", true);
        Assert.Equal(Color.gray, img.color);
        img.gameObject.SendMessage("OnPress", false);
        Assert.Equal(Color.white, img.color);
        btn.imgAfter = new Sprite { name = "After" };
        img.gameObject.SendMessage("OnPress", true);
        Assert.Equal("After", img.sprite2D.name);
        img.gameObject.SendMessage("OnPress", false);
        Assert.Equal("Before", img.sprite2D.name);

        // Scale_Reset returns to the Scale_from size of 2, not the Scale_to size of 3.
        // Alpha_FadeIn starts from alpha 0.
        Tween.Scale_from(img.gameObject, 2f, 2f);
        Tween.Scale_to(img.gameObject, 3f, 3f);
        Tween.Scale_Reset(img.gameObject);
        Assert.Equal(2f, img.transform.localScale.x);
        Tween.Alpha_FadeIn(img.gameObject);
        Assert.Equal(0f, img.alpha);
    }

    [Fact]
    public void LoadingBarAndNumberReachAHundredAndTheTimerStops()
    {
        Click(Scene.mngLoading.objLoading);
        // Steps at 30 ticks per second until the loading object hides, at which point the number
        // still reads 0. One more second brings the number to 100 and fills the bar.
        while (Scene.mngLoading.objLoading.activeSelf)
            Host.Run(1f / 30f);
        Assert.Equal("0", Scene.mngLoading.textScript.text);
        Host.Run(1f);
        Assert.Equal("100", Scene.mngLoading.textScript.text);
        Assert.Equal(1f, Scene.mngLoading.bar.fillAmount);
        Assert.False(Scene.mngLoading.objLoading.activeSelf);
        // The time label must not change over one more second, so the timer must have stopped.
        string time = Scene.mngLoading.time.text;
        Host.Run(1f);
        Assert.Equal(time, Scene.mngLoading.time.text);
    }

    [Fact]
    public void ExitSavesTheGame()
    {
        // The file is deleted first, so the assert sees only what the exit button writes.
        string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        if (File.Exists(path))
            File.Delete(path);
        Singleton.Instance.cntTear = 700;
        Singleton.Instance.SetState();
        EnterLobby();
        Click(Scene.MenuButton("Setting"));
        Click(Scene.mngSetting.transform.GetChild(8).gameObject);
        // Expects Tear saved as the line i, Tear, 700, separated by tabs.
        Assert.Contains("i\tTear\t700", File.ReadAllLines(path));
    }
}
