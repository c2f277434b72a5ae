/*
 * Builds name-keyed asset tables from the inspector lists in Awake and serves them through static
 * getters. Keys are lowercased both when stored and when looked up, so lookups ignore case. The
 * tables are static, so every instance shares them and any getter call must come after some
 * ResourceMgr's Awake has run. A missing name gives different results by getter: GetSprite and
 * GetEtcSprite log and return null, GetAudio and GetRoomSprite return null silently, and every
 * other getter throws KeyNotFoundException. Each getter calls ToLower on its argument, so the name
 * must be non-null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceMgr : MonoBehaviour
{
    public List<Sprite> listUnitSprite = new List<Sprite>();
    public List<RuntimeAnimatorController> listUnitController = new List<RuntimeAnimatorController>();
    public List<AudioClip> listAudioClip = new List<AudioClip>();
    public List<GameObject> listMap = new List<GameObject>();
    public List<Sprite> listMapSprite = new List<Sprite>();
    public List<Sprite> listEtcSprite = new List<Sprite>();
    public List<GameObject> listEtcPrefab = new List<GameObject>();
    public List<GameObject> listRoom = new List<GameObject>();
    public List<Sprite> listRoomSprite = new List<Sprite>();
    public List<Sprite> listEggSprite = new List<Sprite>();

    public List<Sprite> listEventSprite = new List<Sprite>();
    public List<Sprite> listRelicSprite = new List<Sprite>();
    public List<Sprite> listPowerSprite = new List<Sprite>();
    public List<Sprite> listEquipment = new List<Sprite>();
    public List<Sprite> listRebirthStoreIcon = new List<Sprite>();
    public List<Font> listFont = new List<Font>();

    /// <summary>
    /// Static and filled only by Awake. A second instance's Awake adds to these same tables instead
    /// of replacing them.
    /// </summary>
    protected static Dictionary<string, Sprite> dicUnitSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, RuntimeAnimatorController> dicUnitController = new Dictionary<string, RuntimeAnimatorController>();
    protected static Dictionary<string, AudioClip> dicAudioClip = new Dictionary<string, AudioClip>();
    protected static Dictionary<string, GameObject> dicMap = new Dictionary<string, GameObject>();
    protected static Dictionary<string, Sprite> dicMapSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dicEtcSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, GameObject> dicEtcPrefab = new Dictionary<string, GameObject>();
    protected static Dictionary<string, GameObject> dictRoom = new Dictionary<string, GameObject>();
    protected static Dictionary<string, Sprite> dictRoomSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictEggSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictEventSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictRelicSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictPowerSprite = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictEquipment = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Sprite> dictRebirthStoreIcon = new Dictionary<string, Sprite>();
    protected static Dictionary<string, Font> dictFont = new Dictionary<string, Font>();

    void Awake()
    {
        // Unit sprites skip null entries and keep the first sprite per lowercased name. Names
        // "Slime" then "slime" both map to "slime", and the first one stays.
        foreach (Sprite sprite in listUnitSprite)
        {
            if (sprite != null && (!dicUnitSprite.ContainsKey(sprite.name.ToLower())))
            {
                dicUnitSprite.Add(sprite.name.ToLower(), sprite);
            }
        }

        foreach (Sprite sprite in listMapSprite)
        {
            // This and the later tables use indexer assignment, so a later entry with the same
            // lowercased name replaces an earlier one. Entries must be non-null, because their
            // name is read.
            dicMapSprite[sprite.name.ToLower()] = sprite;
        }

        foreach (RuntimeAnimatorController controller in listUnitController)
        {
            dicUnitController[controller.name.ToLower()] = controller;
        }

        foreach (AudioClip clip in listAudioClip)
        {
            // Audio works like unit sprites: nulls are skipped and the first clip for a name is
            // kept.
            if (clip != null && (!dicAudioClip.ContainsKey(clip.name.ToLower())))
            {
                dicAudioClip.Add(clip.name.ToLower(), clip);
            }
        }

        foreach (GameObject map in listMap)
        {
            dicMap[map.name.ToLower()] = map;
        }

        foreach (Sprite sprite in listEtcSprite)
        {
            dicEtcSprite[sprite.name.ToLower()] = sprite;
        }

        foreach (GameObject go in listEtcPrefab)
        {
            dicEtcPrefab[go.name.ToLower()] = go;
        }

        foreach (GameObject room in listRoom)
        {
            dictRoom[room.name.ToLower()] = room;
        }

        foreach (Sprite sprite in listRoomSprite)
        {
            dictRoomSprite[sprite.name.ToLower()] = sprite;
        }

        foreach (Sprite sprite in listEggSprite)
        {
            dictEggSprite[sprite.name.ToLower()] = sprite;
        }

        foreach (Sprite sprite in listEventSprite)
        {
            dictEventSprite[sprite.name.ToLower()] = sprite;
        }

        foreach (Sprite sprite in listRelicSprite)
        {
            dictRelicSprite[sprite.name.ToLower()] = sprite;
        }

        foreach (Sprite sprite in listPowerSprite)
        {
            dictPowerSprite[sprite.name.ToLower()] = sprite;
        }

        foreach (Sprite sprite in listEquipment)
        {
            dictEquipment[sprite.name.ToLower()] = sprite;
        }

        foreach (Sprite sprite in listRebirthStoreIcon)
        {
            dictRebirthStoreIcon[sprite.name.ToLower()] = sprite;
        }

        foreach (Font font in listFont)
        {
            dictFont[font.name.ToLower()] = font;
        }
    }

    public static Sprite GetSprite(string name)
    {
        // A missing unit sprite is logged and returns null instead of throwing.
        if (!dicUnitSprite.ContainsKey(name.ToLower()))
        {
            Debug.Log(name + " sprite not find!!!");
            return null;
        }
        return dicUnitSprite[name.ToLower()];
    }

    public static Sprite GetMapSprite(string name)
    {
        // Indexer lookup: an unknown map sprite name throws KeyNotFoundException.
        return dicMapSprite[name.ToLower()];
    }

    public static AudioClip GetAudio(string name)
    {
        // A missing clip returns null without logging.
        if (!dicAudioClip.ContainsKey(name.ToLower()))
        {
            return null;
        }
        return dicAudioClip[name.ToLower()];
    }

    public static RuntimeAnimatorController GetUnitController(string name)
    {
        // Throws KeyNotFoundException for an unknown controller name.
        return dicUnitController[name.ToLower()];
    }

    public static GameObject GetMapPrefab(string name)
    {
        return dicMap[name.ToLower()];
    }

    public static Sprite GetEtcSprite(string name)
    {
        // Like GetSprite, a miss is logged and returns null.
        if (!dicEtcSprite.ContainsKey(name.ToLower()))
        {
            Debug.Log("Not Find \"" + name + "\" Sprite!!!");
            return null;
        }
        return dicEtcSprite[name.ToLower()];
    }

    public static GameObject GetEtcPrefab(string name)
    {
        return dicEtcPrefab[name.ToLower()];
    }

    public static GameObject GetRoomPrefab(string name)
    {
        return dictRoom[name.ToLower()];
    }

    public static Sprite GetRoomSprite(string name)
    {
        // Room sprites return null silently when missing, unlike room prefabs, which throw.
        if (!dictRoomSprite.ContainsKey(name.ToLower()))
            return null;

        return dictRoomSprite[name.ToLower()];
    }

    public static Sprite GetEggSprite(string name)
    {
        // This and the remaining getters use the indexer directly, so an unknown name throws
        // KeyNotFoundException.
        return dictEggSprite[name.ToLower()];
    }

    public static Sprite GetEventSprite(string name)
    {
        return dictEventSprite[name.ToLower()];
    }

    public static Sprite GetRelicSprite(string name)
    {
        return dictRelicSprite[name.ToLower()];
    }

    public static Sprite GetPowerSprite(string name)
    {
        return dictPowerSprite[name.ToLower()];
    }

    public static Sprite GetEquipment(string name)
    {
        return dictEquipment[name.ToLower()];
    }

    public static Sprite GetRebirthStoreIcon(string name)
    {
        return dictRebirthStoreIcon[name.ToLower()];
    }

    public static Font GetFont(string name)
    {
        return dictFont[name.ToLower()];
    }
}
