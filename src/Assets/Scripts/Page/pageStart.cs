/*
 * Runs the start screen: a coroutine fades the logo in, holds it one second, fades the logo and
 * white overlay out, then pulses the start text forever. Update watches for a mouse release that
 * only counts after the intro ends, and it switches to the title scene once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class pageStart : UIMgr
{
	public Text textStart;
	public Image imgLogo;
	public Image imgWhite;

	bool bLoaded;

	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
		textStart.text = BData.GetStrings ("UI0036");
		StartCoroutine (Startblink());

		GPGSMgr.single.InitializeGPGS ();
	}

	IEnumerator Startblink()
	{
		float fTime = 0;
		Color cl = Color.white;
		cl.a = 0;

		while (true)
		{
			// Unscaled time keeps the fade running at zero time scale, and the clamp ends the loop
			// at exactly full alpha.
			fTime = Mathf.Min (fTime + Time.unscaledDeltaTime, 1);
			cl.a = fTime;
			imgLogo.color = cl;
			if (fTime >= 1)
				break;
			yield return null;
		}

		yield return new WaitForSeconds (1);

		fTime = 0;
		while (true)
		{
			fTime = Mathf.Min (fTime + Time.unscaledDeltaTime, 1);
			cl.a = 1 - fTime;
			imgWhite.color = imgLogo.color = cl;
			if (fTime >= 1)
				break;
			yield return null;
		}

		// Press Start 깜빡이
		cl = Color.white;
		cl.a = 0;
		textStart.color = cl;
		fTime = 0;
		bLoaded = true;
		while (true)
		{
			fTime += Time.unscaledDeltaTime*0.5f;
			// fTime advances half a unit per second, so one fade-in-and-out cycle of the text
			// takes two seconds.
			cl.a = Mathf.Abs (Mathf.Sin (fTime * Mathf.PI));
			textStart.color = cl;
			yield return null;
		}
	}

	bool bChange;
	protected override void Update ()
	{
		base.Update ();
        // bChange ensures a second click cannot start another scene change.
        if (Input.GetMouseButtonUp(0) && bLoaded && !bChange)
        {
            bChange = true;
			PlaySoundOneShot ("Menu3D_pageStart");
            ChangeScene("1_Title", 1f, 1f, Color.gray);
        }
	}
}
