/*
 * Plays one hand attack. Spawn shows a crack, then after 0.3 seconds raises the hand to local y 0
 * over 0.2 seconds. After a second it lowers the hand back to y -1, and after one more second it
 * resets. Reset hides both objects, kills the hand's tween and puts the hand back at y -1; it also
 * runs on Awake.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MinigameGiantAtmaAvoider_Hand : MonoBehaviour
{
    public GameObject crack;
    public GameObject hand;

    private void Awake()
    {
        Reset();
    }

    public void Reset()
    {
        crack.SetActive(false);
        hand.SetActive(false);
        hand.transform.DOKill();
        var pos = hand.transform.localPosition;
        pos.y = -1f;
        hand.transform.localPosition = pos;
    }

    public void Spawn()
    {
        StartCoroutine(SpawnCoroutine());
    }

    public IEnumerator SpawnCoroutine()
    {
        crack.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        hand.gameObject.SetActive(true);
        hand.transform.DOLocalMoveY(0f, 0.2f);
        yield return new WaitForSeconds(1f);
        hand.transform.DOLocalMoveY(-1, 0.2f);
        yield return new WaitForSeconds(1f);
        Reset();
    }
}
