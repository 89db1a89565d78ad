/*
 * Two hand rigs around the player. Each rig has a pivot (left/right), an offset part
 * (left2/right2) positioned along the pivot's right axis, and a pulsing part (left3/right3).
 * Update sways the pivots' rotation and pulses the scale with sine waves. PlaceAroundPlayer moves
 * both pivots onto the player with new random base angles. Grab pulls both offsets in toward the
 * player and invokes its callback once the left one is within grabDistance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hands : MonoBehaviour
{
    public GameManager gameManager;

    public Transform left;
    public Transform left2;
    public Transform left3;
    public Transform right;
    public Transform right2;
    public Transform right3;

    public Vector3 leftStartSize;
    public Vector3 rightStartSize;

    public Vector3 leftStartRotation;
    public Vector3 rightStartRotation;

    public float distance = 1;
    public float grabDistanceStart = 1;
    public float maxAngle = 70;
    public float rotateSpeed = 1;
    public float rotateAmount = 5;
    public float scaleSpeed = 1;
    public float scaleAmount = 0.2f;
    public float grabTime = 1;

    public float grabDistance = 0.5f;

    public bool grabing = false;

    private void Awake()
    {
        // Stores the authored scales as the base that Update oscillates around.
        leftStartSize = left3.localScale;
        rightStartSize = right3.localScale;
    }

    public void Update()
    {
        left3.localScale = leftStartSize + Vector3.one * Mathf.Sin(Time.time * scaleSpeed) * scaleAmount;
        // The right hand's sine is shifted by 0.5 radians so the two hands do not pulse in step.
        right3.localScale = rightStartSize + Vector3.one * Mathf.Sin(Time.time * scaleSpeed + 0.5f) * scaleAmount;

        left.eulerAngles = leftStartRotation + Vector3.forward * Mathf.Sin(Time.time * rotateSpeed) * rotateAmount;
        right.eulerAngles = rightStartRotation + Vector3.forward * Mathf.Sin(Time.time * rotateSpeed + 0.5f) * rotateAmount;
    }

    public void PlaceAroundPlayer()
    {
        left.position = gameManager.player.transform.position;
        // The rotation is zeroed before its right axis is read, so the offset is set along an
        // unrotated axis. Update then turns the pivot to the random base angle, which swings the
        // hand around the player.
        left.eulerAngles = Vector3.zero;
        leftStartRotation = Vector3.forward * UnityEngine.Random.Range(-maxAngle, maxAngle);
        left2.localPosition = - left.transform.right * distance;
        right.position = gameManager.player.transform.position;
        right.eulerAngles = Vector3.zero;
        rightStartRotation = Vector3.forward * UnityEngine.Random.Range(-maxAngle, maxAngle);
        right2.localPosition = right.transform.right * distance;
    }

    public void Grab(Action callback)
    {
        gameManager.handsGrabbing = true;
        grabing = true;
        PlaceAroundPlayer();

        // Applies this frame's sway immediately, so the hands start grabDistanceStart away along
        // their current angles.
        left.eulerAngles = leftStartRotation + Vector3.forward * Mathf.Sin(Time.time * rotateSpeed) * rotateAmount;
        right.eulerAngles = rightStartRotation + Vector3.forward * Mathf.Sin(Time.time * rotateSpeed + 0.5f) * rotateAmount;

        right2.localPosition = right.transform.right * grabDistanceStart;
        left2.localPosition = - left.transform.right * grabDistanceStart;

        StartCoroutine(IEGrab(callback));
    }

    public IEnumerator IEGrab(Action callback)
    {
        // Speed covers grabDistanceStart in grabTime. With the defaults (1 unit over 1 s) the
        // hands move 1 unit per second and stop at 0.5, about half a second later.
        float speed = grabDistanceStart / grabTime;

        // Only the left hand's distance ends the loop; both start at the same distance and move at
        // the same speed.
        while (Vector3.Distance(Vector3.zero, left2.localPosition) > grabDistance)
        {
            // Keeps both pivots on the player so the grab follows a moving player.
            right.position = gameManager.player.transform.position;
            left.position = gameManager.player.transform.position;
            // Converting to Vector2 sets the offset's z to 0.
            left2.localPosition = Vector2.MoveTowards(left2.localPosition, Vector3.zero, speed * Time.deltaTime);
            right2.localPosition = Vector2.MoveTowards(right2.localPosition, Vector3.zero, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        callback?.Invoke();
    }
}
