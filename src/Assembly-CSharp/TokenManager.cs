/*
 * Keeps a token count capped at 10 that refills by one every timeRecharge seconds, including time
 * spent while the app was closed or paused. Every second, CheckTime writes the count, the current
 * time and the partial wait to PlayerPrefs. Start and resume read these back to credit the elapsed
 * time. BuyToken fills the count at once for gems.
 */
using UnityEngine;
using System.Collections;
using System;

public class TokenManager : MonoBehaviour {
	public static int cntToken;

	int maxToken = 10;

	DateTime timeLast;
	
	public UILabel txtTimer;
	public UILabel txtTimer2;
	public int timeWait;
	public Transform trnToken;
	public Transform trnToken2;
	public Transform trnWindow;
	public UILabel txtTokenPrice;
	public int timeRecharge; // 토큰 채우는 시간

	void Start () {
		cntToken = PlayerPrefs.GetInt("Token",maxToken);
		if(cntToken > maxToken) cntToken = maxToken;
		CheckLastTIme();
	}
	public void OnWindow () {
		if(cntToken == maxToken){
			O.FF(trnWindow.GetChild(0));
			O.N(trnWindow.GetChild(1));
		} else {
			O.N(trnWindow.GetChild(0));
			O.FF(trnWindow.GetChild(1));
			// Costs 5 gems per missing token, so holding 7 tokens costs 15.
			txtTokenPrice.text = ((maxToken-cntToken)*5) + "";
		}
	}
	public void BuyToken () {
		if(cntToken == maxToken){
			O.FF(trnWindow.GetChild(0));
			O.N(trnWindow.GetChild(1));
		} else {
			if(Singleton.Instance.cntJem < (maxToken-cntToken)*5){
				return;
			}
			Singleton.Instance.cntJem -= (maxToken-cntToken)*5;
			cntToken = maxToken;
			Singleton.Instance.SetState();
			SetToken();
			O.FF(trnWindow);
		}
	}

	public void CheckLastTIme(){
		if(cntToken < maxToken){
			if(PlayerPrefs.HasKey("LastTime")){
				timeLast = Convert.ToDateTime(PlayerPrefs.GetString("LastTime"));
				
				// Offline credit is elapsed seconds plus the saved partial wait, divided by
				// timeRecharge. With 300, 650 s elapsed and a wait of 100, 750/300 gives 2 tokens
				// and the remainder of 150 becomes timeWait.
				cntToken += ((int)(DateTime.Now - timeLast).TotalSeconds + PlayerPrefs.GetInt("TimeWait"))/timeRecharge;
				if(cntToken > maxToken)cntToken = maxToken;
				
				
			}
			timeWait = ((int)(DateTime.Now - timeLast).TotalSeconds + PlayerPrefs.GetInt("TimeWait"))%timeRecharge;
		}
		SetToken();
		StartCoroutine("CheckTime");
	}
	/// <summary>
	/// Saves the count, then shows the first cntToken icons in both displays, so each needs at
	/// least maxToken children.
	/// </summary>
	public void SetToken() {
		if(cntToken == maxToken){
			timeWait = 1;
		}
		PlayerPrefs.SetInt("Token",cntToken);
		for(int i=0;i<maxToken;i++){
			O.FF(trnToken.GetChild(i));
			O.FF(trnToken2.GetChild(i));
		}
		for(int i=0;i<cntToken;i++){
			O.N(trnToken.GetChild(i));
			O.N(trnToken2.GetChild(i));
		}
	}
	IEnumerator CheckTime () {
		while(true){
			PlayerPrefs.SetString("LastTime",DateTime.Now.ToString());
			PlayerPrefs.SetInt("TimeWait",timeWait);
			if(cntToken < maxToken){
				O.N(txtTimer.gameObject);
				O.N(txtTimer2.gameObject);
				// Shows the remaining seconds as m:ss, so 125 gives "2:05". When timeWait reaches
				// a multiple of timeRecharge, one token is added and the wait restarts at 1.
				txtTimer.text = (timeRecharge-timeWait)/60 +  ":" + ((timeRecharge-timeWait)%60).ToString("00");
				txtTimer2.text = txtTimer.text;

				timeWait ++;
				if(timeWait % timeRecharge == 0){
					timeWait = 1;
					cntToken ++;
					SetToken();
				}
			} else {
				timeWait = 1;
				txtTimer.text = "MAX";
				txtTimer2.text = "MAX";
			}
			yield return new WaitForSeconds(1);
		}
		
	}
	bool bPaused;
	DateTime homebutton;
	TimeSpan timeLate;

	// Application이 일시 중지되었을 때 보냅니다.
	void OnApplicationPause(bool pause){
		
		// Pausing saves the data and stops the ticking. On resume, the saved count is re-read and
		// credited for the time since the last LastTime that CheckTime wrote, using the same
		// formula as at start.
		if(pause){
			bPaused = true;
			Singleton.Instance.SaveData();

			StopCoroutine("CheckTime");
			homebutton = DateTime.Now;
		}
		else if (bPaused){
			bPaused = false;
			timeLate = DateTime.Now - homebutton;
			
			cntToken = PlayerPrefs.GetInt("Token");
			
			if(cntToken < maxToken){
				timeLast = Convert.ToDateTime(PlayerPrefs.GetString("LastTime"));
				
				cntToken += (int)(((DateTime.Now - timeLast).TotalSeconds + PlayerPrefs.GetInt("TimeWait"))/timeRecharge);
				if(cntToken > maxToken)cntToken = maxToken;

			}

			if(cntToken < maxToken){
				timeWait = (int)(((DateTime.Now - timeLast).TotalSeconds + PlayerPrefs.GetInt("TimeWait"))%timeRecharge);
			}
			SetToken();
			StartCoroutine("CheckTime");
		}
	}
}
