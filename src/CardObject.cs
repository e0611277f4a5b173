/*
 * Drives one dealt card each frame. It shows either the hidden-card sprite or its card's face,
 * sorts by its place in the hand, and glides toward a slot worked out from the GameManager hand it
 * belongs to.
 */
using UnityEngine;

public class CardObject : MonoBehaviour
{
    public GameManager.Card assignedCard;

    public SpriteRenderer GfxRenderer;

    public bool hidden;

    public int Index;
    public bool DealersHand;

    public float LerpSpeed = 6;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Index is the card's place in its hand, so later cards draw on top of earlier ones.
        GfxRenderer.sortingOrder = Index;
        if (hidden)
        {
            GfxRenderer.sprite = GameManager.instance.HiddenCard;
        }
        else
        {
            GfxRenderer.sprite = assignedCard.CardGFX;
        }

        Vector3 newPos;

        if(DealersHand)
        {
            float cardCount = GameManager.instance.Dealershand.Count;
            // Centres the hand on its anchor. With 3 cards and spacing 1 the first slot is 1 unit
            // left of the anchor, so the slots sit at -1, 0 and +1.
            float xPos = GameManager.instance.dealerPos.position.x - ((cardCount - 1) * GameManager.instance.cardSpacing) / 2;

            newPos = new Vector3(xPos + Index * GameManager.instance.cardSpacing,
                GameManager.instance.dealerPos.position.y,
                GameManager.instance.dealerPos.position.z);
        }
        else
        {
            float cardCount = GameManager.instance.playersHand.Count;
            float xPos = GameManager.instance.playerPos.position.x - ((cardCount - 1) * GameManager.instance.cardSpacing) / 2;

            newPos = new Vector3(xPos + Index * GameManager.instance.cardSpacing, 
                GameManager.instance.playerPos.position.y, 
                GameManager.instance.playerPos.position.z);
        }

        if(Vector3.Distance(transform.position,newPos) > 0.01f)
        {
            // Each frame covers a LerpSpeed * deltaTime share of the remaining distance, easing
            // in, and movement stops once the card is within 0.01 units.
            transform.position = Vector3.Lerp(transform.position,newPos, LerpSpeed * Time.deltaTime);
        }
    }
}
