using System.Collections;
using UnityEngine;

// 한 번 재생되는 이펙트: 자리에 나타났다가 재생 시간이 지나면 꺼짐
public class ParticleElt : MonoBehaviour
{
    public float fPlayTime = 1f;

    Coroutine cr;

    public void Play(Vector3 vPos)
    {
        transform.position = vPos;
        gameObject.SetActive(true);

        if (cr != null)
            StopCoroutine(cr);
        cr = StartCoroutine(PlayEnd());
    }

    IEnumerator PlayEnd()
    {
        yield return new WaitForSeconds(fPlayTime);
        gameObject.SetActive(false);
    }
}
