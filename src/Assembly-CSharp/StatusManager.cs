/*
 * Runs the chapter and skill shop screen. Chapter buttons, crystals and memory images unlock from
 * Singleton.Instance.maxStage, with five stages per chapter. Clicking a chapter stores numChapter
 * and fills the memories window for that chapter. A skill button's sibling index opens the buy
 * window, and BuySkill charges tears for the skill index that OnWindow stored.
 */
using UnityEngine;

public class StatusManager : MonoBehaviour {

	public Transform trnChapterButtons;
	public Transform trnMemories; // window
	public Transform trnCrystal;
	public UILabel[] txtCountSkill;
	public GameObject winSkillBuy; // window

	public static int numChapter; // chapter으로 이동할때 마다 확인
	int numSkill;

	public void OnEnable () {
		O.FF(winSkillBuy);
		O.FF(trnMemories);
		ResetChapterButtons();
		ResetMemories();
		SetCrystal();
	}
	/// <summary>
	/// Needs at least as many labels in txtCountSkill as there are entries in cntSkill.
	/// </summary>
	void SetSkillCount() {
		for(int i=0;i<Singleton.Instance.cntSkill.Length;i++){
			txtCountSkill[i].text = Singleton.Instance.cntSkill[i].ToString();
		}
	}
	/// <summary>
	/// Chapter i unlocks when its first stage, i*5+1, is below maxStage. With maxStage 7, chapters
	/// 0 and 1 open (1 and 6) but not 2 (11). Locked buttons are left as they are.
	/// </summary>
	void ResetChapterButtons() { // 챕터 선택버튼
		for(int i=0;i<trnChapterButtons.childCount;i++){
			if(i*5+1 < Singleton.Instance.maxStage){
				trnChapterButtons.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
				O.N(trnChapterButtons.GetChild(i).GetChild(0));
				O.FF(trnChapterButtons.GetChild(i).GetChild(1));
				O.FF(trnChapterButtons.GetChild(i).GetChild(2));
			}
		}
	}
	void ResetMemories() { // 챕터 설명
		for(int i=0;i<trnMemories.childCount-1;i++){
			O.FF(trnMemories.GetChild(i));
		}
		O.FF(trnMemories);
	}
	public void ClickChapterButton () {
		// Resetting first returns the previously selected button to its normal look before
		// children 0 and 2 of the clicked button are swapped.
		ResetChapterButtons();
		ResetMemories();
		numChapter = ButtonClick.currentObj.transform.GetSiblingIndex();

		O.FF(ButtonClick.currentObj.transform.GetChild(0));
		O.N(ButtonClick.currentObj.transform.GetChild(2));

		OnMemories(ButtonClick.currentObj.transform.GetSiblingIndex());
	}
	void SetCrystal () {
		for(int i=0;i<trnCrystal.childCount;i++){
			// Crystal i shows once the chapter's last stage, i*5+5, is below maxStage.
			if(i*5+5 < Singleton.Instance.maxStage){
				O.N(trnCrystal.GetChild(i).GetChild(0));
			}
		}
	}
	void OnMemories(int num) { // 챕터 설명 window
		// The last child of trnMemories is skipped by the loop. Image i shows sprite num*5+i while
		// stage num*5+i+1 is below maxStage, and the loop stops at the first locked stage. Child 5
		// is the title label.
		for(int i=0;i<trnMemories.childCount-1;i++){
			O.FF(trnMemories.GetChild(i));
			if(num*5+i+1 < Singleton.Instance.maxStage){
				O.N(trnMemories.GetChild(i));
				trnMemories.GetChild(i).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgMemories_a[num*5+i];
			} else break;
		}
		switch(Singleton.Instance.currLanguage){
			case Singleton.Language.English : 
				trnMemories.GetChild(5).GetComponent<UILabel>().text = ButtonClick.currentObj.transform.GetChild(0).name;
			break;
			case Singleton.Language.Korean:
				trnMemories.GetChild(5).GetComponent<UILabel>().text = ButtonClick.current;
			break;
		}
		O.N(trnMemories);
	}

	public void OnWindow(){
		numSkill = ButtonClick.currentObj.transform.GetSiblingIndex();
		switch(Singleton.Instance.currLanguage){
			case Singleton.Language.English : 
				switch(numSkill){
					case 0:
						winSkillBuy.transform.GetChild(0).GetComponent<UILabel>().text = "Tears of Repentance";
						winSkillBuy.transform.GetChild(2).GetComponent<UILabel>().text = "Get 1 Mental Power";
						break;
					case 1:
						winSkillBuy.transform.GetChild(0).GetComponent<UILabel>().text = "Light of Forgiveness";
						winSkillBuy.transform.GetChild(2).GetComponent<UILabel>().text = "Weaken all harmful effect of enemy.";
						break;
					case 2:
						winSkillBuy.transform.GetChild(0).GetComponent<UILabel>().text = "Arms of Love";
						winSkillBuy.transform.GetChild(2).GetComponent<UILabel>().text = "HP restores by 100";
						break;
				}
				// The price is ((n+1)*2-1)*100, so skills 0, 1 and 2 cost 100, 300 and 500.
				winSkillBuy.transform.GetChild(1).GetComponent<UILabel>().text = ((numSkill+1)*2-1)*100 + " need to buy skill";
			break;
			case Singleton.Language.Korean:
				winSkillBuy.transform.GetChild(0).GetComponent<UILabel>().text = ButtonClick.current;
				winSkillBuy.transform.GetChild(2).GetComponent<UILabel>().text = ButtonClick.currentObj.transform.GetChild(0).name;
				winSkillBuy.transform.GetChild(1).GetComponent<UILabel>().text = ((numSkill+1)*2-1)*100 + " 을 소모하여 구매하시겠습니까?";
			break;
		}
		
		O.N(winSkillBuy);
	}
	public void BuySkill () {
		// If tears are short, winPrice opens and the buy window stays open. Otherwise the price is
		// deducted, the skill count rises and the state is saved through SetState.
		if(((numSkill+1)*2-1)*100 > Singleton.Instance.cntTear){
			O.N(Singleton.Instance.winPrice);
			return;
		}
		Singleton.Instance.cntTear -= ((numSkill+1)*2-1)*100;
		Singleton.Instance.cntSkill[numSkill] ++;
		Singleton.Instance.SetState();

		SetSkillCount();

		O.FF(winSkillBuy);
	}
}
