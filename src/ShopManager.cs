/*
 * Drives the shop window. ClickSlot records the pressed slot's name from ButtonClick.current and
 * fills the popup with that item's icon and price. BuyItem then acts on the same stored name: it
 * spends the currency counts on Singleton.Instance, or sends gem packs to the InAppPurchaser. The
 * relic purchase draws up to three unowned relics, weighted by grade, into
 * Singleton.Instance.savShopRelic and copies them to PlayerPrefs. The choice panel reads that
 * list, and ChioceRelic grants the picked relic or refunds the gems, then resets every slot to -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public GameObject objWindow;
    public Transform objWindow2;
    public Transform trnRelicsChoice;
    public Transform trnRelicsBuy;

    /// <summary>
    /// Assigned only in SetWindow, so BuyItem always acts on the last slot opened; while it is
    /// still null, BuyItem matches no case.
    /// </summary>
    string nameSelect;
    public InAppPurchaser iap;
    /// <summary>
    /// Icon shown on relic choice slots that hold the -10 refund marker.
    /// </summary>
    public Sprite imgJem;

    public void OnEnable()
    {
        O.FF(objWindow);
        O.FF(objWindow2);
    }

    /// <summary>
    /// SetWindow runs before objWindow is passed to O.N, so the window already holds the clicked
    /// slot's icon, price and selection name.
    /// </summary>
    public void ClickSlot()
    {
        SetWindow();
        O.N(objWindow);


    }

    /// <summary>
    /// Copies the clicked slot's child 1 sprite into window child 0. For priced items it writes the
    /// cost into the child 1 label. Children 2 and 3 both go to O.FF first, then exactly one goes
    /// to O.N: child 3 for the tear-priced Random item, child 2 for the gem-priced items.
    /// </summary>
    void SetWindow()
    {
        nameSelect = ButtonClick.current;
        objWindow.transform.GetChild(0).GetComponent<UI2DSprite>().sprite2D = ButtonClick.currentObj.transform.GetChild(1).GetComponent<UI2DSprite>().sprite2D;
        O.FF(objWindow.transform.GetChild(2));
        O.FF(objWindow.transform.GetChild(3));

        // Gem pack cases write no price, so the label keeps the text from the previous selection.
        // The numbers match what BuyItem deducts: Tear12000 shows 300 and BuyItem takes 300 gems.
        switch (nameSelect)
        {
            case "Jem100":
                break;
            case "Jem200":
                break;
            case "Jem500":
                break;
            case "Jem1000":
                break;
            case "Jem2000":
                break;
            case "Jem4000":
                break;
            case "Jem8000":
                break;
            case "Tear2000":
                objWindow.transform.GetChild(1).GetComponent<UILabel>().text = "50";
                O.N(objWindow.transform.GetChild(2));
                break;
            case "Tear4000":
                objWindow.transform.GetChild(1).GetComponent<UILabel>().text = "100";
                O.N(objWindow.transform.GetChild(2));
                break;
            case "Tear12000":
                objWindow.transform.GetChild(1).GetComponent<UILabel>().text = "300";
                O.N(objWindow.transform.GetChild(2));
                break;
            case "Tear20000":
                objWindow.transform.GetChild(1).GetComponent<UILabel>().text = "500";
                O.N(objWindow.transform.GetChild(2));
                break;


            case "SetRed":
                objWindow.transform.GetChild(1).GetComponent<UILabel>().text = "100";
                O.N(objWindow.transform.GetChild(2));
                break;
            case "SetGreen":
                objWindow.transform.GetChild(1).GetComponent<UILabel>().text = "100";
                O.N(objWindow.transform.GetChild(2));
                break;
            case "SetBlue":
                objWindow.transform.GetChild(1).GetComponent<UILabel>().text = "100";
                O.N(objWindow.transform.GetChild(2));
                break;
            case "Random":
                objWindow.transform.GetChild(1).GetComponent<UILabel>().text = "300";
                O.N(objWindow.transform.GetChild(3));
                break;
            case "Relic":
                objWindow.transform.GetChild(1).GetComponent<UILabel>().text = "100";
                O.N(objWindow.transform.GetChild(2));
                break;
        }

    }

    /// <summary>
    /// Gem packs only call iap.BuyProductID with a store product id, so any gem change for them
    /// happens outside this method. Every other item checks the balance first. If the player is
    /// short, Singleton.Instance.winPrice goes to O.N and the method returns before SetState and
    /// before objWindow goes to O.FF. Otherwise the cost is deducted and the reward added; for
    /// example, Tear4000 with 150 gems leaves 50 gems and adds 4000 tears.
    /// </summary>
    public void BuyItem()
    {
        switch (nameSelect)
        {
            case "Jem100":
                Debug.Log("Jem2");
                iap.BuyProductID("atgems_100");
                break;
            case "Jem200":
                iap.BuyProductID("atgems_250");
                break;
            case "Jem500":
                iap.BuyProductID("atgems_700");
                break;
            case "Jem1000":
                iap.BuyProductID("atgems_1800");
                break;
            case "Jem2000":
                iap.BuyProductID("atgems_4000");
                break;
            case "Jem4000":
                iap.BuyProductID("atgems_10000");
                break;
            case "Jem8000":
                iap.BuyProductID("atgems_22000");
                break;
            case "Tear2000":
                if (Singleton.Instance.cntJem < 50)
                {
                    O.N(Singleton.Instance.winPrice);
                    return;
                }
                Singleton.Instance.cntJem -= 50;
                Singleton.Instance.cntTear += 2000;
                break;
            case "Tear4000":
                if (Singleton.Instance.cntJem < 100)
                {
                    O.N(Singleton.Instance.winPrice);
                    return;
                }
                Singleton.Instance.cntJem -= 100;
                Singleton.Instance.cntTear += 4000;
                break;
            case "Tear12000":
                if (Singleton.Instance.cntJem < 300)
                {
                    O.N(Singleton.Instance.winPrice);
                    return;
                }
                Singleton.Instance.cntJem -= 300;
                Singleton.Instance.cntTear += 12000;
                break;
            case "Tear20000":
                if (Singleton.Instance.cntJem < 500)
                {
                    O.N(Singleton.Instance.winPrice);
                    return;
                }
                Singleton.Instance.cntJem -= 500;
                Singleton.Instance.cntTear += 20000;
                break;


            // Each colour set adds 5 to its own savItem entry (4 red, 5 green, 6 blue) and 1 to
            // savItem[0].
            case "SetRed":
                if (Singleton.Instance.cntJem < 100)
                {
                    O.N(Singleton.Instance.winPrice);
                    return;
                }
                Singleton.Instance.cntJem -= 100;
                Singleton.Instance.savItem[4] += 5;
                Singleton.Instance.savItem[0] += 1;
                break;
            case "SetGreen":
                if (Singleton.Instance.cntJem < 100)
                {
                    O.N(Singleton.Instance.winPrice);
                    return;
                }
                Singleton.Instance.cntJem -= 100;
                Singleton.Instance.savItem[5] += 5;
                Singleton.Instance.savItem[0] += 1;
                break;
            case "SetBlue":
                if (Singleton.Instance.cntJem < 100)
                {
                    O.N(Singleton.Instance.winPrice);
                    return;
                }
                Singleton.Instance.cntJem -= 100;
                Singleton.Instance.savItem[6] += 5;
                Singleton.Instance.savItem[0] += 1;
                break;
            // Random is the only item paid in tears: 300 tears add one each to savItem[1], [2] and
            // [3].
            case "Random":
                if (Singleton.Instance.cntTear < 300)
                {
                    O.N(Singleton.Instance.winPrice);
                    return;
                }
                Singleton.Instance.cntTear -= 300;
                Singleton.Instance.savItem[1]++;
                Singleton.Instance.savItem[2]++;
                Singleton.Instance.savItem[3]++;
                break;
            // Gems are taken before the draw. If no unowned relic is left, the slots hold -10, and
            // ChioceRelic gives those 100 gems back.
            case "Relic":
                if (Singleton.Instance.cntJem < 100)
                {
                    O.N(Singleton.Instance.winPrice);
                    return;
                }
                Singleton.Instance.cntJem -= 100;
                SetRelics(); // 랜덤으로 출력
                SetRelicsChoice();
                break;

        }
        // Reached after a successful purchase, after a gem pack request, or when nameSelect
        // matches no case.
        Singleton.Instance.SetState();
        O.FF(objWindow);       
    }

    /// <summary>
    /// A value of -1 in savShopRelic[2] is what ChioceRelic leaves after a pick, so the buy panel
    /// is shown; any other value means a drawn set is still waiting for a choice. Only index 2 is
    /// checked, which works because every writer sets all indices together.
    /// </summary>
    public void SetRelicsTap()
    {
        if (Singleton.Instance.savShopRelic[2] == -1)
        {
            SetRelicsBuy();
        }
        else
        {
            SetRelicsChoice();
        }
    }
    public void SetRelicsBuy()
    {
        O.N(trnRelicsBuy);
        O.FF(trnRelicsChoice);
    }
    public void SetRelicsChoice()
    {
        ViewRelics();
        O.N(trnRelicsChoice);
        O.FF(trnRelicsBuy);
    }

    /// <summary>
    /// Choice slot child i mirrors savShopRelic[i], and each child is renamed to its stored id so
    /// ChioceRelic can read it back from the clicked button's parent. A -10 entry shows refund text
    /// and the gem icon. Any other value indexes dbRelics for the localized name and description
    /// and imgRelics for the icon. trnRelicsChoice needs at least as many children as savShopRelic
    /// has entries.
    /// </summary>
    void ViewRelics()
    {
        for (int i = 0; i < Singleton.Instance.savShopRelic.Count; i++)
        {
            if (Singleton.Instance.savShopRelic[i] == -10)
            {
                trnRelicsChoice.GetChild(i).name = Singleton.Instance.savShopRelic[i].ToString();
                // Only English and Korean are handled; for other languages these labels keep their
                // earlier text.
                switch (Singleton.Instance.currLanguage)
                {
                    case Singleton.Language.English:
                        trnRelicsChoice.GetChild(i).GetChild(0).GetComponent<UILabel>().text = "Refund gem";
                        trnRelicsChoice.GetChild(i).GetChild(1).GetComponent<UILabel>().text = "Can't buy more relics";
                        break;
                    case Singleton.Language.Korean:
                        trnRelicsChoice.GetChild(i).GetChild(0).GetComponent<UILabel>().text = "보석 환불";
                        trnRelicsChoice.GetChild(i).GetChild(1).GetComponent<UILabel>().text = "획득가능한 유물이 없습니다.";
                        break;
                }
                trnRelicsChoice.GetChild(i).GetChild(2).GetComponent<UI2DSprite>().sprite2D = imgJem;
            }
            else
            {
                trnRelicsChoice.GetChild(i).name = Singleton.Instance.savShopRelic[i].ToString();
                trnRelicsChoice.GetChild(i).GetChild(0).GetComponent<UILabel>().text = (string)Singleton.Instance.dbRelics[Singleton.Instance.savShopRelic[i]][SetLanguage.nameLanguage];
                trnRelicsChoice.GetChild(i).GetChild(1).GetComponent<UILabel>().text = (string)Singleton.Instance.dbRelics[Singleton.Instance.savShopRelic[i]][SetLanguage.infoLanguage];
                trnRelicsChoice.GetChild(i).GetChild(2).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgRelics[Singleton.Instance.savShopRelic[i]];
            }
        }
    }

    /// <summary>
    /// The relic id is the name ViewRelics gave the pressed button's parent. A value of -10 refunds
    /// the 100 gems BuyItem charged; any other id is added to savRelics and its icon is placed in
    /// objWindow2.
    /// </summary>
    public void ChioceRelic()
    {
        if (System.Convert.ToInt32(ButtonClick.currentObj.transform.parent.name) == -10)
        {
            Singleton.Instance.cntJem += 100;
        }
        else
        {
            Singleton.Instance.savRelics.Add(System.Convert.ToInt32(ButtonClick.currentObj.transform.parent.name));
            // 선택한 유물 보여주기
            objWindow2.GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgRelics[System.Convert.ToInt32(ButtonClick.currentObj.transform.parent.name)];
            O.N(objWindow2);
        }


        // Every slot becomes -1 in memory and in PlayerPrefs (keys ShopRelic0, ShopRelic1, and so
        // on). The SetRelicsTap call below therefore finds -1 at index 2 and switches back to the
        // buy panel.
        for (int i = 0; i < Singleton.Instance.savShopRelic.Count; i++)
        {
            Singleton.Instance.savShopRelic[i] = -1;
            PlayerPrefs.SetInt("ShopRelic" + i, -1);
        }

        Singleton.Instance.SetState();
        SetRelicsTap();
    }
    /// <summary>
    /// Lists relic ids not in savRelics, shuffles them, thins the list by grade until three or
    /// fewer remain, pads it with -10, then stores the result.
    /// </summary>
    void SetRelics() // 3개 뽑아오기
    {
        // Every slot holds -2 while the draw runs.
        for (int i = 0; i < Singleton.Instance.savShopRelic.Count; i++)
        {
            Singleton.Instance.savShopRelic[i] = -2;
        }
        int cnt = 0;
        List<int> listRelicsLeft = new List<int>();
        for (int i = 0; i < Singleton.Instance.dbRelics.Count; i++)
        {
            listRelicsLeft.Add(i);
        }
        // 가지고 있는 유물은 등장하지 않음
        for (int i = 0; i < Singleton.Instance.savRelics.Count; i++)
        {
            listRelicsLeft.Remove(Singleton.Instance.savRelics[i]);
        }

        int num = 0;
        List<int> listGetRelics = new List<int>();
        // Taking a random element each pass moves all unowned ids into listGetRelics in random
        // order.
        while (listRelicsLeft.Count > 0)
        {
            num = Random.Range(0, listRelicsLeft.Count);
            listGetRelics.Add(listRelicsLeft[num]);
            listRelicsLeft.RemoveAt(num);
        }

        int cnt2 = 0;
        // Walks the list in a cycle with cnt. The relic at cnt stays only if a roll from 0 to 999
        // is at or below its grade's threshold (30, 75, 100, 175 or 300 for grades 1 to 5), so a
        // grade 5 relic survives with chance 301 in 1000. A removal shifts the next relic into
        // position cnt, so cnt advances only when the count is unchanged, and it wraps to 0 at the
        // end.
        while (true)
        {
            if (listGetRelics.Count <= 3) { break; }
            int cntRelics = listGetRelics.Count;
            num = Random.Range(0, 1000);
            switch ((int)Singleton.Instance.dbRelics[listGetRelics[cnt]]["Grade"])
            {
                case 1:
                    if (num > 30)
                    {
                        listGetRelics.RemoveAt(cnt);
                    }
                    break;

                case 2:
                    if (num > 75)
                    {
                        listGetRelics.RemoveAt(cnt);
                    }
                    break;
                case 3:
                    if (num > 100)
                    {
                        listGetRelics.RemoveAt(cnt);
                    }
                    break;
                case 4:
                    if (num > 175)
                    {
                        listGetRelics.RemoveAt(cnt);
                    }
                    break;
                case 5:
                    if (num > 300)
                    {
                        listGetRelics.RemoveAt(cnt);
                    }
                    break;
            }
            if (listGetRelics.Count == cntRelics) { cnt++; }
            cnt2++;
            if (cnt >= listGetRelics.Count)
            {
                cnt = 0;
            }
        }

        // Pads to three entries with -10; for example, a single surviving relic becomes [id, -10,
        // -10].
        for (int i = 0; i < 3; i++)
        {
            if (listGetRelics.Count < 3)
            {
                listGetRelics.Add(-10);
            }
        }

        // Writes the entries to the slots and PlayerPrefs so the draw persists; ViewRelics and
        // SetRelicsTap read them back.
        for (int i = 0; i < Singleton.Instance.savShopRelic.Count; i++)
        {
            Singleton.Instance.savShopRelic[i] = listGetRelics[i];
            PlayerPrefs.SetInt("ShopRelic" + i, listGetRelics[i]);
        }

    }
}
