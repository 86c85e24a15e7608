/*
 * Runs the opening sequence as one coroutine started in Start. It spawns a red level 7 glyph with
 * the Target message, which leaves that glyph frozen, and removes it after two seconds. One second
 * later it spawns a black level 7 glyph carrying the Rightclick message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Overseer : MonoBehaviour
{

    private GameObject target;

    void Start()
    {
        StartCoroutine(TargetWrangling());

    }


    public IEnumerator TargetWrangling()
    {
        target = Instantiate(Resources.Load("Prefabs/Glyph")) as GameObject;
        target.GetComponent<Draggable>().Init(7, true);
        target.GetComponent<Draggable>().ShowMessage(Draggable.HelpfulMessage.Target);

        yield return new WaitForSeconds(2f);
        Destroy(target);
        yield return new WaitForSeconds(1f);


        target = Instantiate(Resources.Load("Prefabs/Glyph")) as GameObject;
        target.GetComponent<Draggable>().Init(7, false);
        target.GetComponent<Draggable>().ShowMessage(Draggable.HelpfulMessage.Rightclick);

    }



    void Update()
    {
        
    }
}
