using UnityEngine;

public class SortingLayer : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;
    public SpriteRenderer SpriteRenderer => _spriteRenderer ?? (_spriteRenderer = GetComponent<SpriteRenderer>());

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Lower objects draw in front; y = 1.2345 gives order -1235. The factor 1000 separates
        // positions down to 0.001 units.
        SpriteRenderer.sortingOrder = Mathf.RoundToInt(-transform.position.y * 1000);
    }
}
