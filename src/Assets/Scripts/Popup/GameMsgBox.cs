/*
 * Shows a message on InitMsg and hides itself after five seconds of accumulated frame time.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameMsgBox : MonoBehaviour {

	public Text Msg;
	float fTime;

	public void InitMsg(string strMsg)
	{
		Msg.text = strMsg;
		fTime = 0;
		gameObject.SetActive (true);
	}

	void Update()
	{
		fTime += Time.deltaTime;

		if (fTime >= 5.0f) {
			gameObject.SetActive (false);
		}
	}



}
