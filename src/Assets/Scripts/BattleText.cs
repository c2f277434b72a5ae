/*
 * Shows a floating text that starts at four times its size, shrinks to normal while drifting by a
 * set offset, then hides itself. SetUnitText sets the text, color and offset and restarts the
 * coroutine, so reusing one object cuts off its earlier run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleText : MonoBehaviour
{
    public TextMesh damageTxt;
    private float fMoveY = 32f;
    private float fMoveX = 32f;
    private Coroutine crShow;
    private Vector2 vDiffPos;
    private Vector2 vOriPos;

    public void SetUnitText(string strText, Vector3 _vPos, Color clText, float _fMoveX, float _fMoveY)
    {
        // The Vector2 cast drops z, and the drift starts 16 units above the given point.
        vOriPos = transform.position = (Vector2)(_vPos);
        vOriPos.y += 16f;
        GetComponent<MeshRenderer>().sortingOrder = 10000;

        damageTxt.color = clText;
        damageTxt.text = strText;
        fMoveX = _fMoveX;
        fMoveY = _fMoveY;
        vDiffPos = Vector3.zero;
        gameObject.SetActive(true);
        if (crShow != null) { StopCoroutine(crShow); }
        crShow = StartCoroutine(StartTextShow());
    }

    private IEnumerator StartTextShow()
    {
        float fTime = 0f;
        while (true)
        {
            // The step shrinks as fTime grows, from 3.6 times deltaTime at 0 to 0.6 times at 1, so
            // the motion eases out; at deltaTime 0.016 the first step adds 0.0576.
            fTime = Mathf.Clamp(fTime + Time.deltaTime * (3.6f - fTime * 3f), 0, 1);
            vDiffPos.y = fMoveY * fTime;
            vDiffPos.x = fMoveX * fTime;
            Vector3 vRealPos = vOriPos + vDiffPos;
            vRealPos.z = 0f;
            transform.position = vRealPos;
            // Scale is 4 at fTime 0, reaches 1 at fTime 0.75 and then stays at 1.
            transform.localScale = Vector3.one * Mathf.Max(1f, 4f - fTime * 4f);
            if (fTime >= 1) { break; }
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
