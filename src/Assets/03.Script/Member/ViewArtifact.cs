/*
 * Each frame, shows on this object's UI2DSprite the Resources sprite named by numEquip1 if the
 * object is named "1", otherwise by numEquip2; a zero number changes nothing.
 */
using UnityEngine;

public class ViewArtifact : MonoBehaviour {
    private void Update()
    {
        if(gameObject.name == "1")
        {
            if( !(Singleton.Instance.numEquip1 == 0   ))
                GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>( "" + Singleton.Instance.numEquip1 );
        }
        else
        {
            if (!(Singleton.Instance.numEquip2 == 0))
                GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("" + Singleton.Instance.numEquip2);
        }

    }

}
