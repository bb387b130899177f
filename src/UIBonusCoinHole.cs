/*
 * Plays a bonus-coin drop. StartBonusCoin resets the counters, plays one of two sounds and starts
 * spawning coins one at a time, 0.12 s apart, until numGetCoin coins exist. Each coin falls from y
 * 80 to y -160 in 0.34 s. When the finished count equals the made count, the coins are destroyed
 * after 0.5 s and the object deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIBonusCoinHole : MonoBehaviour
{
    public GameObject BonusCoinPrefab;

    public GameObject CoinHolder;

    List<GameObject> listBonusCoins;

    int numGetCoin;

    int numMakeCoin;

    int numAnimCompCoin;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartBonusCoin(int num)
    {
        listBonusCoins = new List<GameObject>();

        numGetCoin = num;
        numMakeCoin = 0;

        numAnimCompCoin = 0;

        Debug.Log("numMakeCoin = " + numMakeCoin);

        // Only a count of exactly 10 uses the larger sound; every other count uses the other one.
        if (num == 10) {
            AudioPlayer.PlaySe(Const.SE_BONUS_COIN10);
        } else {
            AudioPlayer.PlaySe(Const.SE_BONUS_COIN5);
        }

        // MakeCoin runs at least once, so a num of 0 or less still drops one coin.
        MakeCoin();
    }

    void MakeCoin()
    {
        this.numMakeCoin++;

        GameObject bonusCoin = Instantiate(BonusCoinPrefab, Vector3.zero, Quaternion.identity);
        bonusCoin.transform.SetParent(this.CoinHolder.transform);
        bonusCoin.transform.localScale = Vector3.one;

        RectTransform bonusCoinRt = bonusCoin.GetComponent<RectTransform>();
        bonusCoinRt.anchoredPosition = new Vector3(6.3f, 80);
        bonusCoinRt.DOAnchorPosY(-160, 0.34f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            this.numAnimCompCoin++;

            // Coins spawn every 0.12 s and each fall lasts 0.34 s, so a newer coin is still
            // falling until spawning stops. In practice this match happens once, when the last
            // coin lands.
            if (this.numAnimCompCoin == this.numMakeCoin)
            {
                StartCoroutine("WaitForDestroy");
            }
        });

        listBonusCoins.Add(bonusCoin);

        if (this.numMakeCoin < this.numGetCoin)
        {
            StartCoroutine("WaitForMakeCoin");
        }
    }


    private IEnumerator WaitForMakeCoin()
    {
        yield return new WaitForSeconds(0.12f);

        MakeCoin();
    }

    private IEnumerator WaitForDestroy()
    {
        yield return new WaitForSeconds(0.5f);

        foreach(GameObject g in listBonusCoins)
        {
            Destroy(g);
        }

        listBonusCoins.Clear();

        gameObject.SetActive(false);
    }
}
