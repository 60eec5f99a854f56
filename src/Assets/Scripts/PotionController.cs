using UnityEngine;

public class PotionController : MonoBehaviour
{
    public int potionCount;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Sprite sprite;

        if (GameUtils.GetPlayerController().numPotions >= this.potionCount)
        {
            Texture2D texture = Resources.Load("Sprites/UI/potion_286") as Texture2D;
            sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, 16, 16), new Vector2(0.5f, 0.5f));
        }
        else
        {
            sprite = null;
        }

        this.GetComponent<SpriteRenderer>().sprite = sprite;
    }
}
