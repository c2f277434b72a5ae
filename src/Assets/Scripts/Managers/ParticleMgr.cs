/*
 * Plays named one-shot effects through a pool kept per name. A call finds or creates that name's
 * list, drops destroyed entries, and reuses the first inactive ParticleElt; only when all are
 * active does it make a new object kept across scene loads. Reuse depends on ParticleElt switching
 * itself off after its play time.
 */
using System.Collections.Generic;
using UnityEngine;

// 이름으로 이펙트 재생 (이름마다 꺼진 이펙트를 다시 씀)
public static class ParticleMgr
{
    static Dictionary<string, List<ParticleElt>> dictParticle = new Dictionary<string, List<ParticleElt>>();

    public static void Play(string strName, Vector3 vPos)
    {
        Play(strName, vPos, Vector3.one);
    }

    public static void Play(string strName, Vector3 vPos, Vector3 vScale)
    {
        ParticleElt elt = GetParticle(strName);
        // Scale is set on every play because a reused effect keeps the scale of its last play.
        elt.transform.localScale = vScale;
        elt.Play(vPos);
    }

    static ParticleElt GetParticle(string strName)
    {
        List<ParticleElt> list;
        if (!dictParticle.TryGetValue(strName, out list))
        {
            list = new List<ParticleElt>();
            dictParticle.Add(strName, list);
        }
        // 파괴된 이펙트는 버림
        list.RemoveAll(elt => elt == null);

        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].gameObject.activeSelf)
                return list[i];
        }

        GameObject obj = new GameObject(strName);
        Object.DontDestroyOnLoad(obj);
        ParticleElt elt = obj.AddComponent<ParticleElt>();
        list.Add(elt);
        return elt;
    }
}
