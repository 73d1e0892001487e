/*
 * Cycles an Image through a sprite array while enabled. It restarts at the first sprite on each
 * enable and stops the repeating timer on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour
{
    public Image graphic;
    public Sprite[] Sprites;
    private int index = 0;
    private float switchTime = 0.3f;

    void Awake()
    {
        if (graphic == null)
        {
            graphic = this.GetComponent<Image>();
        }
    }

    // cycle sprites
    void nextSprite()
    {
        // Wraps around: with 4 sprites, index 3 becomes (3+1)%4 = 0.
        this.index = ((this.index + 1) % this.Sprites.Length);
        this.graphic.sprite = this.Sprites[this.index];
    }

    // disable animation
    void OnDisable()
    {
        CancelInvoke("nextSprite");
    }

    // enable animation
    void OnEnable()
    {
        this.index = 0;
        // Sprites must hold at least one entry, or indexing here throws.
        this.graphic.sprite = this.Sprites[this.index];

        // The first switch happens after 0.75 s, then every 0.3 s.
        InvokeRepeating("nextSprite", 0.75f, this.switchTime);
    }
}
