using UnityEngine;

public class HeartController : MonoBehaviour
{
    public int hitPointValue;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Texture2D texture;

        if (GameUtils.GetPlayerController().hitPoints >= this.hitPointValue)
        {
            texture = Resources.Load("Sprites/UI/heart_01") as Texture2D;
        }
        else
        {
            texture = Resources.Load("Sprites/UI/heart_73") as Texture2D;
        }

        Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, 8, 8), new Vector2(0.5f, 0.5f));
        this.GetComponent<SpriteRenderer>().sprite = sprite;
    }
}
