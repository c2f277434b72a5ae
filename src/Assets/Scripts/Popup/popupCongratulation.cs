/*
 * Shows a title, a message and one text line per given string, reusing pooled Text lines and
 * cloning more when all are in use. InitPopup hides every pooled line before filling, so lines
 * from an earlier showing never stay on screen. Escape closes the popup only while UIMgr reports
 * it as the focused page; both Escape and OnClose remove the top page through UIMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class popupCongratulation : UIPage
{
    public List<Text> listText;
    public Text textMsg, textTitle;
    /// <summary>
    /// Returns the first hidden line after showing it; when every line is in use it clones the
    /// first entry, so listText must hold at least one Text.
    /// </summary>
    Text nextText
    {
        get
        {
            for (int i = 0; i < listText.Count; i++)
            {
                if (!listText[i].gameObject.activeSelf)
                {
                    listText[i].gameObject.SetActive(true);
                    return listText[i];
                }
            }

            GameObject obj = Instantiate(listText[0].gameObject);
            obj.transform.SetParent(listText[0].transform.parent);
            obj.transform.localScale = new Vector2(1.0f, 1.0f);
            obj.transform.localPosition = new Vector2(0.0f, 0.0f);
            Text text = obj.GetComponent<Text>();
            listText.Add(text);
            text.gameObject.SetActive(true);

            return text;
        }
    }
    protected override void Awake()
    {
        base.Awake();
    }
    public void InitPopup(string strTitle, string strMsg, List<string> listStr)
    {
      
        for(int i= 0; i < listText.Count; i++)
        {
            listText[i].gameObject.SetActive(false);
        }

        textTitle.text = strTitle;
        textMsg.text = strMsg;
         for(int i = 0; i< listStr.Count; i++)
        {
            nextText.text = listStr[i];
        }
    }
   
    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
            OnClose();
    }

    public void OnClose()
    {

        UIMgr.RemoveTop();
    }
}
