using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Door whose collider is on only while unlocked, so the player can walk in to leave the level;
/// an optional lock icon animates.
/// </summary>
public class DoorBehaviour : MonoBehaviour
{
    public Sprite lockedSprite;
    public Sprite openSprite;

    public bool startLocked;


    public SpriteRenderer lockIcon;
    public Sprite[] lockSprites;
    public Sprite[] doneSprites;

    private void Awake()
    {
        // Doors that start locked drop the lock icon, so only initially open doors animate it.
        if (startLocked)
        {
            if (lockIcon)
            {
                lockIcon.gameObject.SetActive(false);
            }

            lockIcon = null;
        }

        SetLocked(startLocked);

    }

    public void SetLocked(bool locked)
    {
        GetComponent<Collider2D>().enabled = !locked;
        GetComponent<SpriteRenderer>().sprite = locked? lockedSprite : openSprite;

        if (lockIcon)
        {
            // Locking loops the lock animation; unlocking replaces it with the one-shot unlock sequence.
            StopAllCoroutines();
            lockIcon.enabled = true;
            StartCoroutine(locked ? LockAnimation() : UnlockAnimation());
        }
    }


    IEnumerator LockAnimation()
    {
        int index = 0;
        while (true)
        {
            lockIcon.sprite = lockSprites[(++index) % lockSprites.Length];
            // Frame delay works out to about 0.133 seconds.
            yield return new WaitForSeconds(0.2f / 0.45f * 0.3f);
        }

    }


    IEnumerator UnlockAnimation()
    {
        for(int i=0;i<doneSprites.Length;i++)
        {
            lockIcon.sprite = doneSprites[i];
            yield return new WaitForSeconds(0.2f / 0.45f * 0.3f);
        }

        lockIcon.enabled = false;

        
    }
}
