/*
 * Shows one icon per remaining clap and, whenever a clap is removed, sets the game manager's music
 * intensity from clapIntensities, indexed by the level's clap total and the claps used so far.
 * FadeAway runs the level intro. It holds the counter centred for two seconds and fades it out. It
 * then moves the counter to a corner and fades it back in while lifting the black overlay, and
 * finally invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClapCounter : MonoBehaviour
{
    public GameManager gameManager;

    public GameObject clapImagePrafab;
    public GameObject clapImagePrafab2;
    public GameObject root;
    public Transform clapImageRoot;
    public List<GameObject> images;
    public CanvasGroup canvasGroup;

    public Vector2 cornerPos;
    public float cornerScale;

    private int countOriginal = 5;
    public int countRemaining = 5;

    public void Setup(int claps)
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < clapImageRoot.childCount; i++)
            Destroy(clapImageRoot.GetChild(i).gameObject);

        images.Clear();
        countOriginal = claps;
        countRemaining = claps;

        for (int i = 0; i < countOriginal; i++)
        {
            // Only the last icon uses clapImagePrafab. With claps = 3, icons 0 and 1 come from
            // clapImagePrafab2 and icon 2 comes from clapImagePrafab.
            var go = Instantiate(i == (countOriginal - 1) ? clapImagePrafab : clapImagePrafab2, Vector3.zero, Quaternion.identity, clapImageRoot);
            images.Add(go);
        }

        // Row n of the table has n + 1 entries, and rows exist only for 0 to 6 claps. With claps =
        // 3 this reads row 3 at index 0 (Low), and it reaches index 3 once every clap is used.
        gameManager.intensity = gameManager.clapIntensities[countOriginal][countOriginal-countRemaining];
    }

    public void RemoveClap()
    {
        if (countRemaining > 0)
        {
            var image = images[0];
            images.Remove(image);

            countRemaining--;
            Destroy(image);

            gameManager.intensity = gameManager.clapIntensities[countOriginal][countOriginal - countRemaining];
        }
    }

    public void FadeAway(Action callback)
    {
        canvasGroup.alpha = 1;
        root.transform.localPosition = Vector3.zero;
        root.transform.localScale = Vector3.one;
        StartCoroutine(IEFadeAway(callback));
    }

    IEnumerator IEFadeAway(Action callback)
    {
        yield return new WaitForSeconds(2);

        while(canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        root.transform.localPosition = cornerPos;
        root.transform.localScale = Vector3.one * cornerScale;

        while (canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += Time.deltaTime;
            gameManager.SetBlackOverlay(1f - canvasGroup.alpha);

            yield return new WaitForEndOfFrame();

        }
        callback?.Invoke();
    }
}
