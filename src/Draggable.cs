/*
 * A glyph the player drags with the left mouse button and right-clicks to split. Its level and
 * colour choose its collider size and sprite. Dropping it onto a glyph of the same level and
 * colour merges both into one of the next level, and reaching a red level 7 wins. Mouse handlers
 * only move target, and Update eases the transform towards it each frame. The fake flag freezes a
 * glyph against movement and every mouse handler: the Target message and Fade set it, while Init
 * and the YouWin message clear it. Merges and accepted right-clicks each call Score.Increment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Draggable : MonoBehaviour
{

    public int level;
    public bool red;

    /// <summary>
    /// When set, Start calls Init with the level and red values already on the component; glyphs
    /// spawned from code leave it clear and call Init themselves.
    /// </summary>
    public bool initOnStart;
    
    private Vector3 screenPoint;
    private Vector3 offset;
    /// <summary>
    /// World position the glyph eases towards; Init sets it to the spawn position, so a new glyph
    /// stays put until it is dragged.
    /// </summary>
    private Vector3 target;
    /// <summary>
    /// Fraction of the remaining distance covered per second in Update's Lerp; at 5 and 60 frames
    /// per second, each frame closes about 8% of the gap.
    /// </summary>
    public float dragspeed = 5f;

    private BoxCollider2D box;

    private bool fake;

    private void Start()
    {
        if (initOnStart)
        {
            Init(level, red);
        }
    }

    public enum HelpfulMessage
    {
        Target,
        Drag,
        Onto,
        Rightclick,
        GoodLuck,
        YouWin
    }

    /// <summary>
    /// Set by the Rightclick message; a right-click on such a glyph spawns the fixed tutorial set
    /// instead of the level's normal split.
    /// </summary>
    public bool rightclicker;

    /// <summary>
    /// Tutorial markers: a glyph with drag shows the Drag hint in Init, and if it is released on
    /// nothing it shows the Onto hint on ontoObject; drag or onto glyphs spawn GoodLuck when they
    /// merge.
    /// </summary>
    public bool drag;
    public bool onto;
    public GameObject ontoObject;


    /// <summary>
    /// Spawns the matching prefab from Resources as a child of this glyph, so the message follows
    /// it. Target freezes the glyph and YouWin unfreezes it, which only holds if called after Init,
    /// because Init clears fake.
    /// </summary>
    public void ShowMessage(HelpfulMessage help)
    {
        switch (help)
        {
            case HelpfulMessage.Drag:
                {
                    Instantiate(Resources.Load("Prefabs/Messages/Drag"), transform);
                }
                break;

            case HelpfulMessage.Onto:
                {
                    Instantiate(Resources.Load("Prefabs/Messages/Onto"), transform);
                }
                break;

            case HelpfulMessage.Rightclick:
                {
                    Instantiate(Resources.Load("Prefabs/Messages/Rightclick"), transform);
                    rightclicker = true;
                }
                break;

            case HelpfulMessage.GoodLuck:
                {
                    Instantiate(Resources.Load("Prefabs/Messages/GoodLuck"), transform);
                }
                break;

            case HelpfulMessage.Target:
                {
                    Instantiate(Resources.Load("Prefabs/Messages/Target"), transform);
                    fake = true;
                }
                break;

            case HelpfulMessage.YouWin:
                {
                    Instantiate(Resources.Load("Prefabs/Messages/Youwin"), transform);
                    fake = false;
                }
                break;
        }
    }

    public void Init(int wantedlevel, bool wantedRed)
    {
        fake = false;

        level = wantedlevel;
        red = wantedRed;

        // Each call adds a new BoxCollider2D and SpriteRenderer, so Init runs once per glyph, and
        // before any mouse handler that uses box.
        box = gameObject.AddComponent<BoxCollider2D>();
        Vector2 size;
        int maxrand;
        // Each level has its own collider size and maxrand, which bounds how many sprite variants
        // are drawn from; level 1 and any unlisted level take the default case.
        switch (level)
        {
            case 7:
                size = new Vector2(1.1f, 1.39f);
                maxrand = 1;
                break;
            case 6:
                size = new Vector2(1.1f, 1.06f);
                maxrand = 5;
                break;
            case 5:
                size = new Vector2(0.87f, 1.09f);
                maxrand = 24;
                break;
            case 4:
                size = new Vector2(0.8f, 0.95f);
                maxrand = 17;
                break;
            case 3:
                size = new Vector2(0.67f, 0.81f);
                maxrand = 15;
                break;
            case 2:
                size = new Vector2(0.65f, 0.64f);
                maxrand = 11;
                break;
            default:
                size = new Vector2(0.5f, 0.5f);
                maxrand = 3;
                break;
        }
        


        box.size = size;

        // Unity's integer Range excludes its upper bound, so i runs from 0 to maxrand - 2, and for
        // level 7 Range(0, 0) returns 0. Adding i to 65 gives a capital letter from A; for
        // example, a red level 3 glyph with i = 1 loads Glyphs/Red/3B.
        int i = UnityEngine.Random.Range(0, maxrand - 1);
        char letter = (char)(65 + i);

        string choice = "Glyphs/" + (red ? "Red/" : "Black/") + level + letter.ToString();
        SpriteRenderer rend = gameObject.AddComponent<SpriteRenderer>();

        rend.sprite = Resources.Load<Sprite>(choice);

        target = transform.position;


        if (drag)
        {
            ShowMessage(HelpfulMessage.Drag);
        }
    }

    private void Update()
    {
        if (fake)
        {
            return;
        }

        transform.position = Vector3.Lerp(transform.position, target, dragspeed*Time.deltaTime);
    }

    private void OnMouseOver()
    {
        if (fake)
        {
            return;
        }

        // Right-button presses are polled here because Unity's OnMouseDown only reports the left
        // button.
        if (Input.GetMouseButtonDown(1))
        {
            OnRightClick();
        }

    }

    private void OnRightClick()
    {
        if (fake)
        {
            return;
        }

        // Every accepted right-click shows an explosion and counts once on the Score, even at
        // level 1, which then returns without being destroyed.
        Instantiate(Resources.Load("Prefabs/Explosion"),transform.position-Vector3.forward,Quaternion.identity);
        FindObjectOfType<Score>().Increment();

        if (rightclicker)
        {
            // Tutorial split: two black level 3 glyphs (one marked onto, one marked drag with the
            // first as its ontoObject), plus a black level 6 and a red level 4, each placed within
            // half a unit of this glyph.
            Vector3 rand = 0.5f*UnityEngine.Random.insideUnitCircle;
            GameObject spawned1 = Instantiate(Resources.Load("Prefabs/Glyph"), transform.position + rand, Quaternion.identity) as GameObject;
            spawned1.GetComponent<Draggable>().onto = true;
            spawned1.GetComponent<Draggable>().Init(3,false);

            rand = 0.5f * UnityEngine.Random.insideUnitCircle;
            GameObject spawned2 = Instantiate(Resources.Load("Prefabs/Glyph"), transform.position + rand, Quaternion.identity) as GameObject;
            // drag is set before Init because Init reads it to show the Drag hint.
            spawned2.GetComponent<Draggable>().drag = true;
            spawned2.GetComponent<Draggable>().ontoObject = spawned1;
            spawned2.GetComponent<Draggable>().Init(3, false);

            rand = 0.5f * UnityEngine.Random.insideUnitCircle;
            GameObject spawned3 = Instantiate(Resources.Load("Prefabs/Glyph"), transform.position + rand, Quaternion.identity) as GameObject;
            spawned3.GetComponent<Draggable>().Init(6, false);

            rand = 0.5f * UnityEngine.Random.insideUnitCircle;
            GameObject spawned4 = Instantiate(Resources.Load("Prefabs/Glyph"), transform.position + rand, Quaternion.identity) as GameObject;
            spawned4.GetComponent<Draggable>().Init(4, true);

            Destroy(gameObject);

            return;
        }

        // These locals shadow the red field, hence this.red below. Red entries keep this glyph's
        // colour and black entries take the opposite one; for example, a level 5 splits into
        // same-colour 4, 3, 3, 2 and opposite-colour 3, 2. A level outside 1 to 7 leaves both
        // lists empty and is simply destroyed.
        List<int> red = new List<int>();
        List<int> black = new List<int>();

        switch (level)
        {
            case 1:
                // Do nothing
                return;
            case 2:
                red = new List<int>() { 1, 1 };
                break;
            case 3:
                red = new List<int>() { 1, 2, 2 };
                break;
            case 4:
                red = new List<int>() { 3, 3, 2 };
                break;
            case 5:
                red = new List<int>() { 4, 3, 3, 2 };
                black = new List<int>() { 3, 2 };
                break;
            case 6:
                red = new List<int>() { 5, 4, 3 };
                black = new List<int>() { 5, 4 };
                break;
            case 7:
                red = new List<int>() { 3, 3, 6 };
                black = new List<int>() { 4 };
                break;

        }

        foreach (int lvl in red)
        {
            Vector3 rand = 0.5f*UnityEngine.Random.insideUnitCircle;
            GameObject spawned = Instantiate(Resources.Load("Prefabs/Glyph"), transform.position+rand, Quaternion.identity) as GameObject;
            spawned.GetComponent<Draggable>().Init(lvl,this.red);
        }

        foreach (int lvl in black)
        {
            Vector3 rand = 0.5f*UnityEngine.Random.insideUnitCircle;
            GameObject spawned = Instantiate(Resources.Load("Prefabs/Glyph"), transform.position+rand, Quaternion.identity) as GameObject;
            spawned.GetComponent<Draggable>().Init(lvl,!this.red);
        }

        Destroy(gameObject);

    }

    /// <summary>
    /// Stores how far the glyph sits from the cursor's world point, so dragging keeps that grab
    /// offset instead of snapping the centre onto the cursor.
    /// </summary>
    private void OnMouseDown()
    {
        if (fake)
        {
            return;
        }

        offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

    }

    private void OnMouseDrag()
    {
        if (fake)
        {
            return;
        }

        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;

        target = curPosition;
    }

    

    private void OnMouseUp()
    {
        if (fake)
        {
            return;
        }

        // Level 7 is the top level and never merges.
        if (level == 7)
        {
            return;
        }


        Debug.Log(red);
        Debug.Log(level);

        // This snapshot is taken before any spawn, so the glyph created by a merge is not in
        // others and is not faded on a win.
        Draggable[] others = (Draggable[])FindObjectsOfType(typeof(Draggable));

        int count = 0;

        foreach (Draggable o in others)
        {

            // Skip itself
            if (o.gameObject == gameObject)
            {
                continue;
            }


            // Only the other glyph's centre is tested against this collider; count tallies every
            // overlapping glyph, whatever its colour or level.
            if (!box.OverlapPoint(o.transform.position))
            {
                continue;
            }

            count += 1;


            if (o.red != red)
            {
                continue;
            }



            if (o.level != level)
            {
                continue;
            }

            // The first matching glyph merges and the method returns, so one release merges at
            // most one pair.
            Instantiate(Resources.Load("Prefabs/SmallExplosion"), transform.position - Vector3.forward, Quaternion.identity);
            FindObjectOfType<Score>().Increment();

            GameObject spawned = Instantiate(Resources.Load("Prefabs/Glyph"), transform.position, Quaternion.identity) as GameObject;
            spawned.GetComponent<Draggable>().Init(level+1,red);

            // Producing a red level 7 wins: the new glyph gets YouWin, every glyph in the snapshot
            // fades and stops responding, and the score text fades toward grey.
            if (red && level+1 == 7)
            {
                Debug.Log("WINNER");
                spawned.GetComponent<Draggable>().ShowMessage(HelpfulMessage.YouWin);

                foreach (Draggable m in others)
                {
                    m.Fade();
                }

                FindObjectOfType<Score>().Fade();
            }

            if (drag || onto)
            {
                Instantiate(Resources.Load("Prefabs/Messages/GoodLuck"), transform.position, Quaternion.identity);

            }

            Destroy(gameObject);
            Destroy(o.gameObject);

            return;

        }

        // Shows the Onto hint only when the tutorial drag landed on nothing and its partner still stands.
        if (drag && count==0 && ontoObject != null)
        {
            ontoObject.GetComponent<Draggable>().ShowMessage(HelpfulMessage.Onto);
        }


    }



    /// <summary>
    /// Freezes the glyph first, so it no longer moves or answers the mouse while it disappears.
    /// </summary>
    private void Fade()
    {
        fake = true;
        StartCoroutine(FadeAway());
    }

    IEnumerator FadeAway()
    {
        float opacity = 1f;
        // Alpha falls by deltaTime / 2.5 each frame, so the sprite fades over about 2.5 seconds
        // with a white tint; the glyph itself is not destroyed.
        while (opacity >= 0)
        {
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, opacity);
            yield return null;
            opacity -= Time.deltaTime / 2.5f;
        }
    }
}
