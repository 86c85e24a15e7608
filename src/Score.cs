/*
 * Keeps a countdown that starts at 625 and drops by one on each Increment call. It shows the count
 * as tally marks, one line per base-5 digit, in a Text that starts transparent and becomes opaque
 * over the first 20 decrements. A negative count shows X, and Fade slowly shifts the text colour
 * toward grey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{

    private Color fontcolour;
    void Start()
    {
        score = startscore;
        fontcolour = GetComponent<Text>().color;
        fontcolour.a = 0;
        GetComponent<Text>().color = fontcolour;
    }

    private int score;

    private int startscore = 625;

    public void Increment()
    {
        score -= 1;
        if (score < 0)
        {
            GetComponent<Text>().text = "X";
            return;
        }

        string n = Int32ToString(score, 5);
        string result = String.Empty;
        foreach (char c in n)
        {
            // For example, score 7 is "12" in base 5, giving the text "I\nII\n"; a zero digit
            // yields an empty line.
            for (int i = int.Parse(string.Empty + c); i > 0; --i) result += "I";
            result += "\n";
        }

        GetComponent<Text>().text = result;

        float opacity = (startscore - score)/20f;
        if (opacity > 1)
        {
            opacity = 1;
        }


        fontcolour.a = opacity;
        GetComponent<Text>().color = fontcolour;
    }



	
	void Update ()
	{
		
	}


    public static string Int32ToString(int value, int toBase)
    {
        string result = string.Empty;
        do
        {
            // Digits are built least significant first and prepended, and the do-while makes 0
            // return "0"; value must be non-negative and toBase at most 16.
            result = "0123456789ABCDEF"[value % toBase] + result;
            value /= toBase;
        }
        while (value > 0);

        return result;
    }

    public void Fade()
    {
        StartCoroutine(FadeIn());
        
    }

    IEnumerator FadeIn()
    {
        Color target = new Color(0.4f,0.4f,0.4f);

        float opacity = 1f;
        while (opacity >= 0)
        {
            // The three-component Color has alpha 1, so the text also turns opaque; the loop runs
            // for about two seconds, moving half the remaining gap per second.
            fontcolour = Color.Lerp(fontcolour,target,0.5f*Time.deltaTime);
            GetComponent<Text>().color = fontcolour;
            yield return null;
            opacity -= Time.deltaTime / 2f;
        }
    }


}
