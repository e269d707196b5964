/*
 * Runs one enemy in a turn-based battle. It keeps HP, armor, attack and defence values, a list of
 * buffs with stack counts, and a queue of action patterns, and shows them on child widgets that
 * Awake finds by fixed child index. OnEnable resets the state, merges fixed buffs and relic buffs,
 * and draws the first pattern. Turns pass from sibling to sibling: StartTurn runs ActionPattern,
 * and EndTurn starts the next active monster or hands control back to the battle manager. Damaged
 * takes armor first unless a pierce hit fires, and at zero HP Dead grants rewards or challenge
 * score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StateMonster : MonoBehaviour {

	UI2DSprite imgHP;
	UILabel txtHP;

	/// <summary>
	/// Parallel lists: the count at index i belongs to the buff id at index i. Buff ids start at
	/// 100, and buff tables are indexed by id - 100.
	/// </summary>
	public List<int> listBuff;
	public List<int> listBuffcnt;

	/// <summary>
	/// Buffs set before the monster is enabled. AddFixBuff moves them into the live lists and then
	/// empties these lists.
	/// </summary>
	public List<int> listFixBuff;
	public List<int> listFixBuffcnt;

	/// <summary>
	/// listPattern is the random pool. listFixPattern is a queue that SetNextPattern consumes from
	/// the front before it uses the pool.
	/// </summary>
	public List<int> listPattern;
	public List<int> listFixPattern;

	public int currHP;
	public int maxHP;

	public int baseAtk;
	int buffAtk;
	public int baseDef;
	int buffDef;

	UILabel txtArmor;
	public int currArmor;
	public bool isPiercDamage = false; // 관통 damage 유무

	UI2DSprite imgPattern;
	UILabel txtAtkFigure;
	public int nowPattern;

	/// <summary>
	/// Floating labels taken from children 2 to 6 of the HP bar. Slot 0 shows HP damage, 2 armor
	/// loss, 3 a buff name and 4 a debuff name.
	/// </summary>
	Transform[] trnTextEffect = new Transform[5];

	/// <summary>
	/// Shows HP as text and as a fill ratio, for example 30 of 120 gives "30/120" and a fill of
	/// 0.25.
	/// </summary>
	public void SetHP(){
		txtHP.text = currHP + "/" + maxHP;
		imgHP.fillAmount = (float)currHP / maxHP;
	}

	void OnClick () {
		Singleton.Instance.mngBattle.OnInfo(transform.GetChild(0).GetChild(0),true);
	}
	Transform trnBuff;

	/// <summary>
	/// Depends on a fixed child order: 1 is the HP bar with its label at child 0, 2 the armor
	/// label, 3 the buff icon row and 4 the pattern icon with its figure label. Awake runs before
	/// OnEnable, so these references are ready when OnEnable resets the widgets.
	/// </summary>
	public void Awake() {
		imgHP = transform.GetChild(1).GetComponent<UI2DSprite>();
		txtHP = transform.GetChild(1).GetChild(0).GetComponent<UILabel>();
		txtArmor = transform.GetChild(2).GetComponent<UILabel>();
		imgPattern = transform.GetChild(4).GetComponent<UI2DSprite>();
		txtAtkFigure = transform.GetChild(4).GetChild(0).GetComponent<UILabel>();

		trnBuff = transform.GetChild(3);

		for(int i=0;i<trnTextEffect.Length;i++){
			trnTextEffect[i] = transform.GetChild(1).GetChild(i+2);
		}
	}
	/// <summary>
	/// Runs on each activation, so a reused monster object starts fresh: HP refilled, armor zero,
	/// buff lists rebuilt and leftover floating text cleared.
	/// </summary>
	public void OnEnable () {
		for(int i=0;i<trnTextEffect.Length;i++){
			trnTextEffect[i].GetComponent<UILabel>().text = null;
		}

		isPiercDamage = false;
		listBuff = new List<int>();
		listBuffcnt = new List<int>();
		currHP = maxHP;
		currArmor = 0;
		ViewHP();

		SetArmor();
		// AddFixBuff appends into the lists created just above, so it must come after them. The
		// pattern is drawn last so the intent icon reflects the reset state.
		AddFixBuff();
		SetBuff();
		SetNextPattern();
	}
	void ViewHP(){
		txtHP.text = currHP + "/" + maxHP;
		imgHP.fillAmount = (float)currHP / maxHP;
	}
	void SetArmor(){
		if(currArmor > 0){
			O.N(txtArmor.gameObject);
			txtArmor.text = currArmor.ToString();
		} else {
			O.FF(txtArmor.gameObject);
		}
	}
	/// <summary>
	/// The armor label is refreshed every frame, which is why Damaged, AddDefence and StartTurn
	/// change currArmor without calling SetArmor.
	/// </summary>
	void Update () {
		SetArmor();
	}

	void AddFixBuff () {
		for(int i=0;i<listFixBuff.Count;i++){
			listBuff.Add(listFixBuff[i]);
			listBuffcnt.Add(listFixBuffcnt[i]);
		}
		listFixBuff = new List<int>();
		listFixBuffcnt = new List<int>();
		//각성유물
		for(int i=0;i<Singleton.Instance.savEquipRelic.Count;i++){
			switch(Singleton.Instance.savEquipRelic[i]){
				case 3 :
					// Integer Random.Range excludes its upper bound, so the id is 104 or 105.
					// Relic 3 gives a count of 5 to 9, and relic 29 gives 1 to 4.
					listBuff.Add(Random.Range(104,106));
					listBuffcnt.Add(Random.Range(5,10));
					break;
				case 29 :
					listBuff.Add(Random.Range(104,106));
					listBuffcnt.Add(Random.Range(1,5));
					break;
			}
		}

		SetBuff();
	}

	/// <summary>
	/// Stacks onto an existing entry, so id 104 at 3 plus cnt 2 becomes 5. Otherwise it adds a new
	/// entry. The dbBuff row num - 100 gives the name in the current language column. Type "buff"
	/// uses slot 3 and the Buff1 sound, and any other type uses slot 4 and DeBuff1. This is a
	/// coroutine, so callers must start it; the label clears after 2 seconds.
	/// </summary>
	public IEnumerator AddBuff(int num,int cnt){
		bool isNew = true;
		for(int i=0;i<listBuff.Count;i++){
			if(listBuff[i] == num){
				listBuffcnt[i] += cnt;
				isNew = false;
				break;
			}
		}
		if(isNew){
			listBuff.Add(num);
			listBuffcnt.Add(cnt);
		}

		SetBuff();

		if((string)Singleton.Instance.dbBuff[num - 100]["type"] == "buff"){
			trnTextEffect[3].GetComponent<UILabel>().text = (string)Singleton.Instance.dbBuff[num - 100][SetLanguage.nameLanguage];
			trnTextEffect[3].GetComponent<TweenScale>().ResetToBeginning();
			trnTextEffect[3].GetComponent<TweenScale>().PlayForward();

			SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Buff1);
			yield return new WaitForSeconds(2);
			trnTextEffect[3].GetComponent<UILabel>().text = null;
		} else {
			trnTextEffect[4].GetComponent<UILabel>().text = (string)Singleton.Instance.dbBuff[num - 100][SetLanguage.nameLanguage];
			trnTextEffect[4].GetComponent<TweenScale>().ResetToBeginning();
			trnTextEffect[4].GetComponent<TweenScale>().PlayForward();

			SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.DeBuff1);
			yield return new WaitForSeconds(2);
			trnTextEffect[4].GetComponent<UILabel>().text = null;
		}
		
		SetBuff();
	}
	/// <summary>
	/// Hides every icon slot, then fills slot i from entry i, so trnBuff needs at least as many
	/// children as there are buffs. The "#####" format turns a count of 0 into an empty string.
	/// </summary>
	public void SetBuff(){
		for(int i=0;i<trnBuff.childCount;i++){
			O.FF(trnBuff.GetChild(i));
		}
		for(int i=0;i<listBuff.Count;i++){
			trnBuff.GetChild(i).GetComponent<UI2DSprite>().sprite2D = BattleData.Instance.imgBuff[listBuff[i] - 100];
			trnBuff.GetChild(i).GetChild(0).GetComponent<UILabel>().text = listBuffcnt[i].ToString("#####");
			O.N(trnBuff.GetChild(i));
		}
	}
	/// <summary>
	/// Plays hit feedback, then counts hits in the shared StateCharacter.cntAtk. This happens only
	/// for the first equipped relic with term1 "usecard" and option1 "Pierc". Starting from 0, hits
	/// one to four raise it to 4, and the fifth hit sees 4, pierces and resets it to 0.
	/// </summary>
	public void Damaged(int dmg){
		Tween.Position_PlayF(Singleton.Instance.mngBattle.gameObject);
		SoundManager.Instance.PlaySoundEffect((SoundManager.sfx)(Random.Range(31,34)));
		StartCoroutine(EffectManager.Instance.ExcuteEffect(6,transform));

		// 관통 딜유물이 있을시 5번째 사용한 카드의 공격력을 적용
		// 3~0회까지 ++, 4번째에 dmg  5번째에 -1
		GetComponent<TweenPosition>().PlayForward();
		for(int i=0;i<Singleton.Instance.savEquipRelic.Count;i++){
			if(Singleton.Instance.savEquipRelic[i] != -1 && (string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["term1"] == "usecard" && (string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["option1"] == "Pierc" ){
				// 3~0회까지 ++, 4번째에 dmg
				if(StateCharacter.cntAtk >= 4){
					isPiercDamage = true;
					StateCharacter.cntAtk = 0;
				} else {
					StateCharacter.cntAtk++;
				}

				break;
			} 
		}
		// A piercing hit goes straight to HP and leaves armor untouched.
		if(isPiercDamage){
			currHP -= dmg;
			StartCoroutine("OnDamageText",dmg);
		} else {
			
			// 방어도가 0이상일경우
			if(currArmor > 0){
				if(currArmor >= dmg){
					StartCoroutine("OnArmorText",dmg);
				} else {
					StartCoroutine("OnArmorText",currArmor);
				}
			}

			currArmor -= dmg;
			if(currArmor < 0){
				dmg = -currArmor;
				currHP -= dmg;
				StartCoroutine("OnDamageText",dmg);
			}
		}
		

		// Cleared on every hit, so a pierce applies only to the hit that triggered it.
		isPiercDamage = false;

		if(currArmor < 0){
			currArmor = 0;
		}
		// HP is clamped before SetHP so the bar and text never go negative.
		if(currHP <= 0){
			currHP = 0;
		}
		SetHP();
		if(currHP <= 0){
			StartCoroutine(Dead());
		}
	}
	IEnumerator OnArmorText(int dmg){
		trnTextEffect[2].GetComponent<UILabel>().text = "-" + dmg.ToString() ;
		trnTextEffect[2].GetComponent<TweenScale>().ResetToBeginning();
		trnTextEffect[2].GetComponent<TweenPosition>().ResetToBeginning();
		trnTextEffect[2].GetComponent<TweenScale>().PlayForward();
		trnTextEffect[2].GetComponent<TweenPosition>().PlayForward();

		yield return new WaitForSeconds(2);
		trnTextEffect[2].GetComponent<UILabel>().text = null;
	}
	IEnumerator OnDamageText(int dmg){
		// If a hit from the last 2 seconds is still shown, the new value is added on a new line so
		// several hits stack. The first of these coroutines to finish clears the whole label.
		if(trnTextEffect[0].GetComponent<UILabel>().text != null){
			trnTextEffect[0].GetComponent<UILabel>().text += "\r\n-" + dmg.ToString() ;
		} else {
			trnTextEffect[0].GetComponent<UILabel>().text = "-" + dmg.ToString() ;
		}
		trnTextEffect[0].GetComponent<TweenScale>().ResetToBeginning();
		trnTextEffect[0].GetComponent<TweenPosition>().ResetToBeginning();
		trnTextEffect[0].GetComponent<TweenScale>().PlayForward();
		trnTextEffect[0].GetComponent<TweenPosition>().PlayForward();

		yield return new WaitForSeconds(2);
		trnTextEffect[0].GetComponent<UILabel>().text = null;
	}
	/// <summary>
	/// Armor builds up over the monster's actions and lasts until StartTurn zeroes it at this
	/// monster's next turn.
	/// </summary>
	void AddDefence(int def){
		currArmor += def;
		txtArmor.transform.GetChild(0).GetComponent<TweenScale>().PlayForward();
		SoundManager.Instance.PlaySoundEffect((SoundManager.sfx)(Random.Range(23,26)));
	}
	/// <summary>
	/// Fades the monster out and shows child 6 during two half-second waits. While
	/// StateCharacter.isPos is set, the first buff 126 passes its count and this sibling index to
	/// MovePosRelic. AddReward runs before the object is deactivated.
	/// </summary>
	IEnumerator Dead(){
		yield return new WaitForSeconds(0.5f);
		GetComponent<TweenAlpha>().to = 0;
		GetComponent<TweenAlpha>().from = 1;
		GetComponent<TweenAlpha>().ResetToBeginning();
		GetComponent<TweenAlpha>().PlayForward();

		O.N(transform.GetChild(6));
		yield return new WaitForSeconds(0.5f);
		if(StateCharacter.isPos){
			for(int i=0;i<listBuff.Count;i++){
				if(listBuff[i] == 126){
					Singleton.Instance.mngBattle.MovePosRelic(listBuffcnt[i],transform.GetSiblingIndex());
					break;
				}
			}
		}
		AddReward();
		O.FF(transform.GetChild(6));
		O.FF(gameObject);

		// A currStage of -1 is the challenge case, which AddReward also skips. Every other stage
		// ends here.
		if(Singleton.Instance.currStage != -1){
			Singleton.Instance.mngBattle.CheckMonster();
			yield break;
		}
		// In challenge mode, every fifth stage (stage % 5 == 0) adds 50. Other stages add points
		// by the number of monster children: 1 adds 40, 2 adds 15 and 3 adds 10, and any other
		// count adds nothing. BestScore then keeps the highest total.
		if(PlayerPrefs.GetInt("ChallengeStage") % 5 != 0){
			switch ( Singleton.Instance.mngBattle.trnMonsters.childCount)
			{
				case 1:
					PlayerPrefs.SetInt("ChallengeScore",PlayerPrefs.GetInt("ChallengeScore")+40);					
					break;
				case 2:
					PlayerPrefs.SetInt("ChallengeScore",PlayerPrefs.GetInt("ChallengeScore")+15);					
					break;
				case 3:
					PlayerPrefs.SetInt("ChallengeScore",PlayerPrefs.GetInt("ChallengeScore")+10);					
					break;
			}
			
		} else {
			PlayerPrefs.SetInt("ChallengeScore",PlayerPrefs.GetInt("ChallengeScore")+50);
		}		
		if(PlayerPrefs.GetInt("ChallengeScore") > PlayerPrefs.GetInt("BestScore",0)) {
			PlayerPrefs.SetInt("BestScore",PlayerPrefs.GetInt("ChallengeScore"));
		}

		Singleton.Instance.mngBattle.trnChallenge.GetChild(1).GetChild(0).GetComponent<UILabel>().text = "점수 : " + PlayerPrefs.GetInt("ChallengeScore");
		Singleton.Instance.mngBattle.CheckMonster();
	}
	/// <summary>
	/// Tears come from the stage table. A "normal" monster (by the static BattleManager.numMonster
	/// row) splits the stage value by the number of siblings with integer division, so 100 with 3
	/// monsters gives 33; an elite gets the full "elite" value. Relics apply in equip order: "Tear"
	/// gives x1.5 truncated (33 becomes 49), "Item" adds 150 to the drop chance, and term2 "good"
	/// heals 10% of max HP and halves the tears.
	/// </summary>
	void AddReward () {
		// 챌린지모드 보상 없음
		if(Singleton.Instance.currStage == -1) return;

		int addtear = 0;
		int addluckeyitem = 0;

		if((string)Singleton.Instance.dbMonster[BattleManager.numMonster]["type"] == "normal"){
			addtear = (int)Singleton.Instance.dbStage[Singleton.Instance.currStage]["normal"] / transform.parent.childCount;
		} else {
			addtear = (int)Singleton.Instance.dbStage[Singleton.Instance.currStage]["elite"];
		}
		for(int i=0;i<Singleton.Instance.savEquipRelic.Count;i++){
			if(Singleton.Instance.savEquipRelic[i] != -1){
				if((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["term1"] == "good"){
					switch((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["option1"]){
						case "Tear" :
							addtear = (int) (addtear*1.5f);
							break;
						case "Item" :
							addluckeyitem = 150;
							break;
					}
				}
				if((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["term2"] == "good"){
					StateCharacter.character.Heal((int)(10 * StateCharacter.maxHp / 100f));
					addtear /= 2;
				}
			}
		}

		BattleManager.cntGetTear += addtear;

		// One roll out of 1000 decides both drops. A rare drops below 100 (or 250 with the bonus)
		// and an item below 250 (or 400), so any rare roll also grants an item.
		int rand = Random.Range(0,1000);
		if(rand < 100 + addluckeyitem){
			BattleManager.cntGetRare ++;
		}
		if(rand < 250 + addluckeyitem){
			BattleManager.cntGetItem ++;
		}

		Singleton.Instance.mngBattle.SetReward();
	}
	/// <summary>
	/// Armor resets at the start of the monster's own turn. Each buff 126 entry deals its count as
	/// damage, and the shared cntAtk is then lowered by one. If that damage kills the monster, the
	/// turn passes on through EndTurn without an action.
	/// </summary>
	public void StartTurn(){
		StartCoroutine(EffectManager.Instance.ExcuteEffect(0,transform));
		currArmor = 0;

		for(int i=0;i<listBuff.Count;i++){
			if(listBuff[i] == 126){
				Damaged(listBuffcnt[i]);
				StateCharacter.cntAtk -- ;
			}
		}

		if(currHP > 0){
			StartCoroutine(ActionPattern());
		} else {
			EndTurn();
		}
	}
	void SetNextPattern(){

		// Queued patterns come first, so a queue of [1,0] gives 1, then 0, then random picks.
		// Random picks need a non-empty listPattern.
		if(listFixPattern.Count > 0){
			nowPattern = listFixPattern[0];
			listFixPattern.RemoveAt(0);
		} else {
			nowPattern = listPattern[Random.Range(0,listPattern.Count)];
		}


		txtAtkFigure.text = null;

		// While the player is blind, sprite 9 is shown with no figure, which hides the real
		// intent.
		if(StateCharacter.isBlind){
			imgPattern.sprite2D = Singleton.Instance.mngBattle.imgMonsterPattern[9];
		} else {
			// These are the patterns for which ActionPattern calls Damaged on the character, so
			// their attack value is shown.
			switch(nowPattern){
				case 0:
				case 2:
				case 3:
				case 7:
				case 8:
					txtAtkFigure.text = (baseAtk + buffAtk).ToString();
					break;
			}
			imgPattern.sprite2D = Singleton.Instance.mngBattle.imgMonsterPattern[nowPattern];
		}
	}
	/// <summary>
	/// The next pattern is picked at the end of the monster's own turn so its icon stays visible
	/// during the player's turn. Monsters act in sibling order and skip inactive ones; after the
	/// last active monster, control returns to mngBattle.EndTurn.
	/// </summary>
	void EndTurn(){
		SetNextPattern();

		int num = -1;
		for(int i=transform.GetSiblingIndex()+1;i<transform.parent.childCount;i++){
			if(transform.parent.GetChild(i).gameObject.activeInHierarchy){
				num = i;
				break;
			}
		}
		if (num != -1)
		{
			transform.parent.GetChild(num).GetComponent<StateMonster>().StartTurn();
		} else {
			Singleton.Instance.mngBattle.EndTurn();
		}
	}
	/// <summary>
	/// Pattern 0 plays a lunge tween and waits 0.2 seconds before hitting. Patterns 1 and 9 defend,
	/// 7 attacks and defends, and 5, 6 or unlisted values do nothing. A fixed 0.7 second pause
	/// follows before the next monster acts.
	/// </summary>
	public IEnumerator ActionPattern(){
		switch(nowPattern){
			case 0 :
				GetComponent<TweenPosition2>().PlayForward();
				yield return new WaitForSeconds(0.2f);
				StateCharacter.character.Damaged(baseAtk + buffAtk);
				break;
			case 1 :
				AddDefence(baseDef + buffDef);
				break;
			case 2 :
			case 3 :
				StateCharacter.character.Damaged(baseAtk + buffAtk);
				break;
			case 5 :
				break;
			case 6 :
				break;
			case 7 :
				StateCharacter.character.Damaged(baseAtk + buffAtk);
				AddDefence(baseDef + buffDef);
				break;
			case 8 :
				StateCharacter.character.Damaged(baseAtk + buffAtk);
				break;
			case 9 :
				AddDefence(baseDef + buffDef);
				break;
		}
		yield return new WaitForSeconds(0.7f);
		EndTurn();
	}
}
