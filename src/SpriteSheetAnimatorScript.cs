/*
 * Plays a customer's sprite sheet on this object's SpriteRenderer. The sheet is the sprite the
 * renderer holds when Reset runs (a skin set by CharacterScript); each Anim is a row of it, read
 * from the top, whose first framesCount cells loop every frameTime seconds. The sheet is cut into
 * as many rows and columns as the anims use. SetAnim restarts only when the name changes, since
 * callers set it every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteSheetAnimatorScript : MonoBehaviour
{
    public List<Anim> anims = new List<Anim>();

    [Header("Длительность кадра, с")]
    public float frameTime = 0.1f;

    SpriteRenderer rend;
    Sprite sheet;
    /// <summary>
    /// The last frame put on the renderer; Reset keeps the old sheet while the renderer still
    /// shows it, and takes a new sheet otherwise.
    /// </summary>
    Sprite shown;
    Sprite[,] frames;
    Anim current;
    int frame;
    float timer;

    public void Reset()
    {
        rend = GetComponent<SpriteRenderer>();
        if (rend.sprite != shown)
        {
            sheet = rend.sprite;
            int rows = 1, columns = 1;
            foreach (Anim a in anims)
            {
                rows = Mathf.Max(rows, a.row + 1);
                columns = Mathf.Max(columns, a.framesCount);
            }
            frames = new Sprite[rows, columns];
        }
        current = new Anim();
        frame = 0;
        timer = 0;
    }

    public void SetAnim(string name)
    {
        if (current.name == name)
        {
            return;
        }
        current = anims.Find(a => a.name == name);
        frame = 0;
        timer = 0;
        ShowFrame();
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer < frameTime || current.framesCount < 2)
        {
            return;
        }
        timer -= frameTime;
        frame = (frame + 1) % current.framesCount;
        ShowFrame();
    }

    void ShowFrame()
    {
        if (frames[current.row, frame] == null)
        {
            float w = sheet.rect.width / frames.GetLength(1);
            float h = sheet.rect.height / frames.GetLength(0);
            Rect cell = new Rect(sheet.rect.x + frame * w, sheet.rect.yMax - (current.row + 1) * h, w, h);
            frames[current.row, frame] = Sprite.Create(sheet.texture, cell, new Vector2(0.5f, 0.5f));
        }
        shown = rend.sprite = frames[current.row, frame];
    }
}
