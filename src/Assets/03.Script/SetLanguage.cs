/*
 * Picks the interface language at startup and reapplies it when the player switches, writing fixed
 * strings into UI labels, swapping the title sprite and choosing one of three tutorial pages under
 * trnTutorial. Start runs LoadLanguage, which reads the saved "Language" PlayerPrefs int or falls
 * back to the system language, then SetTitleImage and SetText, which both branch on
 * Singleton.Instance.currLanguage. SetKr and SetEn repeat the per-language setup, save the choice
 * and refresh title and labels. The static ...Language strings are column keys; SetBuffList uses
 * two of them to read rows of Singleton.Instance.dbBuff.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetLanguage : MonoBehaviour {
    /// <summary>
    /// Parent of the tutorial pages: SetText, SetTutorial and SetBuffList use child 0 for English,
    /// child 1 for Korean and child 2 for Japanese, so the child order has to stay fixed.
    /// </summary>
    public Transform trnTutorial;
    /// <summary>
    /// Labels addressed purely by list position. SetText writes indices 0 to 151 except 134, 135
    /// and 140, so with English or Korean current the list needs at least 152 entries or the
    /// indexer throws ArgumentOutOfRangeException, and reordering the list sends strings to the
    /// wrong labels.
    /// </summary>
    public List<UILabel> texts;
    /// <summary>
    /// Column keys for the current language: the Korean setup uses the bare names ("name", "info"
    /// and so on) and the English setup appends "_en". Being static, they are shared by every
    /// SetLanguage instance and by any other code reading them.
    /// </summary>
    public static string nameLanguage;
    public static string infoLanguage;
    public static string scriptLanguage;
    public static string textLanguage;
    public static string memoryLanguage;
    public UI2DSprite imgTitle;
    /// <summary>
    /// Indexed by (int)currLanguage in SetTitleImage, so it needs one sprite for each language
    /// value that can be current.
    /// </summary>
    public Sprite[] arrTitleImage;
    /// <summary>
    /// Language buttons: index 0 is treated as the English button and index 1 as the Korean one;
    /// the selected button gets alpha 1 and the other 110/255, about 0.43, with RGB left white.
    /// </summary>
    public UI2DSprite[] btnLanguage;
    // Start is called before the first frame update
    public void Start()
    {
        // LoadLanguage has to come first, because SetTitleImage and SetText both read
        // currLanguage, which it assigns.
        LoadLanguage();
        SetTitleImage();
        SetText();


        // Diagnostic dump of labels from index 130 up, each as "index : text" followed by "\n\r";
        // with 152 labels that is 22 lines (130 through 151), and with 130 or fewer labels the
        // loop body never runs.
        string tmpStr = string.Empty;
        for (int i = 130; i < texts.Count; i++)
        {
            tmpStr += i + " : " + texts[i].text + "\n\r";
        }
        Debug.Log(tmpStr);

    }

    /// <summary>
    /// Resolves currLanguage, then derives the column keys and button tints from it. A saved
    /// "Language" value always wins; only when the key is missing is the system language consulted,
    /// and the result is written back so later launches take the saved-key branch.
    /// </summary>
    private void LoadLanguage()
    {
        if (PlayerPrefs.HasKey("Language"))
        {
            // The saved int is cast straight to Singleton.Language, so the numbers this class
            // writes (0 for English, 1 for Korean) have to match that enum's numbering.
            Singleton.Instance.currLanguage = (Singleton.Language)PlayerPrefs.GetInt("Language");
        }
        else
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    Singleton.Instance.currLanguage = Singleton.Language.Korean;
                    PlayerPrefs.SetInt("Language", 1);
                    break;

                // Every system language other than Korean lands here. Only this first-run English
                // path overwrites savDeckName slots 0 to 4 (slot 0 as the basic deck, slots 1 to 4
                // as new decks); the Korean path and SetEn leave them as they are, and savDeckName
                // needs at least five slots.
                default:
                    Singleton.Instance.savDeckName[0] = "Basic Deck";
                    Singleton.Instance.savDeckName[1] = "New Deck";
                    Singleton.Instance.savDeckName[2] = "New Deck";
                    Singleton.Instance.savDeckName[3] = "New Deck";
                    Singleton.Instance.savDeckName[4] = "New Deck";
                    Singleton.Instance.currLanguage = Singleton.Language.English;
                    PlayerPrefs.SetInt("Language", 0);
                    break;
            }
        }




        // Only English and Korean are handled; any other current value, such as Japanese, leaves
        // the static keys and the button tints as they were.
        switch (Singleton.Instance.currLanguage)
        {
            case Singleton.Language.English:
                nameLanguage = "name_en";
                infoLanguage = "info_en";
                scriptLanguage = "script_en";
                textLanguage = "text_en";
                memoryLanguage = "memory_en";

                      
                  // Highlights the English button with full alpha on btnLanguage[0] and dims
                  // btnLanguage[1] to 110/255; the Korean case mirrors this.
                  btnLanguage[1].color = new Color(1f, 1f, 1f, (110f/255f)  );
                btnLanguage[0].color = new Color(1f, 1f, 1f, (255f / 255f));
                break;

            case Singleton.Language.Korean:
                nameLanguage = "name";
                infoLanguage = "info";
                scriptLanguage = "script";
                textLanguage = "text";
                memoryLanguage = "memory";

                btnLanguage[0].color = new Color(1f, 1f, 1f, (110f / 255f)  );
                btnLanguage[1].color = new Color(1f, 1f, 1f, (255f / 255f));

                break;
        }


    }

    /// <summary>
    /// Selects the sprite by the enum's integer value, so a language whose value is 1 shows
    /// arrTitleImage[1]; an index past the array's end throws IndexOutOfRangeException.
    /// </summary>
    private void SetTitleImage()
    {
        imgTitle.sprite2D = arrTitleImage[(int)Singleton.Instance.currLanguage];
    }

    /// <summary>
    /// Rewrites every localized label for currLanguage and picks the tutorial page by calling O.N
    /// on the matching trnTutorial child and O.FF on the other two. Both full cases write the same
    /// indices, so a label added to one language needs the same index in the other, or it keeps the
    /// text of whichever language was applied before.
    /// </summary>
    public void SetText()
    {
        

        switch (Singleton.Instance.currLanguage)
        {
            case Singleton.Language.English:
                O.N(trnTutorial.GetChild(0));
                O.FF(trnTutorial.GetChild(1));
                O.FF(trnTutorial.GetChild(2));
                // From here each index names one fixed label; indices 134, 135 and 140 are never
                // assigned in either language, so those labels keep whatever text they already
                // had.
                texts[0].text = "Neo";											
                texts[1].text = "Found Memory";                                  
                texts[2].text = "The 7 Deadly Sins";                             
                texts[3].text = "Confirm";                                       
                texts[4].text = "Cancel";                                        
                texts[5].text = "Card";                                          
                texts[6].text = "Make";                                          
                texts[7].text = "Make Card";                                     
                texts[8].text = "Confirm";                                       
                texts[9].text = "Cancel";                                        
                texts[10].text = "Confirm";									   
                texts[11].text = "Cancel";									   
                texts[12].text = "Angel";
                texts[13].text = "HP + 50";
                texts[14].text = "Goods at possession are in shortage.";        
                texts[15].text = "Confirm";                                     
                texts[16].text = "Shop";                                        
                texts[17].text = "Item available for acquirement";              
                texts[18].text = "Challenge Mode";                              
                texts[19].text = "Start Battle";                                
                texts[20].text = "Battle End";                                  
                texts[21].text = "Neo Turn";                                    
                texts[22].text = "Sin Turn";                                    
                texts[23].text = "END TURN";                                    
                texts[24].text = "Will you give up the battle?";                
                texts[25].text = "If you give up during the battle, you cannot get the acquired reward";

                texts[26].text = "Give up";                                    
                texts[27].text = "Cancel";                                     
                texts[28].text = "Purification Fail";                          
                texts[29].text = "Acquired Reward";                            
                texts[30].text = "When purification fails, the acquired goods disappear.";

                texts[31].text = "Purification Fail";                         
                texts[32].text = "Purification Success";                      
                texts[33].text = "Acquired Reward";                           
                texts[34].text = "Acquire Angel of Temperance";               
                texts[35].text = "Neo's HP has increased by 50.\r\nTree of atonement has grown.";

                texts[36].text = "Challenge mode opened.";                   
                texts[37].text = "Confirm";                                   
                texts[38].text = "Acquirement of Start Gift";                 
                texts[39].text = "You can see the tutorial in the settings";  

                texts[40].text = "Confirm";                                 
                texts[41].text = "Acquire Angel of Temperance";             
                texts[42].text = "Neo's HP has increased by 50.";            
                texts[43].text = "BGM";                                 
                texts[44].text = "SFX";                                
                texts[45].text = "Neo Script";                           
                texts[46].text = "Sin Script";                          
                texts[47].text = "Tutorial";                            
                texts[48].text = "Exit";                               
                texts[49].text = "Settings";                        
                texts[50].text = "Language";

                texts[51].text = "Gem";
                texts[52].text = "Tear";
                texts[53].text = "Matter";
                texts[54].text = "Relics";

                //shop
                texts[55].text = "Gems 5";
                // Indices 55 to 72 are the shop item captions; the Korean case sets the same
                // indices with the same amounts.
                texts[56].text = "Gems 100";
                texts[57].text = "Gems 250";
                texts[58].text = "Gems 700";
                texts[59].text = "Gems 1,800";
                texts[60].text = "Gems 4,000";
                texts[61].text = "Gems 10,000";
                texts[62].text = "Gems 22,000";
                texts[63].text = "Tears of Atonement 2,000";
                texts[64].text = "Tears of Atonement 4,000";
                texts[65].text = "Tears of Atonement 12,000";
                texts[66].text = "Tears of Atonement 20,000";
                texts[67].text = "Healing Light 5";
                texts[68].text = "Healing Essence 1";
                texts[69].text = "Healing Light 5";
                texts[70].text = "Healing Essence 1";
                texts[71].text = "Healing Light 5";
                texts[72].text = "Little Healing Light 3";

                // BUY RELIC //73~78
                texts[73].text = "You can select one of 3\r\n relics from the box.";
                // Indices 73 to 78 belong to the relic purchase prompt, 79 to the ad button and 80
                // to 86 to the seven chapter titles.
                texts[74].text = "Do you want to consume?";
                texts[75].text = "Cancel";
                texts[76].text = "Relics Acquirement";
                texts[77].text = "Confirm";
                texts[78].text = "Healing Essence 1";


                //광고 79
                texts[79].text = "Watch Ad";

                texts[80].text = "1.Days of Deprivation";
                texts[81].text = "2.Sweet Jealousy";
                texts[82].text = "3.Unknowable Anger";
                texts[83].text = "4.Never-ending Despair";
                texts[84].text = "5.Edge of Success";
                texts[85].text = "6.One who dominates with hurts";
                texts[86].text = "7.Disaster of one's own choosing";

                //업적탭 87~89
                texts[87].text = "General";
                texts[88].text = "Daily";
                texts[89].text = "Special";

                // Entries 91 to 97 refer to chapters 1 to 7 in the same order as the titles at 80
                // to 86; 98 to 111 are the remaining quest lines.
                texts[90].text = "Reset Daily Quest";
                texts[91].text = "Completed 1st chapter 10 times";
                texts[92].text = "Completed 2nd chapter 10 times";
                texts[93].text = "Completed 3rd chapter 10 times";
                texts[94].text = "Completed 4th chapter 10 times";
                texts[95].text = "Completed 5th chapter 10 times";
                texts[96].text = "Completed 6th chapter 10 times";
                texts[97].text = "Completed 7th chapter 10 times";
                texts[98].text = "Visit once a day";
                texts[99].text = "Completed general stage 3 times";
                texts[100].text = "Completed boss stage once";
                texts[101].text = "Make card once";
                texts[102].text = "Watch video once";
                texts[103].text = "Completed all of daily quests";
                texts[104].text = "Watch video 10 times";
                texts[105].text = "Completed a chapter first time";
                texts[106].text = "Acquired new memory";
                texts[107].text = "Acquired new angel";
                texts[108].text = "Collect 10 relics";
                texts[109].text = "Visit for 3 consecutive days";
                texts[110].text = "Visit for 7 consecutive days";
                texts[111].text = "Collect 10 cards";
                // Prices at 112 to 118 are literal text, dollar amounts here and won amounts in
                // the Korean case; nothing in this class computes them.
                texts[112].text = "$ 0.99";
                texts[113].text = "$ 1.99";
                texts[114].text = "$ 4.99";
                texts[115].text = "$ 9.99";
                texts[116].text = "$ 19.99";
                texts[117].text = "$ 39.99";
                texts[118].text = "$ 79.99";




                texts[119].text = "Exit the game?";
                texts[120].text = "Yes";
                texts[121].text = "No";

                texts[122].text = "BANG";

                texts[123].text = "Enter the forest of atonement";
                texts[124].text = "Thank you for enjoying the game.";
                texts[125].text = "Close";

                texts[126].text = "Select";
                texts[127].text = "Select";
                texts[128].text = "Select";

                texts[129].text = "Select Card";
                texts[130].text = "Challenge Mode";
                texts[131].text = "Acquired Card";
                texts[132].text = "Select Card.";
                texts[133].text = "Result of Challenge";


                texts[136].text = "The keys are full.";

                // The Korean case spreads one message over 137, 139 and 141, while the English
                // case uses 139 and blanks 137 and 141, so all three are written in both languages
                // to replace the other language's text.
                texts[137].text = "";
                texts[138].text = "Close";
                texts[139].text = "need to charge the keys.";

                texts[141].text = "";
                texts[142].text = "Confrim";
                texts[143].text = "Cancel";
                // Labels 144 and 145 form one message across two labels in both languages, with
                // the number 50 written into the text itself.
                texts[144].text = "50 need to";
                texts[145].text = "unlock the slot.";
                texts[146].text = "Confirm";
                texts[147].text = "Cancel";

                //extinct - 소멸

                texts[148].text = "[Extinction]";
                texts[149].text = "When used, it is destroyed and is excluded from this battle.";

                //use imposible - sayong bulga

                texts[150].text = "[Unavailable]";
                texts[151].text = "This card is unavailable.";
                break;

            case Singleton.Language.Korean:
                O.N(trnTutorial.GetChild(1));
                O.FF(trnTutorial.GetChild(0));
                O.FF(trnTutorial.GetChild(2));
                texts[0].text = "네오";
                texts[1].text = "찾은 기억";
                texts[2].text = "7가지 속죄";
                texts[3].text = "확인";
                texts[4].text = "취소";
                texts[5].text = "카드";
                texts[6].text = "제작";
                texts[7].text = "카드제작";
                texts[8].text = "확인";
                texts[9].text = "취소";
                texts[10].text = "확인";
                texts[11].text = "취소";
                texts[12].text = "천사";
                texts[13].text = "체력 + 50";
                texts[14].text = "보유하신 재화가 부족합니다.";
                texts[15].text = "확인";
                texts[16].text = "상점";
                texts[17].text = "획득 가능 아이템";

                texts[18].text = "도전 모드";
                texts[19].text = "전투 시작";
                texts[20].text = "전투 종료";
                texts[21].text = "네오 턴";
                texts[22].text = "죄악 턴";
                texts[23].text = "턴 종료";
                texts[24].text = "전투를 포기하시겠습니까?";
                texts[25].text = "전투 포기 시 진행 중 획득한\r\n보상은 얻을 수 없습니다.";

                texts[26].text = "포기";
                texts[27].text = "취소";
                texts[28].text = "정화 실패";
                texts[29].text = "획득한 재화";
                texts[30].text = "정화 실패 시 획득한 재화는 사라집니다.";

                texts[31].text = "정화 실패";
                texts[32].text = "정화 성공";
                texts[33].text = "획득한 보상";
                texts[34].text = "절제의 천사 획득";
                texts[35].text = "네오의 체력이 50 증가합니다.\r\n속죄의 나무가 자랐습니다.";

                texts[36].text = "도전 모드 개방";
                texts[37].text = "확인";
                texts[38].text = "시작 선물 획득";
                texts[39].text = "튜토리얼은 설정창에서 다시 볼 수 있습니다.";

                texts[40].text = "확인";
                texts[41].text = "절제의 천사 획득";
                texts[42].text = "네오의 체력이 50 증가합니다.";
                texts[43].text = "배경음";
                texts[44].text = "효과음";
                texts[45].text = "네오 대사";
                texts[46].text = "죄악 대사";
                texts[47].text = "튜토리얼";
                texts[48].text = "게임 종료";
                texts[49].text = "설정";
                texts[50].text = "언어";
                texts[51].text = "보석";
                texts[52].text = "눈물";
                texts[53].text = "재료";
                texts[54].text = "유물";

                texts[55].text = "보석 5";
                texts[56].text = "보석 100";
                texts[57].text = "보석 250";
                texts[58].text = "보석 700";
                texts[59].text = "보석 1,800";
                texts[60].text = "보석 4,000";
                texts[61].text = "보석 10,000";
                texts[62].text = "보석 22,000";
                texts[63].text = "속죄의 눈물 2,000";
                texts[64].text = "속죄의 눈물 4,000";
                texts[65].text = "속죄의 눈물 12,000";
                texts[66].text = "속죄의 눈물 20,000";
                texts[67].text = "치유의 빛 5";
                texts[68].text = "치유의 정수 1";

                texts[69].text = "치유의 빛 5";
                texts[70].text = "치유의 정수 1";
                texts[71].text = "치유의 빛 5";
                texts[72].text = "작은 치유의 빛 3";

                texts[73].text = "상자에서 나오는 3가지 유물 중\r\n한개를 선택할 수 있습니다.";
                texts[74].text = "구매하시겠습니까 ?";
                texts[75].text = "취소";
                texts[76].text = "유물 획득";
                texts[77].text = "확인";
                texts[78].text = "치유의 정수 1";

                texts[79].text = "광고 시청";

                texts[80].text = "1.결핍의 시절";
                texts[81].text = "2.달콤한 질투";
                texts[82].text = "3.알수없는 분노";
                texts[83].text = "4.끝없는 절망";
                texts[84].text = "5.성공의 끝자락";
                texts[85].text = "6.상처로 지배하는 자";
                texts[86].text = "7.스스로 선택한 재앙";
                
                //업적_탭 87~89
                texts[87].text = "일반";
                texts[88].text = "일일";
                texts[89].text = "특수";

                texts[90].text = "일일 업적이 초기화 되었습니다.";
                texts[91].text = "「결핍의 시절」10회 클리어";
                texts[92].text = "「달콤한 질투」10회 클리어";
                texts[93].text = "「알 수 없는 분노」10회 클리어";
                texts[94].text = "「끝없는 절망」10회 클리어";
                texts[95].text = "「성공의 끝자락」10회 클리어";
                texts[96].text = "「상처로 지배하는 자」10회 클리어";
                texts[97].text = "「스스로 선택한 재앙」10회 클리어";
                texts[98].text = "하루에 한번 접속하기";
                texts[99].text = "일반 스테이지 3회 클리어";
                texts[100].text = "보스 스테이지 1회 클리어";
                texts[101].text = "카드 1회 제작";
                texts[102].text = "동영상 1회 시청";
                texts[103].text = "일일 업적 전체 보상 획득";
                texts[104].text = "동영상 10회 시청";
                texts[105].text = "챕터 첫 클리어";
                texts[106].text = "새로운 기억 획득";
                texts[107].text = "새로운 천사 획득";
                texts[108].text = "유물 10종 수집";
                texts[109].text = "3일 연속 접속";
                texts[110].text = "일주일 연속 접속";
                texts[111].text = "카드 10종 수집";

                // "\\" in a C# string literal yields a single backslash, so these labels read as a
                // backslash, a space and the amount.
                texts[112].text = "\\ 1,200";
                texts[113].text = "\\ 2,500";
                texts[114].text = "\\ 5,900";
                texts[115].text = "\\ 12,000";
                texts[116].text = "\\ 25,000";
                texts[117].text = "\\ 49,000";
                texts[118].text = "\\ 99,000";

               

                texts[119].text = "속죄의 숲에서 떠나시겠습니까?";
                texts[120].text = "종료";
                texts[121].text = "취소";

                texts[122].text = "쾅 -";

                texts[123].text = "속죄의 숲 입장하기";
                texts[124].text = "게임을 즐겨주셔서 감사합니다.";
                texts[125].text = "입장";

                texts[126].text = "선택";
                texts[127].text = "선택";
                texts[128].text = "선택";
                texts[129].text = "카드 선택";
                texts[130].text = "도전 모드";
                texts[131].text = "보스 클리어 보상";
                texts[132].text = "원하는 카드를 선택하세요.";
                texts[133].text = "도전 결과";

                texts[136].text = "최대 보유중 입니다.";
                texts[137].text = "회복할 수 없습니다.";
                texts[138].text = "확인";
                texts[139].text = "을 소모하여 속죄의 열쇠를";

                texts[141].text = "모두 회복하겠습니까?";
                texts[142].text = "확인";
                texts[143].text = "취소";
                texts[144].text = "50 을 소모하여";
                texts[145].text = "슬롯잠금을 해제합니다.";
                texts[146].text = "확인";
                texts[147].text = "취소";

                //extinct - 소멸

                texts[148].text = "[소멸]";
                texts[149].text = "사용 시 효과가 소멸되어 이번 전투에서 제외됩니다.";

                //use imposible - 사용불가

                texts[150].text = "[사용 불가]";
                texts[151].text = "사용할 수 없는 카드입니다. ";
                break;
            // Japanese only switches the tutorial page; every label keeps whatever text it had
            // from the last English or Korean pass or from before.
            case Singleton.Language.Japanese:
                O.N(trnTutorial.GetChild(2));
                O.FF(trnTutorial.GetChild(0));
                O.FF(trnTutorial.GetChild(1));
                break;
        }

   

    }

    /// <summary>
    /// Switches to Korean and saves it: repeats LoadLanguage's Korean block, stores 1 under
    /// "Language" and refreshes title and labels. currLanguage is assigned before SetTitleImage and
    /// SetText because both read it.
    /// </summary>
    public void SetKr()
    {
        nameLanguage = "name";
        infoLanguage = "info";
        scriptLanguage = "script";
        textLanguage = "text";
        memoryLanguage = "memory";
        Singleton.Instance.currLanguage = Singleton.Language.Korean;
        PlayerPrefs.SetInt("Language", 1);
        btnLanguage[0].color = new Color(1f, 1f, 1f, (110f / 255f) );
        btnLanguage[1].color = new Color(1f, 1f, 1f, (255f / 255f));
        SetTitleImage();
        SetText();

    }

    /// <summary>
    /// Mirror of SetKr for English, storing 0. Unlike the first-run English path in LoadLanguage,
    /// it does not touch savDeckName.
    /// </summary>
    public void SetEn()
    {
        nameLanguage = "name_en";
        infoLanguage = "info_en";
        scriptLanguage = "script_en";
        textLanguage = "text_en";
        memoryLanguage = "memory_en";
        Singleton.Instance.currLanguage = Singleton.Language.English;
        PlayerPrefs.SetInt("Language", 0);
        btnLanguage[0].color = new Color(1f, 1f, 1f, (255f / 255f)  );
        btnLanguage[1].color = new Color(1f, 1f, 1f, (110f / 255f));
        SetTitleImage();
        SetText();

    }

    /// <summary>
    /// Shows only the tutorial page for currLanguage, making the same O.N and O.FF choice as
    /// SetText but leaving every label alone; a value outside the three cases changes nothing.
    /// </summary>
    public void SetTutorial()
    {
        switch (Singleton.Instance.currLanguage)
        {
            case Singleton.Language.English:
                O.N(trnTutorial.GetChild(0));
                O.FF(trnTutorial.GetChild(1));
                O.FF(trnTutorial.GetChild(2));
                break;
            case Singleton.Language.Korean:
                O.N(trnTutorial.GetChild(1));
                O.FF(trnTutorial.GetChild(0));
                O.FF(trnTutorial.GetChild(2));
                break;
            case Singleton.Language.Japanese:
                O.N(trnTutorial.GetChild(2));
                O.FF(trnTutorial.GetChild(0));
                O.FF(trnTutorial.GetChild(1));
                break;
        }
    }

    public void SetBuffList()
    {
        // Starts at this object's own transform; if currLanguage matches none of the cases below,
        // this is the transform the loop walks.
        Transform trnBuff = transform;
        switch(Singleton.Instance.currLanguage)
        {
            case Singleton.Language.English:
                // In each tutorial page, child 7's child 2 holds the effect entries and its child
                // 3 is the heading label; the Japanese case sets no heading.
                trnBuff = trnTutorial.GetChild(0).GetChild(7).GetChild(2);
                trnTutorial.GetChild(0).GetChild(7).GetChild(3).GetComponent<UILabel>().text = "「List of Effects」";
                break;
            case Singleton.Language.Korean:
                trnBuff = trnTutorial.GetChild(1).GetChild(7).GetChild(2);
                trnTutorial.GetChild(1).GetChild(7).GetChild(3).GetComponent<UILabel>().text = "「효과 종류」";
                break;
            case Singleton.Language.Japanese:
                trnBuff = trnTutorial.GetChild(2).GetChild(7).GetChild(2);
                break;
        }
        // Entry i is filled from row i of dbBuff, with child 1 getting the name column and child 0
        // the info column. For example, in English entry 3 gets row 3's "name_en" and "info_en"
        // values. dbBuff needs at least as many rows as there are entries, and the keys come from
        // the last English or Korean setup, since the Japanese path never assigns them.
        for (int i = 0; i < trnBuff.childCount; i++)
        {
            trnBuff.GetChild(i).GetChild(1).GetComponent<UILabel>().text = (string)Singleton.Instance.dbBuff[i][nameLanguage];
            trnBuff.GetChild(i).GetChild(0).GetComponent<UILabel>().text = (string)Singleton.Instance.dbBuff[i][infoLanguage];
        }
    }
}
