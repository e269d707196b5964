/*
 * Picks which character image to show from the player's highest stage each time the object is
 * enabled. Both methods first call Base.FF on the first three children. They then turn a stage
 * number into a group of five and call Base.N on one child, and Base.FF on some of that child's
 * sub-children. SetImage works from maxStage - 1 and SetImage2 from maxStage - 2, which moves
 * every group boundary up by one stage.
 */
using UnityEngine;

public class ImageCharacter : MonoBehaviour
{
    public void OnEnable()
    {
        // Only SetImage runs when the object is enabled; SetImage2 has to be called from outside.
        SetImage();
    }

    private void SetImage()
    {
        Base.FF(this.transform.GetChild(0));
        Base.FF(this.transform.GetChild(1));
        Base.FF(this.transform.GetChild(2));
        
        // Example: maxStage 12 gives 11 / 5 = 2, which is case 2. Integer division truncates
        // toward zero, so maxStage 0 or 1 gives group 0. A maxStage of 41 or more gives group 8 or
        // higher, which matches no case, so only the three Base.FF calls take effect.
        switch ((Singleton.Instance.maxStage - 1) / 5)
        {
            case 0:
                Base.N(this.transform.GetChild(0));
                break;
            // Groups 1 to 4 each call Base.FF on one more sub-child of child 0 than the group
            // before, ending with four sub-children in group 4.
            case 1:
                Base.N(this.transform.GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(0));
                break;
            case 2:
                Base.N(this.transform.GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(1));
                break;
            case 3:
                Base.N(this.transform.GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(1));
                Base.FF(this.transform.GetChild(0).GetChild(2));
                break;
            case 4:
                Base.N(this.transform.GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(1));
                Base.FF(this.transform.GetChild(0).GetChild(2));
                Base.FF(this.transform.GetChild(0).GetChild(3));
                break;
            // Groups 5 and 6 use child 1, and group 6 also calls Base.FF on its first sub-child;
            // group 7 (maxStage 36 to 40) uses child 2.
            case 5:
                Base.N(this.transform.GetChild(1));
                break;
            case 6:
                Base.N(this.transform.GetChild(1));
                Base.FF(this.transform.GetChild(1).GetChild(0));
                break;
            case 7:
                Base.N(this.transform.GetChild(2));
                break;
        }
    }

    public void SetImage2()
    {
        Base.FF(this.transform.GetChild(0));
        Base.FF(this.transform.GetChild(1));
        Base.FF(this.transform.GetChild(2));

        // Example: at maxStage 6, SetImage gives 5 / 5 = 1 but this gives 4 / 5 = 0, so it shows
        // the group one stage behind. maxStage 1 gives -1 / 5 = 0.
        switch ((Singleton.Instance.maxStage - 2) / 5)
        {
            case 0:
                Base.N(this.transform.GetChild(0));
                break;
            case 1:
                Base.N(this.transform.GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(0));
                break;
            case 2:
                Base.N(this.transform.GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(1));
                break;
            case 3:
                Base.N(this.transform.GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(1));
                Base.FF(this.transform.GetChild(0).GetChild(2));
                break;
            case 4:
                Base.N(this.transform.GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(0));
                Base.FF(this.transform.GetChild(0).GetChild(1));
                Base.FF(this.transform.GetChild(0).GetChild(2));
                Base.FF(this.transform.GetChild(0).GetChild(3));
                break;
            case 5:
                Base.N(this.transform.GetChild(1));
                break;
            case 6:
                Base.N(this.transform.GetChild(1));
                Base.FF(this.transform.GetChild(1).GetChild(0));
                break;
            case 7:
                Base.N(this.transform.GetChild(2));
                break;
        }
    }
}
