/*
 * Shows a floating text and its backdrop at this object's screen position, fades both, and
 * destroys the object 2.5 seconds after the fade begins.
 */
using UnityEngine;
using System.Collections;

public class AttackText : MonoBehaviour {	
	public string text = string.Empty;
	public GUIText guiText;
	public GUITexture guiTexture;
	public bool start;
	public bool started;

	bool coroutineStarted;

	void Update()
	{
		if(start)
		{
			start = false;
			started = true;
			guiText.gameObject.SetActive(true);
			guiTexture.gameObject.SetActive(true);
			guiText.gameObject.transform.position = Camera.main.WorldToViewportPoint (gameObject.transform.position);
			guiTexture.gameObject.transform.position = Camera.main.WorldToViewportPoint (gameObject.transform.position);
			float aspect = Screen.width / 1280f;
			// Scales base size 26 by screen width over 1280 in integer steps; for example, 1920
			// wide gives 26*150/100 = 39.
			guiText.fontSize = 26 * (int)(aspect*100)/100;
			guiText.text = text;
		}
		else if(started)
		{
			Color c = guiTexture.color;
			// Each frame removes a 0.5*deltaTime share of the remaining alpha, so the fade slows
			// over time and never reaches zero.
			c.a = Mathf.Lerp(c.a, 0, 0.5f * Time.deltaTime);
			guiTexture.color = c;

			Color c1 = guiText.color;
			c1.a = Mathf.Lerp(c1.a, 0, 0.5f * Time.deltaTime);
			guiText.color = c1;
			// Called every frame, but coroutineStarted lets only the first call schedule the
			// destroy.
			StartCoroutine("StopAnim");
		}
	}

	IEnumerator StopAnim()
	{
		if(!coroutineStarted)
		{
			coroutineStarted = true;
			yield return new WaitForSeconds(2.5f);
			Destroy(this.gameObject);
		}
	}
}
