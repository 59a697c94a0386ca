/*
 * Shows a localized title card over the camera: a coroutine dims the dialogue fader, spawns a
 * title prefab at the camera, shrinks it into place, holds it, then fades it, grows it away and
 * destroys it. waitForCompletion decides whether the block continues at once or after the card is
 * gone.
 */
using DG.Tweening;
using Fungus;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[CommandInfo("Minigame", "ShowMinigameTitleText", "ShowMinigameTitleText")]
public class ShowMinigameTitleText : Command
{
    public StringData text;
    public LocalizationKey textKey;

    public bool waitForCompletion = true;
    public override void OnEnter()
    {
        StartCoroutine(ShowMinigameTitleTextCoroutine());

        if(!waitForCompletion)
        {
            Continue();
        }
    }


    public IEnumerator ShowMinigameTitleTextCoroutine()
    {

        //fade to black
        AsftuMainCamera.Instance.dialogueFader.DOColor(new Color(0, 0, 0, .3f), 0.3f).SetEase(Ease.OutQuad);

        LocalizedTextMeshPro textObject = GameObject.Instantiate(Resources.Load<GameObject>("MinigameTitleText")).GetComponent<LocalizedTextMeshPro>();
        textObject.Key = textKey;
        // The camera's x and y are kept and z is set to 0, so the card sits on the z = 0 plane.
        Vector3 pos = AsftuMainCamera.Instance.transform.position;
        pos.z = 0;
        textObject.transform.position = pos;
        textObject.transform.localScale = new Vector3(2, 2, 2);

        yield return textObject.transform.DOScale(Vector3.one, 0.75f).SetEase(Ease.InQuad).WaitForCompletion();

        yield return new WaitForSeconds(2.5f);

        // The fader, the text fade and the scale-out start together; only the scale-out is waited
        // on before the object is destroyed.
        AsftuMainCamera.Instance.dialogueFader.DOColor(new Color(0, 0, 0, 0f), 0.3f).SetEase(Ease.OutQuad);
        textObject.GetComponent<TextMeshPro>().DOFade(0, .3f);
        yield return textObject.transform.DOScale(new Vector3(2, 2, 2), 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
        Destroy(textObject.gameObject);

        yield return new WaitForSeconds(0.15f);

        // When waiting, the block resumes about 3.7 seconds after entry (0.75 + 2.5 + 0.3 + 0.15).
        if (waitForCompletion)
        {
            Continue();
        }
    }

    public override string GetSummary()
    {
        if(textKey != null)
        {
            return textKey.name;
        }

        return "Error: no key";
    }
}
