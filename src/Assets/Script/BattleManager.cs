/*
 * Runs one card-battle visit, either a numbered stage or an endless challenge run, and the mode is
 * chosen by whether Singleton.Instance.currStage is -1. OnEnable starts SetStage or SetChallenge,
 * which pick monster ids from dbStage rows, set the background layers and play an intro panel,
 * then MoveCharcter leads through WaitBattle and LoadMonsters or LoadChallengeMonsters to
 * StartBattle. Turns alternate through EndTurn and SetTurn with isCharacterTurn as the shared
 * flag. CheckMonster notices when no monster child is active, and NextBattle then loads the second
 * fight, pays rewards through GetReward and EndBattle, or advances the challenge counters kept in
 * PlayerPrefs. SetViewCard and ClickViewCard fill and read a card list panel from the character's
 * deck lists, and OnInfo fills a detail panel for a monster or for the character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleManager : MonoBehaviour {
	/// <summary>
	/// True while the player may act. StartBattle sets it, EndTurn flips it, SetTurn reads it to
	/// decide who acts next, and ClickEndTurnButton only ends a turn while it is true.
	/// </summary>
	public bool isCharacterTurn;

	[Header("Monster")]
	public Transform trnMonsterSmall;
	public Transform trnMonsterRegular;
	public Transform trnMonsterLarge;
	public Transform trnBoss;
	/// <summary>
	/// Indexed by the monster id in numMonster; each monster slot gets imgMonster or imgMonster2 by
	/// a coin flip in the load methods.
	/// </summary>
	public Sprite[] imgMonster;
	public Sprite[] imgMonster2;
	/// <summary>
	/// Only used when a slot's sprite holder has a second child, so groups without that child never
	/// read this array.
	/// </summary>
	public Sprite[] imgMonsterGlow;
	/// <summary>
	/// Indexed by StateMonster.nowPattern in OnInfo; entry 9 is shown instead whenever
	/// StateCharacter.isBlind is set.
	/// </summary>
	public Sprite[] imgMonsterPattern;

	[Header("UI,Object")]
	public GameObject objBattleUI;
	public Transform trnBackground;
	/// <summary>
	/// In stage mode the three layers are indexed by the stage's act minus one, and a boss stage
	/// uses imgBacground1 at act plus 6; in challenge mode the index comes from numMon1/7.
	/// imgBacground4 replaces the third layer after a non-boss fight.
	/// </summary>
	public Sprite[] imgBacground1;
	public Sprite[] imgBacground2;
	public Sprite[] imgBacground3;
	public Sprite[] imgBacground4;

	[Header("Battle")]
	public Transform trnCharacter;

	[Header("Direction")]
	public TweenPosition twnCharacterTurn;
	public TweenPosition twnMonsterTurn;
	public TweenPosition twnBattleStart;
	public TweenPosition twnBattleEnd;
	public GameObject objSelect;
	public GameObject objDeadUI;
	public GameObject objEndChallenge;
	public GameObject objWinUI;
	public UILabel txtMemory;
	public UILabel txtMemory2;

	[Header("System")]
	public static int cntGetTear;
	public UILabel txtGetTear;
	public static int cntGetItem;
	public UI2DSprite[] imgItem;
	public UILabel txtGetItem;
	public static int cntGetRare;
	public UILabel txtGetRare;
	/// <summary>
	/// SetReward loops up to txtRewardItem.Length and uses the same index for txtRewardRare and
	/// txtRewardTear, so those two arrays need at least as many entries.
	/// </summary>
	public UILabel[] txtRewardRare;
	public UILabel[] txtRewardItem;
	public UILabel[] txtRewardTear;
	public Transform trnChallengeReward;
	public TweenPosition twnTurnButton;
	public UILabel txtMonsterScript;
	/// <summary>
	/// Fights left in the current stage: SetStage sets 2 for a normal stage and 1 for a boss stage,
	/// and NextBattle decrements it. LoadMonsters uses numMon1 while it is 2 and numMon2 otherwise.
	/// </summary>
	private int cntBattle = 0;
	/// <summary>
	/// Monster row ids in dbMonster chosen during setup; challenge mode only uses numMon1.
	/// </summary>
	private int numMon1;
	private int numMon2;
	/// <summary>
	/// Row of dbStage for the current stage; in challenge mode it is a random stage number used
	/// only for the boss test and reward counters.
	/// </summary>
	private int numStage;
	private int numItem;

	/// <summary>
	/// Static sprite placed on the boss intro panel in SetStage; no method here assigns it.
	/// </summary>
	public static Sprite _img;
	public Transform trnReward;
	public Transform trnChallenge;
	/// <summary>
	/// Set by both setup coroutines and read when loading monsters, when ending a fight and when
	/// choosing the background.
	/// </summary>
	private bool isBoss;
	public GameObject btnRebirth1;
	/// <summary>
	/// Guard in PlayNextStage against a second entry while the first is still running.
	/// </summary>
	private bool isEnter = false;

	/// <summary>
	/// The monster slot group of the current fight; turn, count and buff loops all walk its
	/// children, so it must be set by a load method before StartBattle.
	/// </summary>
	public Transform trnMonsters;
	/// <summary>
	/// Static monster id of the current fight, used as the row in dbMonster and as the index into
	/// the sprite arrays.
	/// </summary>
	public static int numMonster;

	public Transform trnViewCard;
	private ViewMode viewMode;
	/// <summary>
	/// Static count of picks left in the card view; ClickViewCard decrements it per pick and closes
	/// the view once it reaches zero.
	/// </summary>
	public static int cntThrow;

	private bool canEndTurn;
	
	public GameObject objMemoryCore;
	public GameObject objMemoryGeneral;
	public TweenPosition twnNextBattle;
	/// <summary>
	/// True only when NextChallenge is started from AddChallengeReward, which adds a one second
	/// pause so the chosen card stays visible.
	/// </summary>
	private bool isWait = false;

	public Transform btnEpilogue;
	public Transform btnNormal;

	/// <summary>
	/// Set by ClickMemory when the stage just cleared has a number divisible by 5.
	/// </summary>
	public bool isFirstBossClear;

	public Transform scnLobby;
	public Transform eftUpgrade;

	public GameObject winReward;

	public GameObject objMemory;

	public Transform trnInfo;
	
	/// <summary>
	/// Calls O.FF on all four monster slot groups, the first child of the dead panel and the
	/// rebirth button, then starts the mode setup. It also runs when NextChallenge calls it
	/// directly, so each challenge stage goes through the same reset.
	/// </summary>
	public void OnEnable(){
		O.FF(trnMonsterLarge);
		O.FF(trnMonsterRegular);
		O.FF(trnMonsterSmall);
		O.FF(trnBoss);

		O.N(objDeadUI.transform.GetChild(0));
		O.FF(btnRebirth1);

		// A currStage of -1 marks challenge mode; any other value is a row index into dbStage.
		if(Singleton.Instance.currStage!=-1)StartCoroutine(SetStage());
		else StartCoroutine(SetChallenge());
	}

	/// <summary>
	/// Builds one challenge fight from the saved ChallengeStage: labels, a random stage number, one
	/// monster id and the background, then shows the intro panel for 2 seconds, fades and hands
	/// over to MoveCharcter.
	/// </summary>
	public IEnumerator SetChallenge(){
		O.FF(trnReward);
		O.N(trnChallenge);
		// Only English and Korean write text, so under any other language these labels keep
		// whatever they showed before.
		switch(Singleton.Instance.currLanguage)
		{
			case Singleton.Language.English:
				trnChallenge.GetChild(0).GetChild(0).GetComponent<UILabel>().text="Stage "+PlayerPrefs.GetInt("ChallengeStage");
				trnChallenge.GetChild(1).GetChild(0).GetComponent<UILabel>().text="Score : "+PlayerPrefs.GetInt("ChallengeScore");
				break;
			case Singleton.Language.Korean:
				trnChallenge.GetChild(0).GetChild(0).GetComponent<UILabel>().text="스테이지 "+PlayerPrefs.GetInt("ChallengeStage");
				trnChallenge.GetChild(1).GetChild(0).GetComponent<UILabel>().text="점수 : "+PlayerPrefs.GetInt("ChallengeScore");
				break;
		}

		// A boss is forced on every fifth challenge stage. For ChallengeStage 7 the value is
		// 7%5=2, so numStage is one of 4, 9, ... 34 and isBoss is false; for ChallengeStage 10
		// numStage is one of 5, 10, ... 35 and isBoss is true. Random.Range with ints excludes the
		// upper bound, so the factor runs 1 to 7.
		if(PlayerPrefs.GetInt("ChallengeStage")%5!=0)
			numStage=Random.Range(1,8)*5-1;
		else 
			numStage=Random.Range(1,8)*5;
		// Derived only from numStage, so it follows the branch chosen above.
		isBoss=numStage%5==0;
			
		O.FF(objSelect.transform.GetChild(0));
		O.FF(objSelect.transform.GetChild(1));
		O.N(objSelect.transform.GetChild(5));
		switch(Singleton.Instance.currLanguage)
		{
			case Singleton.Language.English:
				objSelect.transform.GetChild(5).GetComponent<UILabel>().text="Stage - "+PlayerPrefs.GetInt("ChallengeStage");
				break;
			case Singleton.Language.Korean:
				objSelect.transform.GetChild(5).GetComponent<UILabel>().text="스테이지 - "+PlayerPrefs.GetInt("ChallengeStage");
				break;
		}

		List<int> listMonsters = new List<int>();
		// Boss ids are multiples of 7 from 7 to 49, and 49 is replaced by 48.
		// LoadChallengeMonsters relies on the same rule (id%7==0 or 48) to pick the boss slot
		// group.
		if(numStage%5==0){
			numMon1=Random.Range(1,8)*7;
			if(numMon1==49) numMon1=48;
		}else{
			// Builds a weighted pool: for each of the three columns, up to _normal entries from
			// the normal column and _elite from the elite column. Each equipped relic 25 adds one
			// elite copy and each relic 26 removes one, so with one relic 25 the normal to elite
			// weight per column goes from 3:2 to 3:3.
			int _normal=3;
			int _elite=2;
			for(int i=0;i<Singleton.Instance.savEquipRelic.Count;i++){
				switch(Singleton.Instance.savEquipRelic[i]){
					case 25:
						_elite++;
						break;
					case 26:
						_elite--;
						break;
				}
			}
			// Each entry reads a random row 36 to 38, and cells of -1 are skipped. The table must
			// give at least one non -1 cell, because the pick below indexes the list.
			for(int a=1;a<4;a++){
				for(int c=0;c<_normal;c++){
					int numRow=Random.Range(36,39);
					if((int)Singleton.Instance.dbStage[numRow]["normal_"+a]!=-1){
						listMonsters.Add((int)Singleton.Instance.dbStage[numRow]["normal_"+a]);
					}
				}
				for(int c=0;c<_elite;c++){
					int numRow=Random.Range(36,39);
					if((int)Singleton.Instance.dbStage[numRow]["elite_"+a]!=-1){
						listMonsters.Add((int)Singleton.Instance.dbStage[numRow]["elite_"+a]);
					}
				}
			}
			numMon1=listMonsters[Random.Range(0,listMonsters.Count)];
		}
		// Boss backgrounds use imgBacground1 at numMon1/7+6, so id 21 gives 9; id 48 gives 48/7=6
		// and is raised to index 13, the same as id 49 would give. Normal fights use numMon1/7 for
		// all three layers, so id 16 gives index 2.
		if(numStage%5==0){
			trnBackground.GetChild(0).GetComponent<UI2DSprite>().sprite2D=imgBacground1[numMon1/7+6];
			if(numMon1==48)trnBackground.GetChild(0).GetComponent<UI2DSprite>().sprite2D=imgBacground1[numMon1/7+7];
			trnBackground.GetChild(1).GetComponent<UI2DSprite>().sprite2D=null;
			trnBackground.GetChild(2).GetComponent<UI2DSprite>().sprite2D=null;
		}else{
			trnBackground.GetChild(0).GetComponent<UI2DSprite>().sprite2D=imgBacground1[numMon1/7];
			trnBackground.GetChild(1).GetComponent<UI2DSprite>().sprite2D=imgBacground2[numMon1/7];
			trnBackground.GetChild(2).GetComponent<UI2DSprite>().sprite2D=imgBacground3[numMon1/7];
		}

		O.N(objSelect);
		switch(Singleton.Instance.currLanguage)
		{
			case Singleton.Language.English:
				objSelect.transform.GetChild(3).GetComponent<UILabel>().text="Challenge Mode";
				break;
			case Singleton.Language.Korean:
				objSelect.transform.GetChild(3).GetComponent<UILabel>().text="도전 모드";
				break;
		}
		// The intro panel stays up 2 seconds, then the fade runs forward, the panel goes away
		// behind it after 0.3 seconds and the fade plays back.
		yield return new WaitForSeconds(2f);

		Singleton.Instance.drcFade.PlayForward();
		yield return new WaitForSeconds(0.3f);
		O.FF(objSelect);
		Singleton.Instance.drcFade.PlayReverse();
		// Combat1 plays for boss fights and Combat2 for all others, matching SetStage.
		if(isBoss)SoundManager.Instance.ChangePlayBackGroundMusic(SoundManager.bgm.Combat1);
		else SoundManager.Instance.ChangePlayBackGroundMusic(SoundManager.bgm.Combat2);
		yield return new WaitForSeconds(0.5f);

		MoveCharcter();
	}

	/// <summary>
	/// Sets up a numbered stage from its dbStage row: reward item and counters, background layers,
	/// a weighted pool giving two monster ids, and the intro panel. A boss stage shows a still
	/// image, while a normal stage spins two reveal slots showing whether each picked monster is
	/// normal or elite.
	/// </summary>
	public IEnumerator SetStage(){
		O.N(trnReward);
		O.FF(trnChallenge);
		numStage=Singleton.Instance.currStage;

		// The stage's reward item id picks the sprite shown in every reward icon and the savItem
		// slot filled by GetReward.
		numItem=(int)Singleton.Instance.dbStage[numStage]["item"];
		for(int i=0;i<imgItem.Length;i++){
			imgItem[i].sprite2D=Singleton.Instance.imgItems[numItem];
		}
		// Counters are zeroed first so SetReward shows 0 for the new stage.
		cntGetTear=0;
		cntGetItem=0;
		cntGetRare=0;
		SetReward();

		O.FF(objSelect.transform.GetChild(5));
		// Every stage number divisible by 5 is a single boss fight (cntBattle 1); all others are
		// two fights (cntBattle 2). The boss background uses imgBacground1 at act plus 6, e.g. act
		// 2 gives index 8, and clears the other two layers.
		if(numStage%5==0){
			O.FF(objSelect.transform.GetChild(0));
			O.N(objSelect.transform.GetChild(1));
			isBoss=true;
			cntBattle=1;
			trnBackground.GetChild(0).GetComponent<UI2DSprite>().sprite2D=imgBacground1[(int)Singleton.Instance.dbStage[numStage]["act"]+6];
			trnBackground.GetChild(1).GetComponent<UI2DSprite>().sprite2D=null;
			trnBackground.GetChild(2).GetComponent<UI2DSprite>().sprite2D=null;
		}else{
			O.N(objSelect.transform.GetChild(0));
			O.FF(objSelect.transform.GetChild(1));
			isBoss=false;
			cntBattle=2;
			trnBackground.GetChild(0).GetComponent<UI2DSprite>().sprite2D=imgBacground1[(int)Singleton.Instance.dbStage[numStage]["act"]-1];
			trnBackground.GetChild(1).GetComponent<UI2DSprite>().sprite2D=imgBacground2[(int)Singleton.Instance.dbStage[numStage]["act"]-1];
			trnBackground.GetChild(2).GetComponent<UI2DSprite>().sprite2D=imgBacground3[(int)Singleton.Instance.dbStage[numStage]["act"]-1];
		}

		List<int> listMonsters = new List<int>();
		// Same weighting as in SetChallenge, but every entry reads this stage's own row. A column
		// whose cell is -1 adds nothing, so a stage with only normal_1 set yields a pool holding
		// that one id.
		int _normal=3;
		int _elite=2;
		for(int i=0;i<Singleton.Instance.savEquipRelic.Count;i++){
			switch(Singleton.Instance.savEquipRelic[i]){
				case 25:
					_elite++;
					break;
				case 26:
					_elite--;
					break;
			}
		}
		for(int a=1;a<4;a++){
			for(int b=0;b<_normal;b++){
				if((int)Singleton.Instance.dbStage[numStage]["normal_"+a]!=-1){
					listMonsters.Add((int)Singleton.Instance.dbStage[numStage]["normal_"+a]);
				}
			}
			for(int c=0;c<_elite;c++){
				if((int)Singleton.Instance.dbStage[numStage]["elite_"+a]!=-1){
					listMonsters.Add((int)Singleton.Instance.dbStage[numStage]["elite_"+a]);
				}
			}
		}
		// Both picks draw from the same pool with replacement, so the two fights can use the same
		// monster id.
		numMon1=listMonsters[Random.Range(0,listMonsters.Count)];
		numMon2=listMonsters[Random.Range(0,listMonsters.Count)];

		O.N(objSelect);
		// The intro title is the stage's text in the column named by SetLanguage.memoryLanguage.
		objSelect.transform.GetChild(3).GetComponent<UILabel>().text=(string)Singleton.Instance.dbStage[numStage][SetLanguage.memoryLanguage];
		if(isBoss){
			objSelect.transform.GetChild(1).GetChild(0).GetComponent<UI2DSprite>().sprite2D=_img;
			yield return new WaitForSeconds(2f);

			Singleton.Instance.drcFade.PlayForward();
			yield return new WaitForSeconds(0.3f);
			O.FF(objSelect);
			Singleton.Instance.drcFade.PlayReverse();
			SoundManager.Instance.ChangePlayBackGroundMusic(SoundManager.bgm.Combat1);
		}else{
			SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Transition3);
			yield return new WaitForSeconds(0.5f);
			// Each reveal spins its slot for 0.9 seconds, then both rotation tweens of that slot
			// are stopped and reset so the next visit starts from the first pose.
			Tween.Rotation_PlayF(objSelect.transform.GetChild(0).GetChild(0).GetChild(0).gameObject);
			yield return new WaitForSeconds(0.9f);
			objSelect.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<TweenRotation>().enabled=false;
			objSelect.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<TweenRotation>().enabled=false;
			objSelect.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<TweenRotation>().ResetToBeginning();
			objSelect.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<TweenRotation>().ResetToBeginning();
			
			// The reveal child is 0 when the monster's type column reads "normal" and 1 for any
			// other type.
			GameObject _mon1=objSelect.transform.GetChild(2).GetChild(0).GetChild((string)Singleton.Instance.dbMonster[numMon1]["type"]=="normal"?0:1).gameObject;
			SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Attack3);
			O.N(_mon1);

			SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Transition3);
			yield return new WaitForSeconds(0.5f);
			Tween.Rotation_PlayF(objSelect.transform.GetChild(0).GetChild(1).GetChild(0).gameObject);
			yield return new WaitForSeconds(0.9f);
			objSelect.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<TweenRotation>().enabled=false;
			objSelect.transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<TweenRotation>().enabled=false;
			objSelect.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<TweenRotation>().ResetToBeginning();
			objSelect.transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<TweenRotation>().ResetToBeginning();

			GameObject _mon2=objSelect.transform.GetChild(2).GetChild(1).GetChild((string)Singleton.Instance.dbMonster[numMon2]["type"]=="normal"?0:1).gameObject;
			SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Attack3);
			O.N(_mon2);

			yield return new WaitForSeconds(2f);

			Singleton.Instance.drcFade.PlayForward();
			yield return new WaitForSeconds(0.3f);
			O.FF(objSelect);
			Singleton.Instance.drcFade.PlayReverse();
			// The reveal icons are switched back off after the fade so the panel starts clean on
			// the next stage.
			O.FF(_mon1);
			O.FF(_mon2);

			SoundManager.Instance.ChangePlayBackGroundMusic(SoundManager.bgm.Combat2);
		}
		// Both branches wait half a second after the fade before starting the fight.
		yield return new WaitForSeconds(0.5f);

		MoveCharcter();
	}

	/// <summary>
	/// Rebirth for gems costs 5 from cntJem; with fewer than 5 only Singleton.Instance.winPrice
	/// gets an O.N call. Any other button value hands over to AdsManager.Rebirth.
	/// </summary>
	public void ClickRebirth(){
		if(ButtonClick.current=="jem"){
			if(Singleton.Instance.cntJem<5){O.N(Singleton.Instance.winPrice);}
			else{					Singleton.Instance.cntJem-=5;
				Singleton.Instance.SetState();
			RebirthNeo();
			}
		}else{
			AdsManager.adsmanager.Rebirth();
		}
	}

	/// <summary>
	/// Spends one token and moves to the next stage number. currStage is raised before the object
	/// goes through O.FF and O.N, because OnEnable builds the stage from currStage. With no tokens
	/// left nothing happens.
	/// </summary>
	public void PlayNextStage(){
		if(TokenManager.cntToken<=0)return;
		if(isEnter)return;
		isEnter=true;
		TokenManager.cntToken--;
		Singleton.Instance.currStage++;
		O.FF(gameObject);
		O.N(gameObject);
		isEnter=false;
	}

	/// <summary>
	/// Restores full HP; raising currHP above 0 also ends the wait loop in WaitDeadCheck, which
	/// then calls NextBattle.
	/// </summary>
	public void RebirthNeo(){
		StateCharacter.currHP=StateCharacter.maxHp;
		trnCharacter.GetComponent<StateCharacter>().SetHP();
		O.N(btnRebirth1);
		O.FF(objDeadUI.transform.GetChild(0));
		O.FF(objDeadUI);
	}

	/// <summary>
	/// Copies the three static counters to the summary labels and to every "x" count label.
	/// </summary>
	public void SetReward(){
		txtGetTear.text=cntGetTear.ToString();
		txtGetItem.text=cntGetItem.ToString();
		txtGetRare.text=cntGetRare.ToString();

		for(int i=0;i<txtRewardItem.Length;i++){
			txtRewardItem[i].text="x"+cntGetItem;
			txtRewardRare[i].text="x"+cntGetRare;
			txtRewardTear[i].text="x"+cntGetTear;
		}
	}

	/// <summary>
	/// Adds the stage's counters to the saved totals and bumps quest counters in PlayerPrefs. The
	/// Qnormal key takes (numStage-1)/5, so stage 7 adds to "Qnormal1" and stage 10 also to
	/// "Qnormal1". Boss stages count toward "Qday2" and others toward "Qday1".
	/// </summary>
	public void GetReward(){
		if(numStage%5==0)PlayerPrefs.SetInt("Qday"+2,PlayerPrefs.GetInt("Qday"+2)+1);
		else PlayerPrefs.SetInt("Qday"+1,PlayerPrefs.GetInt("Qday"+1)+1);

		PlayerPrefs.SetInt("Qnormal"+(numStage-1)/5,PlayerPrefs.GetInt("Qnormal"+(numStage-1)/5)+1);

		// Rare rewards always go to savItem slot 0, while normal item rewards go to the stage's
		// item slot.
		Singleton.Instance.cntTear+=cntGetTear;
		Singleton.Instance.savItem[numItem]+=cntGetItem;
		Singleton.Instance.savItem[0]+=cntGetRare;
		Singleton.Instance.SetState();
	}

	/// <summary>
	/// Only starts WaitBattle; every fight, including the second of a stage, begins here.
	/// </summary>
	private void MoveCharcter(){
		StartCoroutine(WaitBattle());
	}

	private void StopCharcter(){
		AnimationCharacter.Idle();
	}

	/// <summary>
	/// The view panel is closed and the character's Reset coroutine must finish before monsters
	/// load, and the 0.3 second wait comes before StartBattle.
	/// </summary>
	private IEnumerator WaitBattle(){
		O.FF(trnViewCard);
		yield return StartCoroutine(trnCharacter.GetComponent<StateCharacter>().Reset());

		if(Singleton.Instance.currStage!=-1)LoadMonsters();
		else LoadChallengeMonsters();

		yield return new WaitForSeconds(0.3f);
		StopCharcter();
		StartCoroutine(StartBattle());
	}

	/// <summary>
	/// Loads one stage fight: picks the monster id, the slot group from the monster's counter
	/// column and a speech line, then sets up every child of that group with sprites, scaled stats
	/// and buff and pattern lists.
	/// </summary>
	private void LoadMonsters(){
		// While cntBattle is 2 the first pick is used; after NextBattle lowers it to 1 the second
		// is used. A boss stage starts at 1, so it uses numMon2.
		if(cntBattle==2)numMonster=numMon1;
		else numMonster=numMon2;

		O.FF(trnMonsterLarge);
		O.FF(trnMonsterRegular);
		O.FF(trnMonsterSmall);
		O.FF(trnBoss);

		// Counter 1 uses the large group, 2 the regular one and 3 the small one. Any other value
		// leaves trnMonsters as it was.
		switch((int)Singleton.Instance.dbMonster[numMonster]["counter"]){
			case 1:
				trnMonsters=trnMonsterLarge;
				// A large monster gets a general line from rows 41 to 81 half the time; otherwise
				// a line from a row range chosen by the stage's act.
				if(Random.Range(0,2)>0){
					txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(41,82)][SetLanguage.scriptLanguage];
				}else{
					// (currStage-1)/5 gives the act index: stage 12 gives 11/5=2, so a line from
					// rows 95 to 101. Act indices outside 0 to 6 leave the label unchanged.
					switch((Singleton.Instance.currStage-1)/5){
						case 0:
							txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(82,89)][SetLanguage.scriptLanguage];
							break;
						case 1:
							txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(89,95)][SetLanguage.scriptLanguage];
							break;
						case 2:
							txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(95,102)][SetLanguage.scriptLanguage];
							break;
						case 3:
							txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(102,107)][SetLanguage.scriptLanguage];
							break;
						case 4:
							txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(107,112)][SetLanguage.scriptLanguage];
							break;
						case 5:
							txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(112,119)][SetLanguage.scriptLanguage];
							break;
						case 6:
							txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(119,124)][SetLanguage.scriptLanguage];
							break;
					}
				}break;
			case 2:
				trnMonsters=trnMonsterRegular;
				txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(41,82)][SetLanguage.scriptLanguage];
				break;
			case 3:
				trnMonsters=trnMonsterSmall;
				txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(41,82)][SetLanguage.scriptLanguage];
				break;
		}
		// For boss stages the group is replaced by trnBoss and the speech line always comes from
		// the act's range, overriding the choice above. The rebirth button gets an O.N call here
		// as well.
		if(isBoss){
			O.N(btnRebirth1);
			O.FF(objDeadUI.transform.GetChild(0));
			O.FF(objDeadUI);
			switch((Singleton.Instance.currStage-1)/5){
				case 0:
					txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(82,89)][SetLanguage.scriptLanguage];
					break;
				case 1:
					txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(89,95)][SetLanguage.scriptLanguage];
					break;
				case 2:
					txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(95,102)][SetLanguage.scriptLanguage];
					break;
				case 3:
					txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(102,107)][SetLanguage.scriptLanguage];
					break;
				case 4:
					txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(107,112)][SetLanguage.scriptLanguage];
					break;
				case 5:
					txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(112,119)][SetLanguage.scriptLanguage];
					break;
				case 6:
					txtMonsterScript.text=(string)Singleton.Instance.dbScript[Random.Range(119,124)][SetLanguage.scriptLanguage];
					break;
			}
			trnMonsters=trnBoss;
		}

		// Each child's alpha tween is reset to run from 0 to 1 and played, so the monster fades in
		// every time the group is reused.
		for(int i=0;i<trnMonsters.childCount;i++){
			trnMonsters.GetChild(i).GetComponent<TweenAlpha>().to=1;
			trnMonsters.GetChild(i).GetComponent<TweenAlpha>().from=0;
			trnMonsters.GetChild(i).GetComponent<TweenAlpha>().ResetToBeginning();
			trnMonsters.GetChild(i).GetComponent<TweenAlpha>().PlayForward();
			O.N(trnMonsters.GetChild(i));
			
			if(Random.Range(0,2)==0){
				trnMonsters.GetChild(i).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D=imgMonster[numMonster];
			}else{
				trnMonsters.GetChild(i).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D=imgMonster2[numMonster];
			}

			// Only slots whose sprite holder has a second child get the glow sprite.
			if(trnMonsters.GetChild(i).GetChild(0).childCount>1){
				trnMonsters.GetChild(i).GetChild(0).GetChild(1).GetComponent<UI2DSprite>().sprite2D=imgMonsterGlow[numMonster];
			}

			StateMonster _mon=trnMonsters.GetChild(i).GetComponent<StateMonster>();
			// Stats scale with the stage number: hp 40 on stage 5 gives 40*15/10=60, atk 10 gives
			// 10*25/20=12.5, cut to 12, and def 10 gives 10*(10+1)/10=11. The int cast drops
			// fractions.
			_mon.maxHP=(int)(((int)Singleton.Instance.dbMonster[numMonster]["hp"])*(10f+Singleton.Instance.currStage)/10f);
			_mon.baseAtk=(int)(((int)Singleton.Instance.dbMonster[numMonster]["atk"])*(20f+Singleton.Instance.currStage)/20f);
			_mon.baseDef=(int)(((int)Singleton.Instance.dbMonster[numMonster]["def"])*(10f+Singleton.Instance.currStage/5f)/10f);
			// Columns 1 to 4 are read and -1 cells skipped; buff and its count are added together
			// so both lists stay the same length. Nothing in this method clears these lists first.
			for(int a=1;a<5;a++){
				if((int)Singleton.Instance.dbMonster[numMonster]["buff_"+a]!=-1){
					_mon.listFixBuff.Add((int)Singleton.Instance.dbMonster[numMonster]["buff_"+a]);
					_mon.listFixBuffcnt.Add((int)Singleton.Instance.dbMonster[numMonster]["buffcnt_"+a]);
				}
				if((int)Singleton.Instance.dbMonster[numMonster]["pattern_"+a]!=-1){
					_mon.listPattern.Add((int)Singleton.Instance.dbMonster[numMonster]["pattern_"+a]);
				}
				if((int)Singleton.Instance.dbMonster[numMonster]["fixpattern_"+a]!=-1){
					_mon.listFixPattern.Add((int)Singleton.Instance.dbMonster[numMonster]["fixpattern_"+a]);
				}
			}
		}
	}

	/// <summary>
	/// Loads the single challenge fight. The slot group comes from the id rule or the monster's
	/// counter, while stats come from fixed dbMonster rows chosen by group size and scaled by
	/// ChallengeStage; buffs and patterns still come from the picked monster.
	/// </summary>
	private void LoadChallengeMonsters(){
		numMonster=numMon1;

		O.FF(trnMonsterLarge);
		O.FF(trnMonsterRegular);
		O.FF(trnMonsterSmall);
		O.FF(trnBoss);

		// Ids divisible by 7 and id 48 are the boss ids produced by SetChallenge, so they always
		// use trnBoss.
		if(numMon1%7==0||numMon1==48){
			trnMonsters=trnBoss;
		}else{
			switch((int)Singleton.Instance.dbMonster[numMonster]["counter"]){
				case 1:
					trnMonsters=trnMonsterLarge;
					break;
				case 2:
					trnMonsters=trnMonsterRegular;
					break;
				case 3:
					trnMonsters=trnMonsterSmall;
					break;
			}
		}

		// In a boss fight the rebirth button gets an O.N call and the dead panel gets O.FF calls,
		// as in stage mode.
		if(isBoss){
			O.N(btnRebirth1);
			O.FF(objDeadUI.transform.GetChild(0));
			O.FF(objDeadUI);
		}

		for(int i=0;i<trnMonsters.childCount;i++){
			trnMonsters.GetChild(i).GetComponent<TweenAlpha>().to=1;
			trnMonsters.GetChild(i).GetComponent<TweenAlpha>().from=0;
			trnMonsters.GetChild(i).GetComponent<TweenAlpha>().ResetToBeginning();
			trnMonsters.GetChild(i).GetComponent<TweenAlpha>().PlayForward();
			O.N(trnMonsters.GetChild(i));
			
			if(Random.Range(0,2)==0){
				trnMonsters.GetChild(i).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D=imgMonster[numMonster];
			}else{
				trnMonsters.GetChild(i).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D=imgMonster2[numMonster];
			}

			if(trnMonsters.GetChild(i).GetChild(0).childCount>1){
				trnMonsters.GetChild(i).GetChild(0).GetChild(1).GetComponent<UI2DSprite>().sprite2D=imgMonsterGlow[numMonster];
			}

			StateMonster _mon=trnMonsters.GetChild(i).GetComponent<StateMonster>();
			// Stat rows depend on how many slots the group has: 1 slot uses row 39, 2 slots row 36
			// and 3 slots row 40. With ChallengeStage 10, hp 50 in row 39 becomes 50*20/10=100.
			switch(trnMonsters.childCount){
				case 1:
					_mon.maxHP=(int)(((int)Singleton.Instance.dbMonster[39]["hp"])*(10f+PlayerPrefs.GetInt("ChallengeStage"))/10f);
					_mon.baseAtk=(int)(((int)Singleton.Instance.dbMonster[39]["atk"])*(20f+PlayerPrefs.GetInt("ChallengeStage"))/20f);
					_mon.baseDef=(int)(((int)Singleton.Instance.dbMonster[39]["def"])*(10f+PlayerPrefs.GetInt("ChallengeStage")/5f)/10f);
					break;
				case 2:
					_mon.maxHP=(int)(((int)Singleton.Instance.dbMonster[36]["hp"])*(10f+PlayerPrefs.GetInt("ChallengeStage"))/10f);
					_mon.baseAtk=(int)(((int)Singleton.Instance.dbMonster[36]["atk"])*(20f+PlayerPrefs.GetInt("ChallengeStage"))/20f);
					_mon.baseDef=(int)(((int)Singleton.Instance.dbMonster[36]["def"])*(10f+PlayerPrefs.GetInt("ChallengeStage")/5f)/10f);
					break;
				case 3:
					_mon.maxHP=(int)(((int)Singleton.Instance.dbMonster[40]["hp"])*(10f+PlayerPrefs.GetInt("ChallengeStage"))/10f);
					_mon.baseAtk=(int)(((int)Singleton.Instance.dbMonster[40]["atk"])*(20f+PlayerPrefs.GetInt("ChallengeStage"))/20f);
					_mon.baseDef=(int)(((int)Singleton.Instance.dbMonster[40]["def"])*(10f+PlayerPrefs.GetInt("ChallengeStage")/5f)/10f);
					break;
			}
			// Slots whose sprite holder has exactly one child take row 42 instead, replacing the
			// values set just above.
			if(trnMonsters.GetChild(i).GetChild(0).childCount==1){
				_mon.maxHP=(int)(((int)Singleton.Instance.dbMonster[42]["hp"])*(10f+PlayerPrefs.GetInt("ChallengeStage"))/10f);
				_mon.baseAtk=(int)(((int)Singleton.Instance.dbMonster[42]["atk"])*(20f+PlayerPrefs.GetInt("ChallengeStage"))/20f);
				_mon.baseDef=(int)(((int)Singleton.Instance.dbMonster[42]["def"])*(10f+PlayerPrefs.GetInt("ChallengeStage")/5f)/10f);
			}

			for(int a=1;a<5;a++){
				if((int)Singleton.Instance.dbMonster[numMonster]["buff_"+a]!=-1){
					_mon.listFixBuff.Add((int)Singleton.Instance.dbMonster[numMonster]["buff_"+a]);
					_mon.listFixBuffcnt.Add((int)Singleton.Instance.dbMonster[numMonster]["buffcnt_"+a]);
				}
				if((int)Singleton.Instance.dbMonster[numMonster]["pattern_"+a]!=-1){
					_mon.listPattern.Add((int)Singleton.Instance.dbMonster[numMonster]["pattern_"+a]);
				}
				if((int)Singleton.Instance.dbMonster[numMonster]["fixpattern_"+a]!=-1){
					_mon.listFixPattern.Add((int)Singleton.Instance.dbMonster[numMonster]["fixpattern_"+a]);
				}
			}
		}
	}

	/// <summary>
	/// Runs after the monsters load: the group gets an O.N call, then after 1.3 seconds the start
	/// tween plays, the turn button moves back to (800,-150) and the player gets the first turn.
	/// </summary>
	private IEnumerator StartBattle(){
		O.N(trnMonsters);
		yield return new WaitForSeconds(1.3f);
		twnBattleStart.PlayForward();
		twnTurnButton.transform.localPosition=new Vector3(800,-150);
		SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Text1);
		// The speech line only shows in stage mode; challenge mode never sets txtMonsterScript.
		if(Singleton.Instance.currStage!=-1)StartCoroutine(OnMonsterText());
		isCharacterTurn=true;
		O.N(objBattleUI);
	}

	/// <summary>
	/// Scales the speech label in, keeps it for 8 seconds, then scales it out.
	/// </summary>
	private IEnumerator OnMonsterText(){
		Tween.Scale_PlayF(txtMonsterScript.gameObject);
		yield return new WaitForSeconds(8f);
		Tween.Scale_PlayR(txtMonsterScript.gameObject);
	}

	/// <summary>
	/// Called by EndTurn after isCharacterTurn has been flipped; after 0.5 seconds it plays the
	/// turn banner, waits 1 second and starts the acting side's turn.
	/// </summary>
	private IEnumerator SetTurn(){
		yield return new WaitForSeconds(.5f);
		if(isCharacterTurn){
			twnCharacterTurn.PlayForward();
			yield return new WaitForSeconds(1f);
			StartCoroutine(trnCharacter.GetComponent<StateCharacter>().StartTurn());
		}else{
			twnMonsterTurn.PlayForward();
			yield return new WaitForSeconds(1f);
			// Only the first active monster child gets StartTurn here.
			for(int i=0;i<trnMonsters.childCount;i++){
				if(trnMonsters.GetChild(i).gameObject.activeInHierarchy){
					trnMonsters.GetChild(i).GetComponent<StateMonster>().StartTurn();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Counts active monster children; at zero the fight is over and WaitDeadCheck decides what
	/// follows.
	/// </summary>
	public void CheckMonster(){
		int _cnt=0;
		for(int i=0;i<trnMonsters.childCount;i++){
			if(trnMonsters.GetChild(i).gameObject.activeInHierarchy){
				_cnt++;
			}
		}
		Debug.Log(_cnt);
		if(_cnt==0){
			// Started by name so OnDisable can stop it with StopCoroutine("WaitDeadCheck").
			StartCoroutine("WaitDeadCheck");
		}
	}

	/// <summary>
	/// After 0.5 seconds a living character goes straight to NextBattle. Otherwise the Dead
	/// coroutine starts and this loop checks every 0.1 seconds until currHP is above 0, as after
	/// RebirthNeo, before moving on.
	/// </summary>
	private IEnumerator WaitDeadCheck(){
		yield return new WaitForSeconds(.5f);
		if(StateCharacter.currHP>0){
			NextBattle();
		}else{
			StartCoroutine(trnCharacter.GetComponent<StateCharacter>().Dead());
			while(true){
				yield return new WaitForSeconds(.1f);
				if(StateCharacter.currHP>0)break;
			}
			NextBattle();
		}
	}

	/// <summary>
	/// Fills the card view panel for one of four modes. Each slot of the panel's second child gets
	/// a card number, its table data and marker list; slots beyond the list stay hidden. Deck and
	/// Throw modes also turn off the collider on child 0, which ClickViewCard turns back on once
	/// cntThrow reaches zero.
	/// </summary>
	public void SetViewCard(ViewMode mode){
		viewMode=mode;

		// Every slot is hidden first so cards left over from a longer earlier list never show.
		for(int i=0;i<trnViewCard.GetChild(1).childCount;i++){
			O.FF(trnViewCard.GetChild(1).GetChild(i));
		}

		switch(mode){
			case ViewMode.Deck:
				trnViewCard.GetChild(0).GetComponent<BoxCollider2D>().enabled=false;
				List<int> _listIn=new List<int>(StateCharacter.character.currCard);
				List<int> _listOut=new List<int>();
				// Shuffles a copy of the draw pile by taking a random remaining entry each round,
				// so currCard itself keeps its order.
				while(_listIn.Count>0){
					int _index=Random.Range(0,_listIn.Count);
					_listOut.Add(_listIn[_index]);
					_listIn.RemoveAt(_index);
				}

				for(int i=0;i<_listOut.Count;i++){
					StateCard _state=trnViewCard.GetChild(1).GetChild(i).GetComponent<StateCard>();
					_state.numCard=_listOut[i];
					// Numbers of 200 and above mark a burn card: 215 sets isBurn and shows card
					// 15.
					if(_state.numCard>=200){_state.isBurn=true;_state.numCard-=200;}

					_state.infoFigure=new List<string>();

					_state.nameCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.nameLanguage];
					_state.costCard=(int)Singleton.Instance.dbCards[_state.numCard]["cost"];
					_state.infoCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.infoLanguage];
					_state.typeUse=(StateCard.UseTarget)(int)Singleton.Instance.dbCards[_state.numCard]["target"];
					// The image index adds one per block of 51 card numbers, so card 60 with
					// attribute 2 gives 2+1=3.
					_state.numCardImg=(int)Singleton.Instance.dbCards[_state.numCard]["attribute"]+_state.numCard/51;
					_state.listSkill=new List<StateCard.Data>();

					StateCard.Data _data1=new StateCard.Data();
					_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type1"];
					_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub1"];
					_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure1"];
					// infoFigure collects markers in order: "#" when figure1 is set, "!" for the
					// types AtkSec, SecPierc and SecHp, "@" when figure_sub1 is set, "&" when a
					// second skill exists and "$" when cost is -1. The same steps repeat in every
					// mode below.
					if((string)Singleton.Instance.dbCards[_state.numCard]["figure1"]!=string.Empty)_state.infoFigure.Add("#");
					_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"];
					switch(_data1.type){
						case "AtkSec":
						case "SecPierc":
						case "SecHp":
							_state.infoFigure.Add("!");
							break;
					}
					if((string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"]!=string.Empty)_state.infoFigure.Add("@");
					_state.listSkill.Add(_data1);

					if((string)Singleton.Instance.dbCards[_state.numCard]["type2"]!=string.Empty){
						_state.infoFigure.Add("&");
						_data1=new StateCard.Data();
						_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type2"];
						_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub2"];
						_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure2"];
						_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub2"];
						_state.listSkill.Add(_data1);
					}

					if((int)Singleton.Instance.dbCards[_state.numCard]["cost"]==-1)_state.infoFigure.Add("$");

					O.N(trnViewCard.GetChild(1).GetChild(i));
				}
				// The used pile follows the shuffled deck in stored order, continuing from the
				// slot after the last deck card, so the panel needs slots for both lists together.
				for(int i=_listOut.Count;i<_listOut.Count+StateCharacter.character.usedCard.Count;i++){
					StateCard _state=trnViewCard.GetChild(1).GetChild(i).GetComponent<StateCard>();
					_state.numCard=StateCharacter.character.usedCard[i-_listOut.Count];
					if(_state.numCard>=200){_state.isBurn=true;_state.numCard-=200;}

					_state.infoFigure=new List<string>();

					_state.nameCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.nameLanguage];
					_state.costCard=(int)Singleton.Instance.dbCards[_state.numCard]["cost"];
					_state.infoCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.infoLanguage];
					_state.typeUse=(StateCard.UseTarget)(int)Singleton.Instance.dbCards[_state.numCard]["target"];
					_state.numCardImg=(int)Singleton.Instance.dbCards[_state.numCard]["attribute"]+_state.numCard/51;
					_state.listSkill=new List<StateCard.Data>();

					StateCard.Data _data2=new StateCard.Data();
					_data2.type=(string)Singleton.Instance.dbCards[_state.numCard]["type1"];
					_data2.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub1"];
					_data2.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure1"];
					if((string)Singleton.Instance.dbCards[_state.numCard]["figure1"]!=string.Empty)_state.infoFigure.Add("#");
					_data2.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"];
					switch(_data2.type){
						case "AtkSec":
						case "SecPierc":
						case "SecHp":
							_state.infoFigure.Add("!");
							break;
					}
					if((string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"]!=string.Empty)_state.infoFigure.Add("@");
					_state.listSkill.Add(_data2);

					if((string)Singleton.Instance.dbCards[_state.numCard]["type2"]!=string.Empty){
						_state.infoFigure.Add("&");
						_data2=new StateCard.Data();
						_data2.type=(string)Singleton.Instance.dbCards[_state.numCard]["type2"];
						_data2.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub2"];
						_data2.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure2"];
						_data2.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub2"];
						_state.listSkill.Add(_data2);
					}

					if((int)Singleton.Instance.dbCards[_state.numCard]["cost"]==-1)_state.infoFigure.Add("$");

					O.N(trnViewCard.GetChild(1).GetChild(i));
				}
				break;
			case ViewMode.Curr:
				// With isViewSort the draw pile is shown in stored order; otherwise it is shuffled
				// as in Deck mode.
				if(StateCharacter.isViewSort){
					for(int i=0;i<StateCharacter.character.currCard.Count;i++){
						StateCard _state=trnViewCard.GetChild(1).GetChild(i).GetComponent<StateCard>();
						_state.numCard=StateCharacter.character.currCard[i];
						if(_state.numCard>=200){_state.isBurn=true;_state.numCard-=200;}
						_state.infoFigure=new List<string>();

						_state.nameCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.nameLanguage];
						_state.costCard=(int)Singleton.Instance.dbCards[_state.numCard]["cost"];
						_state.infoCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.infoLanguage];
						_state.typeUse=(StateCard.UseTarget)(int)Singleton.Instance.dbCards[_state.numCard]["target"];
						_state.numCardImg=(int)Singleton.Instance.dbCards[_state.numCard]["attribute"]+_state.numCard/51;
						_state.listSkill=new List<StateCard.Data>();
							
						StateCard.Data _data1=new StateCard.Data();
						_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type1"];
						_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub1"];
						_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure1"];
						if((string)Singleton.Instance.dbCards[_state.numCard]["figure1"]!=string.Empty)_state.infoFigure.Add("#");
						_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"];
						switch(_data1.type){
							case "AtkSec":
							case "SecPierc":
							case "SecHp":
								_state.infoFigure.Add("!");
								break;
						}
						if((string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"]!=string.Empty)_state.infoFigure.Add("@");
						_state.listSkill.Add(_data1);

						if((string)Singleton.Instance.dbCards[_state.numCard]["type2"]!=string.Empty){
							_state.infoFigure.Add("&");
							_data1=new StateCard.Data();
							_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type2"];
							_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub2"];
							_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure2"];
							_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub2"];
							_state.listSkill.Add(_data1);
						}

						if((int)Singleton.Instance.dbCards[_state.numCard]["cost"]==-1)_state.infoFigure.Add("$");

						O.N(trnViewCard.GetChild(1).GetChild(i));
					}
				}else{
					List<int> _listIn1=new List<int>(StateCharacter.character.currCard);
					List<int> _listOut1=new List<int>();
					while(_listIn1.Count>0){
						int _index=Random.Range(0,_listIn1.Count);
						_listOut1.Add(_listIn1[_index]);
						_listIn1.RemoveAt(_index);
					}

					for(int i=0;i<_listOut1.Count;i++){
						StateCard _state=trnViewCard.GetChild(1).GetChild(i).GetComponent<StateCard>();
						_state.numCard=_listOut1[i];
						if(_state.numCard>=200){_state.isBurn=true;_state.numCard-=200;}

						_state.infoFigure=new List<string>();

						_state.nameCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.nameLanguage];
						_state.costCard=(int)Singleton.Instance.dbCards[_state.numCard]["cost"];
						_state.infoCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.infoLanguage];
						_state.typeUse=(StateCard.UseTarget)(int)Singleton.Instance.dbCards[_state.numCard]["target"];
						_state.numCardImg=(int)Singleton.Instance.dbCards[_state.numCard]["attribute"]+_state.numCard/51;
						_state.listSkill=new List<StateCard.Data>();

						StateCard.Data _data1=new StateCard.Data();
						_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type1"];
						_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub1"];
						_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure1"];
						if((string)Singleton.Instance.dbCards[_state.numCard]["figure1"]!=string.Empty)_state.infoFigure.Add("#");
						_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"];
						switch(_data1.type){
							case "AtkSec":
							case "SecPierc":
							case "SecHp":
								_state.infoFigure.Add("!");
								break;
						}
						if((string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"]!=string.Empty)_state.infoFigure.Add("@");
						_state.listSkill.Add(_data1);

						if((string)Singleton.Instance.dbCards[_state.numCard]["type2"]!=string.Empty){
							_state.infoFigure.Add("&");
							_data1=new StateCard.Data();
							_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type2"];
							_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub2"];
							_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure2"];
							_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub2"];
							_state.listSkill.Add(_data1);
						}

						if((int)Singleton.Instance.dbCards[_state.numCard]["cost"]==-1)_state.infoFigure.Add("$");

						O.N(trnViewCard.GetChild(1).GetChild(i));
					}
				}
				break;
			// Shows the used pile in stored order.
			case ViewMode.Used:
				for(int i=0;i<StateCharacter.character.usedCard.Count;i++){
					StateCard _state=trnViewCard.GetChild(1).GetChild(i).GetComponent<StateCard>();
					_state.numCard=StateCharacter.character.usedCard[i];
					if(_state.numCard>=200){_state.isBurn=true;_state.numCard-=200;}

					_state.infoFigure=new List<string>();

					_state.nameCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.nameLanguage];
					_state.costCard=(int)Singleton.Instance.dbCards[_state.numCard]["cost"];
					_state.infoCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.infoLanguage];
					_state.typeUse=(StateCard.UseTarget)(int)Singleton.Instance.dbCards[_state.numCard]["target"];
					_state.numCardImg=(int)Singleton.Instance.dbCards[_state.numCard]["attribute"]+_state.numCard/51;
					_state.listSkill=new List<StateCard.Data>();

					StateCard.Data _data1=new StateCard.Data();
					_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type1"];
					_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub1"];
					_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure1"];
					if((string)Singleton.Instance.dbCards[_state.numCard]["figure1"]!=string.Empty)_state.infoFigure.Add("#");
					_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"];
					switch(_data1.type){
						case "AtkSec":
						case "SecPierc":
						case "SecHp":
							_state.infoFigure.Add("!");
							break;
					}
					if((string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"]!=string.Empty)_state.infoFigure.Add("@");
					_state.listSkill.Add(_data1);

					if((string)Singleton.Instance.dbCards[_state.numCard]["type2"]!=string.Empty){
						_state.infoFigure.Add("&");
						_data1=new StateCard.Data();
						_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type2"];
						_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub2"];
						_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure2"];
						_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub2"];
						_state.listSkill.Add(_data1);
					}

					if((int)Singleton.Instance.dbCards[_state.numCard]["cost"]==-1)_state.infoFigure.Add("$");

					O.N(trnViewCard.GetChild(1).GetChild(i));
				}
				break;
			// Slot i mirrors hand card i and only active hand cards are filled, so ClickViewCard
			// can find the hand card from the clicked slot's sibling index.
			case ViewMode.Throw:
				trnViewCard.GetChild(0).GetComponent<BoxCollider2D>().enabled=false;
				for(int i=0;i<StateCharacter.character.trnCards.childCount;i++){
					if(StateCharacter.character.trnCards.GetChild(i).gameObject.activeInHierarchy){
						StateCard _state=trnViewCard.GetChild(1).GetChild(i).GetComponent<StateCard>();
						_state.numCard=StateCharacter.character.trnCards.GetChild(i).GetComponent<StateCard>().numCard;
						if(_state.numCard>=200){_state.isBurn=true;_state.numCard-=200;}

						_state.infoFigure=new List<string>();

						_state.nameCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.nameLanguage];
						_state.costCard=(int)Singleton.Instance.dbCards[_state.numCard]["cost"];
						_state.infoCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.infoLanguage];
						_state.typeUse=(StateCard.UseTarget)(int)Singleton.Instance.dbCards[_state.numCard]["target"];
						_state.numCardImg=(int)Singleton.Instance.dbCards[_state.numCard]["attribute"]+_state.numCard/51;
						_state.listSkill=new List<StateCard.Data>();

						StateCard.Data _data1=new StateCard.Data();
						_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type1"];
						_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub1"];
						_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure1"];
						if((string)Singleton.Instance.dbCards[_state.numCard]["figure1"]!=string.Empty)_state.infoFigure.Add("#");
						_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"];
						switch(_data1.type){
							case "AtkSec":
							case "SecPierc":
							case "SecHp":
								_state.infoFigure.Add("!");
								break;
						}
						if((string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"]!=string.Empty)_state.infoFigure.Add("@");
						_state.listSkill.Add(_data1);

						if((string)Singleton.Instance.dbCards[_state.numCard]["type2"]!=string.Empty){
							_state.infoFigure.Add("&");
							_data1=new StateCard.Data();
							_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type2"];
							_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub2"];
							_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure2"];
							_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub2"];
							_state.listSkill.Add(_data1);
						}

						if((int)Singleton.Instance.dbCards[_state.numCard]["cost"]==-1)_state.infoFigure.Add("$");
						O.N(trnViewCard.GetChild(1).GetChild(i));
					}
				}
				break;
		}

		// The scroll area goes back to position (0,100) with a zero clip offset so each opening
		// starts at the top.
		O.N(trnViewCard);
		trnViewCard.GetChild(1).localPosition=new Vector3(0,100);
		trnViewCard.GetChild(1).GetComponent<UIPanel>().clipOffset=new Vector2(0,0);
	}

	/// <summary>
	/// Handles a pick in the view panel. In Throw mode the picked hand card is discarded into
	/// usedCard; in Deck mode the picked card goes into the first free hand slot and one copy
	/// leaves the piles. Each pick lowers cntThrow, and at zero the view closes, its collider
	/// returns and the hand is sorted.
	/// </summary>
	public void ClickViewCard(){
		switch(viewMode){
			case ViewMode.Throw:
				// The hand card at the same sibling index as the clicked view slot gets an O.FF
				// call, relying on the slot mapping set up in Throw mode.
				O.FF(StateCharacter.character.trnCards.GetChild(ButtonClick.currentObj.transform.GetSiblingIndex()));
				O.FF(ButtonClick.currentObj);
				StateCharacter.character.usedCard.Add(ButtonClick.currentObj.transform.GetComponent<StateCard>().numCard);
				cntThrow--;
				if(cntThrow<=0){
					O.FF(trnViewCard);
					trnViewCard.GetChild(0).GetComponent<BoxCollider2D>().enabled=true;
					O.FF(StateCharacter.character.trnFrize);
					StateCharacter.character.SortCard();
				}
				break;
			case ViewMode.Deck:
				// Only the first inactive hand slot is filled; if none is free the card is not
				// placed, but the pick still counts down.
				for(int i=0;i<StateCharacter.character.trnCards.childCount;i++){
					if(!StateCharacter.character.trnCards.GetChild(i).gameObject.activeInHierarchy){
						StateCard _state=StateCharacter.character.trnCards.GetChild(i).GetComponent<StateCard>();
						_state.numCard=ButtonClick.currentObj.GetComponent<StateCard>().numCard;
						if(_state.numCard>=200){_state.isBurn=true;_state.numCard-=200;}
						_state.infoFigure=new List<string>();

						_state.nameCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.nameLanguage];
						_state.costCard=(int)Singleton.Instance.dbCards[_state.numCard]["cost"];
						_state.infoCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.infoLanguage];
						_state.typeUse=(StateCard.UseTarget)(int)Singleton.Instance.dbCards[_state.numCard]["target"];
						_state.numCardImg=(int)Singleton.Instance.dbCards[_state.numCard]["attribute"]+_state.numCard/51;
						_state.listSkill=new List<StateCard.Data>();

						StateCard.Data _data1=new StateCard.Data();
						_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type1"];
						_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub1"];
						_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure1"];
						if((string)Singleton.Instance.dbCards[_state.numCard]["figure1"]!=string.Empty)_state.infoFigure.Add("#");
						_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"];
						switch(_data1.type){
							case "AtkSec":
							case "SecPierc":
							case "SecHp":
								_state.infoFigure.Add("!");
								break;
						}
						if((string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"]!=string.Empty)_state.infoFigure.Add("@");
						_state.listSkill.Add(_data1);

						if((string)Singleton.Instance.dbCards[_state.numCard]["type2"]!=string.Empty){
							_state.infoFigure.Add("&");
							_data1=new StateCard.Data();
							_data1.type=(string)Singleton.Instance.dbCards[_state.numCard]["type2"];
							_data1.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub2"];
							_data1.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure2"];
							_data1.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub2"];
							_state.listSkill.Add(_data1);
						}

						if((int)Singleton.Instance.dbCards[_state.numCard]["cost"]==-1)_state.infoFigure.Add("$");

						O.N(StateCharacter.character.trnCards.GetChild(i));
						// One copy is removed, searched first in currCard and then in usedCard.
						// Comparing with %200 lets a burn entry such as 215 match the shown card
						// 15.
						bool _isCheck=false;
						for(int j=0;j<StateCharacter.character.currCard.Count;j++){
							if(StateCharacter.character.currCard[j]%200==_state.numCard){
								StateCharacter.character.currCard.RemoveAt(j);
								_isCheck=true;
								break;
							}
						}
						if(!_isCheck)
							for(int j=0;j<StateCharacter.character.usedCard.Count;j++){
								if(StateCharacter.character.usedCard[j]%200==_state.numCard){
									StateCharacter.character.usedCard.RemoveAt(j);
									break;
								}
							}
						StateCharacter.character.SetCardCount();
						break;
					}
				}
				O.FF(ButtonClick.currentObj);
				cntThrow--;
				if(cntThrow<=0){
					O.FF(trnViewCard);
					trnViewCard.GetChild(0).GetComponent<BoxCollider2D>().enabled=true;
					O.FF(StateCharacter.character.trnFrize);
					StateCharacter.character.SortCard();
				}
				break;
		}
		
	}

	/// <summary>
	/// Four entry points for view buttons: draw pile, draw pile pick, hand discard and used pile.
	/// </summary>
	public void ClickDeckView(){
		SetViewCard(ViewMode.Curr);
	}
	public void ClickDeckView1(){
		SetViewCard(ViewMode.Deck);
	}
	public void ClickDeckView2(){
		SetViewCard(ViewMode.Throw);
	}
	public void ClickDeckView3(){
		SetViewCard(ViewMode.Used);
	}
	public enum ViewMode{
		Deck,Curr,Used,Throw
	}

	/// <summary>
	/// Stops a pending WaitDeadCheck so it cannot call NextBattle while the object is off.
	/// </summary>
	public void OnDisable(){
		StopCoroutine("WaitDeadCheck");
	}

	/// <summary>
	/// Gives buff 126 with count cnt to the first active monster whose index is not num; if no
	/// other monster is active nothing is added.
	/// </summary>
	public void MovePosRelic(int cnt,int num){
		Debug.Log("MovePos");
		Debug.Log(cnt);
		Debug.Log(num);
		for(int i=0;i<trnMonsters.childCount;i++){
			if(trnMonsters.GetChild(i).gameObject.activeInHierarchy&&i!=num){
				Debug.Log(i);
				StartCoroutine(trnMonsters.GetChild(i).GetComponent<StateMonster>().AddBuff(126,cnt));
				break;
			}
		}
	}

	/// <summary>
	/// Ending the turn is allowed only while at least one active monster still has HP above 0 and
	/// it is the player's turn.
	/// </summary>
	public void ClickEndTurnButton(){
		canEndTurn=false;
		for(int i=0;i<trnMonsters.childCount;i++){
			if(trnMonsters.GetChild(i).gameObject.activeInHierarchy
			&&trnMonsters.GetChild(i).GetComponent<StateMonster>().currHP>0){
				canEndTurn=true;
			}
		}
		if(canEndTurn){
			if(isCharacterTurn)EndTurn();
		}
	}

	/// <summary>
	/// Starts the character's StartTurn coroutine directly, without the banner or delay of SetTurn.
	/// </summary>
	public void StartTurn(){
		StartCoroutine(trnCharacter.GetComponent<StateCharacter>().StartTurn());
	}

	/// <summary>
	/// Leaving the player's turn also starts ThrowCards; either way SetTurn runs next to hand
	/// control to the other side.
	/// </summary>
	public void EndTurn(){
		if(isCharacterTurn){
			isCharacterTurn=false;
			StartCoroutine(trnCharacter.GetComponent<StateCharacter>().ThrowCards());
		}else{
			isCharacterTurn=true;
		}
		StartCoroutine(SetTurn());
	}

	/// <summary>
	/// Locks all three reward cards, resets the rotation of the two not chosen, and saves the
	/// chosen card as owned with its count raised by one before moving on.
	/// </summary>
	public void AddChallengeReward(){
		SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Pickup1);
		for(int i=0;i<3;i++){
			trnChallengeReward.GetChild(0).GetChild(i).GetComponent<BoxCollider2D>().enabled=false;
			if(i!=ButtonClick.currentObj.transform.GetSiblingIndex()){
				trnChallengeReward.GetChild(0).GetChild(i).GetComponent<TweenRotation>().ResetToBeginning();
			}
		}
		Singleton.Instance.savCards[ButtonClick.currentObj.GetComponent<StateCard>().numCard]=true;
		Singleton.Instance.savCountCards[ButtonClick.currentObj.GetComponent<StateCard>().numCard]++;
		Singleton.Instance.SaveDecksNCards();
		isWait=true;
		StartCoroutine(NextChallenge());
	}

	/// <summary>
	/// Deals three random reward cards: below 5 out of 100 gives a card from 102 to 151, below 15 a
	/// card from 51 to 101, else one from 0 to 50, so the odds are 5%, 10% and 85%. The same card
	/// can come up more than once.
	/// </summary>
	private IEnumerator SetChallengeReward(){
		for(int i=0;i<3;i++){
			StateCard _state=trnChallengeReward.GetChild(0).GetChild(i).GetComponent<StateCard>();
			_state.infoFigure=new List<string>();

			int _rate=Random.Range(0,100);
			if(_rate<5){
				_state.numCard=Random.Range(102,152);
			}else if(_rate<15){
				_state.numCard=Random.Range(51,102);
			}else{
				_state.numCard=Random.Range(0,51);
			}

			_state.nameCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.nameLanguage];
			_state.infoCard=(string)Singleton.Instance.dbCards[_state.numCard][SetLanguage.infoLanguage];
			_state.typeUse=(StateCard.UseTarget)(int)Singleton.Instance.dbCards[_state.numCard]["target"];
			_state.numCardImg=(int)Singleton.Instance.dbCards[_state.numCard]["attribute"]+_state.numCard/51;
			_state.listSkill=new List<StateCard.Data>();

			StateCard.Data _data0=new StateCard.Data();
			_data0.type=(string)Singleton.Instance.dbCards[_state.numCard]["type1"];
			_data0.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub1"];
			_data0.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure1"];
			if((string)Singleton.Instance.dbCards[_state.numCard]["figure1"]!=string.Empty)_state.infoFigure.Add("#");
			_data0.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"];
			switch(_data0.type){
				case "AtkSec":
				case "SecPierc":
				case "SecHp":
					_state.infoFigure.Add("!");
					break;
			}
			if((string)Singleton.Instance.dbCards[_state.numCard]["figure_sub1"]!=string.Empty)_state.infoFigure.Add("@");
			_state.listSkill.Add(_data0);

			if((string)Singleton.Instance.dbCards[_state.numCard]["type2"]!=string.Empty){
				_state.infoFigure.Add("&");
				_data0=new StateCard.Data();
				_data0.type=(string)Singleton.Instance.dbCards[_state.numCard]["type2"];
				_data0.typeSub=(string)Singleton.Instance.dbCards[_state.numCard]["type_sub2"];
				_data0.figure=(string)Singleton.Instance.dbCards[_state.numCard]["figure2"];
				_data0.figureSub=(string)Singleton.Instance.dbCards[_state.numCard]["figure_sub2"];
				_state.listSkill.Add(_data0);
			}

			_state.costCard=(int)Singleton.Instance.dbCards[_state.numCard]["cost"];
			if((int)Singleton.Instance.dbCards[_state.numCard]["cost"]==-1)_state.infoFigure.Add("$");

			_state.SetCard();
		}

		// Flip tweens and colliders are only turned on after all three cards are filled, so
		// nothing can be picked half-built.
		for(int i=0;i<3;i++){
			trnChallengeReward.GetChild(0).GetChild(i).GetComponent<TweenRotation>().PlayForward();
			trnChallengeReward.GetChild(0).GetChild(i).GetComponent<BoxCollider2D>().enabled=true;
		}

		yield return null;
	}

	/// <summary>
	/// Advances the challenge: ChallengeStage goes up by one, BestStage is raised if passed, and
	/// the current HP is saved to ChallengeHP. Armor is cleared before ButtonClick.OnEnable and
	/// this class's OnEnable rebuild the next stage.
	/// </summary>
	private IEnumerator NextChallenge(){
		if(isWait)yield return new WaitForSeconds(1f);
		isWait=false;
		O.FF(trnChallengeReward);

		PlayerPrefs.SetInt("ChallengeStage",PlayerPrefs.GetInt("ChallengeStage")+1);
		if(PlayerPrefs.GetInt("ChallengeStage")>PlayerPrefs.GetInt("BestStage",0)){
			PlayerPrefs.SetInt("BestStage",PlayerPrefs.GetInt("ChallengeStage"));
		}
		PlayerPrefs.SetInt("ChallengeHP",StateCharacter.currHP);
		StateCharacter.character.currArmor=0;
		GetComponent<ButtonClick>().OnEnable();
		OnEnable();
	}

	/// <summary>
	/// Called after every won fight. Challenge mode offers the card reward only when the stage just
	/// cleared is a multiple of 5, since ChallengeStage is raised later in NextChallenge. Stage
	/// mode plays the next-fight or end tween and lowers cntBattle.
	/// </summary>
	public void NextBattle(){
		if(Singleton.Instance.currStage==-1){
			O.FF(objBattleUI);
			if(PlayerPrefs.GetInt("ChallengeStage")%5==0){
				O.N(trnChallengeReward);
				StartCoroutine("SetChallengeReward");
			}else{
				StartCoroutine(NextChallenge());
			}
			return;
		}

		O.FF(objBattleUI);
		if(cntBattle==2)twnNextBattle.PlayForward();
		else twnBattleEnd.PlayForward();
		// After a normal fight the third background layer switches to the imgBacground4 image for
		// the act.
		if(!isBoss)trnBackground.GetChild(2).GetComponent<UI2DSprite>().sprite2D=imgBacground4[(int)Singleton.Instance.dbStage[numStage]["act"]-1];
		// A normal stage goes 2 to 1 and loads the second fight; a boss stage goes 1 to 0 and pays
		// out. Data is saved in both cases.
		cntBattle--;
		if(cntBattle>0){
			MoveCharcter();
		}else{
			GetReward();
			O.FF(objBattleUI);
			StartCoroutine("EndBattle");
		}
		Singleton.Instance.SaveData();
	}

	/// <summary>
	/// Shows the end screen. Stage 35 hides the third button child; after 2 seconds a first clear
	/// (currStage equal to maxStage) raises maxStage and shows the memory reward, while a replay
	/// only shows the win panel.
	/// </summary>
	private IEnumerator EndBattle(){
		O.N(btnNormal);
		O.FF(btnEpilogue);
		if(Singleton.Instance.currStage==35){
			O.FF(btnNormal.GetChild(2));
		}else{
			O.N(btnNormal.GetChild(2));
		}
		yield return new WaitForSeconds(2f);
		if(Singleton.Instance.currStage==Singleton.Instance.maxStage){
			// Clearing stage 35 the first time shows the epilogue button instead of the normal
			// ones.
			if(Singleton.Instance.currStage==35){
				PlayerPrefs.SetInt("Qunique"+2,PlayerPrefs.GetInt("Qunique"+2)+1);
				PlayerPrefs.SetInt("Qunique"+1,PlayerPrefs.GetInt("Qunique"+1)+1);
				PlayerPrefs.SetInt("MaxStage",Singleton.Instance.maxStage);
				Singleton.Instance.maxStage++;
				O.FF(btnNormal);
				O.N(btnEpilogue);
				O.N(objWinUI);
			}else{
				PlayerPrefs.SetInt("Qunique"+2,PlayerPrefs.GetInt("Qunique"+2)+1);
				Singleton.Instance.imgMemory_a.GetComponent<BoxCollider2D>().enabled=false;
				Singleton.Instance.maxStage++;
				PlayerPrefs.SetInt("MaxStage",Singleton.Instance.maxStage);
				switch(Singleton.Instance.currLanguage){
					case Singleton.Language.English:
						txtMemory.text="Get "+Singleton.Instance.dbStage[numStage][SetLanguage.memoryLanguage];
						break;
					case Singleton.Language.Korean:
						txtMemory.text=Singleton.Instance.dbStage[numStage][SetLanguage.memoryLanguage]+" 획득";
						break;
				}
				// Boss stages other than 35 also grant an angel: stage 10 gives currStage/5=2, the
				// patience text, and sets savCountAngel to 3.
				if(Singleton.Instance.currStage%5==0&&Singleton.Instance.currStage!=35){
					PlayerPrefs.SetInt("Qunique"+1,PlayerPrefs.GetInt("Qunique"+1)+1);
					PlayerPrefs.SetInt("Qunique"+3,PlayerPrefs.GetInt("Qunique"+3)+1);
					switch(Singleton.Instance.currLanguage){
						case Singleton.Language.English:
							switch(Singleton.Instance.currStage/5){
								case 1:
									txtMemory2.text="Get kindness of angel";
									break;
								case 2:
									txtMemory2.text="Get patience of angel";
									break;
								case 3:
									txtMemory2.text="Get diligence of angel";
									break;
								case 4:
									txtMemory2.text="Get charity of angel";
									break;
								case 5:
									txtMemory2.text="Get humility of angel";
									break;
								case 6:
									txtMemory2.text="Get chastity of angel";
									break;
							}
							break;
						case Singleton.Language.Korean:
							switch(Singleton.Instance.currStage/5){
								case 1:
									txtMemory2.text="친절의 천사 획득";
									break;
								case 2:
									txtMemory2.text="인내의 천사 획득";
									break;
								case 3:
									txtMemory2.text="근면의 천사 획득";
									break;
								case 4:
									txtMemory2.text="자선의 천사 획득";
									break;
								case 5:
									txtMemory2.text="겸손의 천사 획득";
									break;
								case 6:
									txtMemory2.text="순결의 천사 획득";
									break;
							}
							break;
					}
					Singleton.Instance.savCountAngel=Singleton.Instance.currStage/5+1;
					PlayerPrefs.SetInt("AngelCount",Singleton.Instance.savCountAngel);
					O.N(objMemoryCore);
				}else{
					O.N(objMemoryGeneral);
				}
			}
		}else{
			O.N(objWinUI);
		}
	}

	/// <summary>
	/// Opens the memory of the stage just played as a zero-based index (stage 7 opens memory 6) and
	/// flags a boss clear for stage numbers divisible by 5.
	/// </summary>
	public void ClickMemory(){
		isFirstBossClear=false;
		Singleton.Instance.numMemory=Singleton.Instance.currStage-1;
		Singleton.Instance.ViewMemory();
		if(Singleton.Instance.currStage%5==0)isFirstBossClear=true;
		O.FF(objMemoryCore);
		O.FF(objMemoryGeneral);
	}

	/// <summary>
	/// Plays the act upgrade scene with fades: lobby children 0 to 6 and the six children of child
	/// 7 get O.FF calls, then act views switch from (maxStage-2)/5 to (maxStage-1)/5. With maxStage
	/// 11 that goes from 1 to 2 and child 7's entry 1 gets an O.N call.
	/// </summary>
	public IEnumerator Upgrade(){
		O.N(eftUpgrade);
		yield return new WaitForSeconds(1.5f);
		Singleton.Instance.drcFade2.PlayForward();
		yield return new WaitForSeconds(.6f);
		eftUpgrade.GetComponent<ButtonClick>().OnClick();
		Singleton.Instance.drcFade2.PlayReverse();
		yield return new WaitForSeconds(3f);
		Singleton.Instance.drcFade2.PlayForward();
		yield return new WaitForSeconds(.4f);
		for(int i=0;i<6;i++){
			O.FF(scnLobby.GetChild(7).GetChild(i));
		}
		for(int i=0;i<7;i++){
			O.FF(scnLobby.GetChild(i));
		}
		O.N(scnLobby);
		O.FF(eftUpgrade);
		Singleton.Instance.drcFade2.PlayReverse();
		O.N(scnLobby.GetChild((Singleton.Instance.maxStage-2)/5));
		yield return new WaitForSeconds(1f);
		Singleton.Instance.drcFade2.PlayForward();
		yield return new WaitForSeconds(.3f);
		O.FF(scnLobby.GetChild((Singleton.Instance.maxStage-2)/5));
		O.N(scnLobby.GetChild((Singleton.Instance.maxStage-1)/5));
		Singleton.Instance.drcFade2.PlayReverse();
		yield return new WaitForSeconds(.3f);
		O.N(scnLobby.GetChild(7).GetChild((Singleton.Instance.maxStage-1)/5-1));
		yield return new WaitForSeconds(1.5f);
		scnLobby.GetChild(7).GetComponent<ButtonClick>().OnClick();
	}

	/// <summary>
	/// Fills the detail panel for a monster or the character: image, HP, armor, one entry per buff
	/// and, for monsters only, the next pattern.
	/// </summary>
	public void OnInfo(Transform trnImage,bool isMonster){
		if(isMonster){
			O.FF(trnInfo.GetChild(0).GetChild(0));
			// The image copy is placed at the tapped image and moved up 50 units, and takes its
			// sprite and size.
			trnInfo.GetChild(0).position=trnImage.position;
			trnInfo.GetChild(0).localPosition+=new Vector3(0,50);
			trnInfo.GetChild(0).GetComponent<UI2DSprite>().sprite2D=trnImage.GetComponent<UI2DSprite>().sprite2D;
			trnInfo.GetChild(0).GetComponent<UI2DSprite>().width=trnImage.GetComponent<UI2DSprite>().width;
			trnInfo.GetChild(0).GetComponent<UI2DSprite>().height=trnImage.GetComponent<UI2DSprite>().height;
			trnInfo.GetChild(0).GetChild(1).GetComponent<UI2DSprite>().width=trnImage.GetComponent<UI2DSprite>().width;
			trnInfo.GetChild(0).GetChild(1).GetComponent<UI2DSprite>().height=trnImage.GetComponent<UI2DSprite>().height;
			trnInfo.GetChild(0).GetChild(2).GetComponent<UI2DSprite>().width=trnImage.GetComponent<UI2DSprite>().width;
			trnInfo.GetChild(0).GetChild(2).GetComponent<UI2DSprite>().height=trnImage.GetComponent<UI2DSprite>().height;
			trnInfo.GetChild(1).localPosition=new Vector3(-250,0);
			// The StateMonster sits two levels above the tapped sprite, matching the slot layout
			// used when loading monsters.
			StateMonster _state=trnImage.parent.parent.GetComponent<StateMonster>();
			trnInfo.GetChild(1).GetChild(0).GetComponent<UILabel>().text=_state.currHP+"/"+_state.maxHP;
			if(_state.currArmor>0){
				trnInfo.GetChild(1).GetChild(1).GetComponent<UILabel>().text=_state.currArmor.ToString();
				O.N(trnInfo.GetChild(1).GetChild(1));
			}else{
				O.FF(trnInfo.GetChild(1).GetChild(1));
			}
			for(int i=0;i<trnInfo.GetChild(1).GetChild(2).childCount;i++){
				if(_state.listBuff.Count>i){
					O.N(trnInfo.GetChild(1).GetChild(2).GetChild(i));
					// Buff ids start at 100, so buff 126 uses image and table row 26; panel
					// entries past the buff count get O.FF calls.
					trnInfo.GetChild(1).GetChild(2).GetChild(i).GetComponent<UI2DSprite>().sprite2D=BattleData.Instance.imgBuff[_state.listBuff[i]-100];
					trnInfo.GetChild(1).GetChild(2).GetChild(i).GetChild(0).GetComponent<UILabel>().text=_state.listBuffcnt[i].ToString();
					trnInfo.GetChild(1).GetChild(2).GetChild(i).GetChild(1).GetComponent<UILabel>().text=(string)Singleton.Instance.dbBuff[_state.listBuff[i]-100][SetLanguage.infoLanguage];
					trnInfo.GetChild(1).GetChild(2).GetChild(i).GetChild(2).GetComponent<UILabel>().text=(string)Singleton.Instance.dbBuff[_state.listBuff[i]-100][SetLanguage.nameLanguage];
				}else{
					O.FF(trnInfo.GetChild(1).GetChild(2).GetChild(i));
				}
			}
			O.N(trnInfo.GetChild(1).GetChild(3));
			// While the character is blind the pattern icon is entry 9 and the text reads as
			// unknown.
			if(StateCharacter.isBlind){
				trnInfo.GetChild(1).GetChild(3).GetComponent<UI2DSprite>().sprite2D=imgMonsterPattern[9];
				switch(Singleton.Instance.currLanguage){
					case Singleton.Language.English:
						trnInfo.GetChild(1).GetChild(3).GetChild(0).GetComponent<UILabel>().text="Unknown";
						break;
					case Singleton.Language.Korean:
						trnInfo.GetChild(1).GetChild(3).GetChild(0).GetComponent<UILabel>().text="알 수 없습니다.";
						break;
				}
			}else{
				trnInfo.GetChild(1).GetChild(3).GetComponent<UI2DSprite>().sprite2D=imgMonsterPattern[_state.nowPattern];
				switch(Singleton.Instance.currLanguage){
					case Singleton.Language.English:
						// Only patterns 0 and 1 write text; for the others the label keeps its
						// previous content.
						switch(_state.nowPattern){
							case 0:
								trnInfo.GetChild(1).GetChild(3).GetChild(0).GetComponent<UILabel>().text="It will attack that number of times in the turn of sin.";
								break;
							case 1:
								trnInfo.GetChild(1).GetChild(3).GetChild(0).GetComponent<UILabel>().text="It will defend in turn of sin.";
								break;
							case 2:
								break;
							case 3:
								break;
							case 4:
								break;
							case 5:
								break;
							case 6:
								break;
							case 7:
								break;
							case 8:
								break;
						}
						break;
					case Singleton.Language.Korean:
						switch(_state.nowPattern){
							case 0:
								trnInfo.GetChild(1).GetChild(3).GetChild(0).GetComponent<UILabel>().text="자신의 차례에 해당 수치만큼 공격합니다.";
								break;
							case 1:
								trnInfo.GetChild(1).GetChild(3).GetChild(0).GetComponent<UILabel>().text="자신의 차례에 방어합니다.";
								break;
							case 2:
								break;
							case 3:
								break;
							case 4:
								break;
							case 5:
								break;
							case 6:
								break;
							case 7:
								break;
							case 8:
								break;
						}
						break;
				}
			}
		}else{
			// The character view uses a fixed position, no copied sprite and 256 by 256 frames,
			// reads HP from the static StateCharacter fields, and hides the pattern entry.
			trnInfo.GetChild(0).localPosition=new Vector3(-448,89);
			trnInfo.GetChild(0).GetComponent<UI2DSprite>().sprite2D=null;
			O.N(trnInfo.GetChild(0).GetChild(0));
			trnInfo.GetChild(1).localPosition=new Vector3(0,0);
			StateCharacter _state=trnImage.parent.GetComponent<StateCharacter>();
			trnInfo.GetChild(0).GetChild(1).GetComponent<UI2DSprite>().width=256;
			trnInfo.GetChild(0).GetChild(1).GetComponent<UI2DSprite>().height=256;
			trnInfo.GetChild(0).GetChild(2).GetComponent<UI2DSprite>().width=256;
			trnInfo.GetChild(0).GetChild(2).GetComponent<UI2DSprite>().height=256;
			trnInfo.GetChild(1).GetChild(0).GetComponent<UILabel>().text=StateCharacter.currHP+"/"+StateCharacter.maxHp;
			if(_state.currArmor>0){
				trnInfo.GetChild(1).GetChild(1).GetComponent<UILabel>().text=_state.currArmor.ToString();
				O.N(trnInfo.GetChild(1).GetChild(1));
			}else{
				O.FF(trnInfo.GetChild(1).GetChild(1));
			}
			for(int i=0;i<trnInfo.GetChild(1).GetChild(2).childCount;i++){
				if(_state.listBuff.Count>i){
					O.N(trnInfo.GetChild(1).GetChild(2).GetChild(i));
					trnInfo.GetChild(1).GetChild(2).GetChild(i).GetComponent<UI2DSprite>().sprite2D=BattleData.Instance.imgBuff[_state.listBuff[i]-100];
					trnInfo.GetChild(1).GetChild(2).GetChild(i).GetChild(0).GetComponent<UILabel>().text=_state.listBuffcnt[i].ToString();
					trnInfo.GetChild(1).GetChild(2).GetChild(i).GetChild(1).GetComponent<UILabel>().text=(string)Singleton.Instance.dbBuff[_state.listBuff[i]-100][SetLanguage.infoLanguage];
					trnInfo.GetChild(1).GetChild(2).GetChild(i).GetChild(2).GetComponent<UILabel>().text=(string)Singleton.Instance.dbBuff[_state.listBuff[i]-100][SetLanguage.nameLanguage];
				}else{
					O.FF(trnInfo.GetChild(1).GetChild(2).GetChild(i));
				}
			}
			O.FF(trnInfo.GetChild(1).GetChild(3));
		}
		O.N(trnInfo);
	}
}
