/*
 * Drives two shader materials that reveal the scene around the player. Update feeds them the
 * player's position each frame. Show triggers the player's clap animation, then animates
 * _AnimTime, _AnimFade and the hands' alpha: a curved fade-in, a hold of showTime, and a linear
 * fade-out while claps remain. Awake starts the materials in the hidden state, and quitting sets
 * them fully shown at a very large distance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ClapEffect : MonoBehaviour
{
    public GameManager gameManager;
    public float fadeInTime = 0.1f;
    public float showTime   = 0.3f;
    public float fadeOutTime = 0.1f;
    public AnimationCurve fadeInCurvce;
    public Material material;
    public Material materialHands;

    public float targetScale = 30f;

    private void Awake()
    {
        SetDist(50);
        SetFade(0, 1, 0);
    }

    public void SetPlayerPos(Vector3 pos)
    {
        material.SetVector("_PlayerPos", new Vector4(pos.x, pos.y, pos.z, 0));
        materialHands.SetVector("_PlayerPos", new Vector4(pos.x, pos.y, pos.z, 0));
    }

    /// <summary>
    /// fade scales the reveal. SetFade(0, 1, 0) is the hidden state that the coroutine returns to
    /// after each clap.
    /// </summary>
    public void SetFade(float time, float fade, float handAlpa)
    {
        material.SetFloat("_AnimTime", time);
        material.SetFloat("_AnimFade", fade);

        materialHands.SetFloat("_AnimTime", time);
        materialHands.SetFloat("_AnimFade", fade);
        materialHands.SetColor("_Color", new Color(1,1,1,handAlpa));
    }

    public void SetDist(float dist)
    {
        material.SetFloat("_AnimMaxDist", dist);
        materialHands.SetFloat("_AnimMaxDist", dist);
    }

    private void OnApplicationQuit()
    {
        SetDist(99999);
        SetFade(1, 1, 1);
        SetPlayerPos(Vector3.zero);
    }

    private void Update()
    {
        if(gameManager.player != null)
        {
            SetPlayerPos(gameManager.player.transform.position);
        }
    }

    public void Show(Action callback)
    {
        gameManager.player.GetComponent<PlayerAnimator>().Clap();

        StartCoroutine(IEShow(callback));
    }

    IEnumerator IEShow(Action callback)
    {
        float step = 0;

        // step grows by deltaTime / fadeInTime. With fadeInTime 0.1 at 60 fps it passes 1 in about
        // six frames, and the curve is evaluated at the final value even when that value
        // overshoots 1.
        while(step < 1)
        {
            step += Time.deltaTime / fadeInTime;
            SetFade(fadeInCurvce.Evaluate(step), 1, fadeInCurvce.Evaluate(step));
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(showTime);

        // After the last clap the effect is left at full strength rather than fading out, but the
        // callback still runs.
        if (gameManager.clapCounter.countRemaining > 0)
        {
            step = 1;
            while (step > 0)
            {
                step -= Time.deltaTime / fadeOutTime;
                SetFade(1, step, step);
                yield return new WaitForEndOfFrame();
            }
            SetFade(0, 1, 0);
        }

        callback?.Invoke();
    }
}
