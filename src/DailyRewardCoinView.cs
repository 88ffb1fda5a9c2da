/*
 * Animates a group of coins flying from a box to a target and splits the reward among them. InitUi
 * credits the full amount to the player at once. moveToTarget then sends each coin 0.1 seconds
 * apart, each arrival dispatches its share as a gold update, and the object destroys itself 0.6
 * seconds after the last coin starts.
 */
using Game;
using ZenmeNia;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

public class DailyRewardCoinView : GameView {

    [SerializeField]
    private GameObject[] Allcoins;

    private Transform moveTarget;

    private int CoinNum;

    private int coinRemainNum;

    /// <summary>
    /// Shares are queued in start order and dequeued on arrival; every move lasts 0.5 seconds, so
    /// they finish in that same order.
    /// </summary>
    private Queue coinNumQueue;

    [Inject]
    public GoldUpdateSignal mGoldUpdateSignal { get; set; }

    [Inject]
    public GameGLDControl gldControl { get; set; }

    public void InitUi(Transform target,int coinNum)
    {
        moveTarget = target;
        CoinNum = coinNum;
        coinRemainNum = coinNum;
        gldControl.RoleProfileUnit.IncreaseMainRoleCurrency(coinNum, true, "daily reward");
        StartCoroutine(moveToTarget());
    }

    IEnumerator moveToTarget()
    {
        if (moveTarget == null) {
            yield break;
        }
        int coinCount = Allcoins.Length;
        int coinShare = 0;
        if (coinNumQueue == null) {
            coinNumQueue = new Queue ();
        }
        for (int i = 0; i < coinCount; i++) {
            if (Allcoins [i] != null) {
                if (i != coinCount - 1) {
                    // Every coin but the last gets a random share from 5 up to below CoinNum
                    // divided by the coin count, and the last gets the rest; 100 over 4 coins
                    // gives three shares of 5 to 24 and the remainder to the last.
                    coinShare = Random.Range (5, CoinNum / coinCount);
                    coinRemainNum -= coinShare;
                } else {
                    coinShare = coinRemainNum;
                }

                coinNumQueue.Enqueue (coinShare);
                LeanTween.scale (Allcoins [i],Vector3.one,0.3f);
                LeanTween.move (Allcoins [i], moveTarget.position, 0.5f).setEase(LeanTweenType.easeInQuad).onComplete = () => {
                    TallenorAudio.PlaySound(TallenorAudioID.Coins_Drop, false);
                    mGoldUpdateSignal.Dispatch((int)coinNumQueue.Dequeue(),false);
                };
                yield return new WaitForSeconds (0.1f);
            }
        }
        yield return new WaitForSeconds(0.6f);
        Destroy(gameObject); 
    }
}
