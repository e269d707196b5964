/*
 * Runs the angel and relic screen, reading and writing save lists held on Singleton.Instance.
 * Angel i owns two relic slots at flat indices i*2 and i*2+1; savCountRelic says whether each slot
 * is unlocked, and savEquipRelic holds the equipped relic index, or -1 when the slot is empty.
 * Even slots cost 1000 tears to unlock and odd slots 50 gems. OnEnable clears the selection and
 * redraws the angel slots and the relic list. ClickAngelSlot selects an angel from
 * ButtonClick.current and fills the info panel. UnEquipRelics either opens the unlock window or
 * empties a slot, and UnlockSlot spends currency, marks the slot unlocked and saves.
 */
using System.Collections.Generic;
using UnityEngine;

public class AngelManager : MonoBehaviour
{
    //Angel
    [Header("Angel")]
    public Transform trnAngelSlot;
    public GameObject objAngelInfo;
    public UI2DSprite imgSlot1;
	public UI2DSprite imgSlot2;
    public UI2DSprite imgBackground;
    public List<Sprite> imgAngel;
    /// <summary>
    /// The angel slot object last selected; it stays null until the first selection, which lets
    /// OffAngelInfo return early.
    /// </summary>
    GameObject objOnAngel;

    private static AngelManager _instance = null;
    /// <summary>
    /// Looks the component up once with FindObjectOfType and caches it; if the scene has none, it
    /// logs an error and returns null.
    /// </summary>
    public static AngelManager Instance
    {
        get
        {
            if (_instance == null)
            {
                //Search for existing instance.
                _instance = (AngelManager)FindObjectOfType(typeof(AngelManager));

                //If there is a class instance that was not destroyed.
                if (_instance == null)
                {
                    Debug.LogError("There's no active StatusClass Object");
                }
            }
            return _instance;
        }
    }
    [Header("Artifact")]
    public GameObject objCursor;
    public GameObject objArtifactInfo;
    public UILabel txtArtifactInfo;
    public UILabel txtArtifactInfoSub;
    public UI2DSprite imgArtifact;
    public UILabel txtArtifactName;
    public Transform trnRelicSlot;
    /// <summary>
    /// Index of the selected angel; OnEnable sets it to -1 so that no slot click counts as a
    /// repeat.
    /// </summary>
    public int numAngel;

    public GameObject winUnlockTear;
    public GameObject winUnlockJem;
    public Sprite imgUnlockTear;
    public Sprite imgUnlockJem;

    /// <summary>
    /// Flat relic-slot index kept by OnUnlockWindow for UnlockSlot, which runs later from the
    /// unlock window.
    /// </summary>
    static int numSlot;

    public void OnEnable()
    {		
		numAngel = -1;
		OffAngelInfo();
        O.FF(objAngelInfo);
        O.FF(objCursor);
        O.FF(objArtifactInfo);
        LoadAngels();
        LoadRelics();
    }

    public void OnDragDropMove(Vector2 delta)
    {
        // The drag delta is converted into the cursor's local space before it is added to its
        // local position.
        objCursor.transform.localPosition += objCursor.transform.InverseTransformDirection(delta);
    }
	
	public void LoadAngels()
	{
		// Walks only the first savCountAngel slots, so trnAngelSlot needs at least that many
		// children and savCountRelic and savEquipRelic need at least twice that many entries.
		// Example: angel 1 uses flat slots 2 and 3.
		for(int i=0; i<Singleton.Instance.savCountAngel; i++)
		{
			O.FF(trnAngelSlot.GetChild(i).GetChild(0));
			if(Singleton.Instance.savCountRelic[i*2] == true)
			{
				// Only unlocked slots are renamed and redrawn here; a locked slot keeps its
				// existing name and sprite.
				trnAngelSlot.GetChild(i).GetChild(2).GetChild(0).name = "1";
				// The equipped value indexes imgRelics directly; -1 clears the sprite.
				if(Singleton.Instance.savEquipRelic[i*2] != -1)
					trnAngelSlot.GetChild(i).GetChild(2).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgRelics[Singleton.Instance.savEquipRelic[i*2]];
				else
					trnAngelSlot.GetChild(i).GetChild(2).GetChild(0).GetComponent<UI2DSprite>().sprite2D = null;
			}		
			if(Singleton.Instance.savCountRelic[i*2+1] == true)
			{
				trnAngelSlot.GetChild(i).GetChild(2).GetChild(1).name = "2";
				if(Singleton.Instance.savEquipRelic[i*2+1] != -1)
					trnAngelSlot.GetChild(i).GetChild(2).GetChild(1).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgRelics[Singleton.Instance.savEquipRelic[i*2+1]];
				else
					trnAngelSlot.GetChild(i).GetChild(2).GetChild(1).GetComponent<UI2DSprite>().sprite2D = null;
			}
		}
	}
	public void LoadAngels2()
	{
		// Every slot child goes through O.FF first, then only the first savCountAngel children go
		// through O.N; this variant draws into child 1 rather than child 2.
		for(int i=0; i<trnAngelSlot.childCount; i++)
			O.FF(trnAngelSlot.GetChild(i));
		
		for(int i=0; i<Singleton.Instance.savCountAngel; i++)
		{
			O.N(trnAngelSlot.GetChild(i));
			if(Singleton.Instance.savCountRelic[i*2] == false)
			{
				O.FF(trnAngelSlot.GetChild(i).GetChild(1).GetChild(0));
			}else{
				O.N(trnAngelSlot.GetChild(i).GetChild(1).GetChild(0));
				if(Singleton.Instance.savEquipRelic[i*2] != -1)
					trnAngelSlot.GetChild(i).GetChild(1).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgRelics[Singleton.Instance.savEquipRelic[i*2]];			
				else
					trnAngelSlot.GetChild(i).GetChild(1).GetChild(0).GetComponent<UI2DSprite>().sprite2D = null;
			}					
			if(Singleton.Instance.savCountRelic[i*2+1] == false)
			{
				O.FF(trnAngelSlot.GetChild(i).GetChild(1).GetChild(1));
			}else{
				O.N(trnAngelSlot.GetChild(i).GetChild(1).GetChild(1));
                if (Singleton.Instance.savEquipRelic[i * 2 + 1] != -1)
                    trnAngelSlot.GetChild(i).GetChild(1).GetChild(1).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgRelics[Singleton.Instance.savEquipRelic[i * 2 + 1]];
                else
                    trnAngelSlot.GetChild(i).GetChild(1).GetChild(1).GetComponent<UI2DSprite>().sprite2D = null;
			}
		}	
	}
	public void LoadAngelsInfo()
	{
        for (int i = 0; i < trnAngelSlot.childCount; i++)
            O.FF(trnAngelSlot.GetChild(i));
		
		for(int i=0; i<Singleton.Instance.savCountAngel; i++)
		{
			O.N(trnAngelSlot.GetChild(i));
			if(Singleton.Instance.savCountRelic[i*2] == false)
			{
				O.FF(trnAngelSlot.GetChild(i).GetChild(1).GetChild(0));
				O.FF(trnAngelSlot.GetChild(i).GetChild(2).GetChild(0));
			}else{
				O.N(trnAngelSlot.GetChild(i).GetChild(1).GetChild(0));
				O.N(trnAngelSlot.GetChild(i).GetChild(2).GetChild(0));
				if(Singleton.Instance.savEquipRelic[i*2] != -1){
					trnAngelSlot.GetChild(i).GetChild(1).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgRelics[Singleton.Instance.savEquipRelic[i*2]];
					// The relic text comes from the dbRelics row for the equipped relic, in the
					// column chosen by SetLanguage.infoLanguage.
					trnAngelSlot.GetChild(i).GetChild(2).GetChild(0).GetComponent<UILabel>().text = (string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i*2]][SetLanguage.infoLanguage];
				}else{
					trnAngelSlot.GetChild(i).GetChild(1).GetChild(0).GetComponent<UI2DSprite>().sprite2D = null;
					trnAngelSlot.GetChild(i).GetChild(2).GetChild(0).GetComponent<UILabel>().text = null;
				}
			}					
			if(Singleton.Instance.savCountRelic[i*2+1] == false)
			{
				O.FF(trnAngelSlot.GetChild(i).GetChild(1).GetChild(1));
				O.FF(trnAngelSlot.GetChild(i).GetChild(2).GetChild(1));
			}else{
				O.N(trnAngelSlot.GetChild(i).GetChild(1).GetChild(1));
				O.N(trnAngelSlot.GetChild(i).GetChild(2).GetChild(1));
				if(Singleton.Instance.savEquipRelic[i*2+1] != -1){
    				trnAngelSlot.GetChild(i).GetChild(1).GetChild(1).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgRelics[Singleton.Instance.savEquipRelic[i*2+1]];
					trnAngelSlot.GetChild(i).GetChild(2).GetChild(1).GetComponent<UILabel>().text = (string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i*2+1]][SetLanguage.infoLanguage];
				}else{
    				trnAngelSlot.GetChild(i).GetChild(1).GetChild(1).GetComponent<UI2DSprite>().sprite2D = null;
					trnAngelSlot.GetChild(i).GetChild(2).GetChild(1).GetComponent<UILabel>().text = null;
				}
			}	
		}
	}
    public void LoadRelics()
    {
        // Child i shows owned relic i and is named with its id. Its mark child goes through O.FF,
        // then through O.N if that id appears anywhere in savEquipRelic. Example: with savRelics
        // [4,7] and savEquipRelic [7,-1], only the mark on child 1 goes through O.N.
        for (int i = 0; i < Singleton.Instance.savRelics.Count; i++)
        {
            trnRelicSlot.GetChild(i).GetChild(0).name = Singleton.Instance.savRelics[i].ToString();
            trnRelicSlot.GetChild(i).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgRelics[Singleton.Instance.savRelics[i]];
            O.FF(trnRelicSlot.GetChild(i).GetChild(0).GetChild(0));

            for (int j = 0; j < Singleton.Instance.savEquipRelic.Count; j++)
            {
                if (Singleton.Instance.savRelics[i] == Singleton.Instance.savEquipRelic[j])
                {
                    O.N(trnRelicSlot.GetChild(i).GetChild(0).GetChild(0));
                }
            }
        }
        // Saves on every redraw, so OnEnable, unequipping and the other callers all persist the
        // lists.
        Singleton.Instance.SaveAngelNRelics();
    }
	
	public void ClickAngelSlot()
	{
        // Ignores clicks on angels at or beyond savCountAngel and on the angel already selected,
        // so the tweens do not restart.
        if (System.Convert.ToInt32(ButtonClick.current) >= Singleton.Instance.savCountAngel || System.Convert.ToInt32(ButtonClick.current) == numAngel)
            return;

		// OffAngelInfo must run while objOnAngel still points at the previous angel, so that its
		// tweens are reset before the reference is replaced.
		OffAngelInfo();		
		OnAngelInfo();
	}
	
	public void OnAngelInfo()
    {
        // numAngel and objOnAngel must be set before SetAngelInfoSlot, which reads both.
        numAngel = System.Convert.ToInt32(ButtonClick.current);
        imgBackground.sprite2D = imgAngel[numAngel];        
        objOnAngel = ButtonClick.currentObj;
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Angel1);
        SetAngelInfoSlot();
        Tween.Scale_ResetnPlay(objOnAngel);
        O.N(objOnAngel.transform.GetChild(3)); // Sign        
        Tween.Scale_ResetnPlay(objOnAngel.transform.GetChild(3).gameObject);
        Tween.Alpha_ResetnPlay(objOnAngel.transform.GetChild(3).gameObject);
        Tween.Scale_ResetnPlay(objOnAngel.transform.GetChild(2).gameObject);        
        O.N(objAngelInfo);
        Tween.Scale_ResetnPlay(objAngelInfo);
    }
    public void SetAngelInfoSlot()
    {
        // An unlocked slot copies the sprite already drawn in the angel slot's child 2 and is
        // named after the equipped index, so an empty slot is named "-1". Callers therefore run
        // LoadAngels before this method.
        if (Singleton.Instance.savCountRelic[numAngel * 2] == false)
        {
            imgSlot1.sprite2D = imgUnlockTear;
            imgSlot1.name = "Unlock";
        }
        else
        {
            imgSlot1.sprite2D = objOnAngel.transform.GetChild(2).GetChild(0).GetComponent<UI2DSprite>().sprite2D;
            imgSlot1.name = Singleton.Instance.savEquipRelic[numAngel * 2].ToString();
        }
        if (Singleton.Instance.savCountRelic[numAngel * 2 + 1] == false)
        {
            imgSlot2.sprite2D = imgUnlockJem;
            imgSlot2.name = "Unlock";
        }          
        else
        {
            imgSlot2.sprite2D = objOnAngel.transform.GetChild(2).GetChild(1).GetComponent<UI2DSprite>().sprite2D;
            imgSlot2.name = Singleton.Instance.savEquipRelic[numAngel * 2 + 1].ToString();
        }        
    }
    public void OffAngelInfo()
    {
		if(objOnAngel == null)
			return;
        Tween.Scale_Reset(objOnAngel);
        Tween.Scale_Reset(objOnAngel.transform.GetChild(2).gameObject);
        O.FF(objOnAngel.transform.GetChild(3));
        O.FF(objAngelInfo);
    }

    public void UnEquipRelics()
    {
		// The sibling index of the clicked button (0 or 1) picks one of the selected angel's two
		// slots. Example: numAngel 2 with the second button gives slot 5.
		int numRelicSlot = numAngel * 2 + ButtonClick.currentObj.transform.GetSiblingIndex();
        if (Singleton.Instance.savCountRelic[numRelicSlot] == false)
        {
            OnUnlockWindow(numRelicSlot);
        }
        else
        {
            // The order matters. LoadAngels redraws child 2, SetAngelInfoSlot copies from it, and
            // LoadRelics updates the equip marks and saves.
            Singleton.Instance.savEquipRelic[numRelicSlot] = -1;
            LoadAngels();
            SetAngelInfoSlot();
            LoadRelics();
        }
		// Runs in both branches, including when only the unlock window was opened.
		Singleton.Instance.SetStat();
    }
    void OnUnlockWindow(int num)
    {
        numSlot = num;
        SetText();
        // Parity picks the currency: even slots open the tear window and odd slots the gem window.
        if (num % 2 == 0)
            O.N(winUnlockTear);
        else
            O.N(winUnlockJem);
    }
    void SetText()
    {
        // Only English and Korean set the labels; any other language leaves the current text
        // unchanged.
        switch (Singleton.Instance.currLanguage)
        {
            case Singleton.Language.English:
                winUnlockTear.transform.GetChild(0).GetComponent<UILabel>().text = "1000 need to";
                winUnlockTear.transform.GetChild(1).GetComponent<UILabel>().text = "Unlock the slot.";
                winUnlockJem.transform.GetChild(0).GetComponent<UILabel>().text = "50 need to";
                winUnlockJem.transform.GetChild(1).GetComponent<UILabel>().text = "Unlock the slot.";
                break;
            case Singleton.Language.Korean:
                winUnlockTear.transform.GetChild(0).GetComponent<UILabel>().text = "1000 을 소모하여";
                winUnlockTear.transform.GetChild(1).GetComponent<UILabel>().text = "슬롯잠금을 해제합니다.";
                winUnlockJem.transform.GetChild(0).GetComponent<UILabel>().text = "50 을 소모하여";
                winUnlockJem.transform.GetChild(1).GetComponent<UILabel>().text = "슬롯잠금을 해제합니다.";
                break;
        }
    }
    public void UnlockSlot()
    {
        // With too little currency the method returns before any change. Example: cntTear 999 on
        // an even slot does nothing and the window stays open.
        if (numSlot % 2 == 0)
        {
            if (1000 > Singleton.Instance.cntTear)
                return;
        }
        else
        {
            if (50 > Singleton.Instance.cntJem)
                return;
        }
        // The flag is set before LoadAngels so the redraw includes the newly unlocked slot; the
        // currency is deducted afterwards and SetState refreshes it.
        Singleton.Instance.savCountRelic[numSlot] = true;
        LoadAngels();
        SetAngelInfoSlot();
        if (numSlot % 2 == 0)
        {
            Singleton.Instance.cntTear -= 1000;
            Singleton.Instance.SetState();
            O.FF(winUnlockTear);
        }
        else
        {
            Singleton.Instance.cntJem -= 50;
            Singleton.Instance.SetState();
            O.FF(winUnlockJem);
        }
        // Saves after the deduction, so the unlocked flag and the currency change are written
        // together.
        Singleton.Instance.SaveAngelNRelics();
    }
}
