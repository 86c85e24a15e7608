/*
 * Removes its own GameObject two seconds after Start, through a coroutine that waits once and then
 * calls Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Expire : MonoBehaviour
{

    void Start()
    {
        StartCoroutine(Expiration());
    }
	
	void Update ()
	{
		
	}

    public IEnumerator Expiration()
    {

        yield return new WaitForSeconds(2f);

        Destroy(gameObject);
        
    }
}
