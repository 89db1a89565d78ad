/*
 * At start each pit hides its own sprite and enables all its child pieces. It then switches off
 * the edge pieces that face any other pit within 2 units, so that adjoining pits show no border
 * between them.
 */
using UnityEngine;

public class Pit : MonoBehaviour
{
    public Transform pos;

    public GameObject leftEdge;
    public GameObject rightEdge;
    public GameObject bottomEdge;
    public GameObject topEdge;
    public GameObject bottomBlocker;
    public GameObject wall;
    public GameObject smallGradiant;
    public GameObject bigGradiant;

    private void Start()
    {
        GetComponent<SpriteRenderer>().enabled = false;

        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(true);
        }

        var pits = FindObjectsOfType<Pit>();

        foreach (var pit in pits)
        {
            // Uses the full 3D distance and skips the pit itself.
            if ((transform.position - pit.transform.position).magnitude < 2 && pit != this)
            {
                var deltaPos = (pit.transform.position - transform.position);
                // Multiplying by right or up keeps only the dominant axis. A neighbour at (-1,
                // 0.3) gives (-1, 0), which turns off leftEdge. When |x| equals |y|, the vertical
                // axis is kept.
                var dir = ((Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y)) ? Vector2.right : Vector2.up) * deltaPos;
                var dirNorm = dir.normalized;

                if (dirNorm.x < -0.1)
                {
                    leftEdge.SetActive(false);
                }

                if (dirNorm.x > 0.1)
                {
                    rightEdge.SetActive(false);
                }

                // A neighbour below also removes the bottom blocker, and a neighbour above also
                // removes the wall.
                if (dirNorm.y < -0.1)
                {
                    bottomEdge.SetActive(false);
                    bottomBlocker.SetActive(false);
                }

                if (dirNorm.y > 0.1)
                {
                    topEdge.SetActive(false);
                    wall.SetActive(false);
                }
            }
        }
    }
}
