/*
 * Keeps named pools of prefab clones. Each pool is made in Awake (the PoolManager wakes after
 * GameManager, whose skins and sprites the clones read): every clone is enabled once and disabled
 * again, because Human.OnEnable only flags its first enable and resets on the later ones. Spawn
 * hands out a free clone or null when the pool is exhausted (a pool that willGrow makes a new
 * clone instead); Despawn returns it. The roots of spawned potions and crates are kept in the
 * active lists the AI and the player's hint arrows scan. Fighters are spawned once, so a fighter
 * handed back comes straight into play again.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    [System.Serializable]
    public class PoolItem
    {
        public string name;
        public GameObject prefab;
        public int count;
        public bool willGrow;
    }

    public static PoolManager Instance;

    public List<PoolItem> pools = new List<PoolItem>();

    [HideInInspector]
    public List<Transform> activeHealthPotionsList = new List<Transform>();
    [HideInInspector]
    public List<Transform> activeStaminaPotionsList = new List<Transform>();
    [HideInInspector]
    public List<Transform> activeCratesList = new List<Transform>();

    private Dictionary<string, List<GameObject>> pooledObjects = new Dictionary<string, List<GameObject>>();
    private Dictionary<GameObject, PoolItem> poolOfObject = new Dictionary<GameObject, PoolItem>();

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
        {
            Destroy(this);
            return;
        }

        for (int i = 0; i < pools.Count; i++)
        {
            pooledObjects[pools[i].name] = new List<GameObject>();
            for (int j = 0; j < pools[i].count; j++)
                CreateObject(pools[i]);
        }
    }

    private GameObject CreateObject(PoolItem item)
    {
        GameObject obj = Instantiate(item.prefab, transform);
        obj.SetActive(true);
        obj.SetActive(false);
        pooledObjects[item.name].Add(obj);
        poolOfObject[obj] = item;
        return obj;
    }

    public GameObject Spawn(string poolName)
    {
        return Spawn(poolName, null, Quaternion.identity);
    }

    public GameObject Spawn(string poolName, Vector3 position, Quaternion rotation)
    {
        return Spawn(poolName, (Vector3?)position, rotation);
    }

    public GameObject Spawn(string poolName, Vector3 position, Vector2 direction, Quaternion rotation)
    {
        GameObject obj = Spawn(poolName, position, rotation);
        if (obj != null)
            obj.SendMessage("Slide", direction, SendMessageOptions.DontRequireReceiver);
        return obj;
    }

    private GameObject Spawn(string poolName, Vector3? position, Quaternion rotation)
    {
        List<GameObject> objects;
        if (!pooledObjects.TryGetValue(poolName, out objects))
            return null;

        GameObject obj = objects.Find(x => !x.activeSelf);
        if (obj == null)
        {
            PoolItem item = pools.Find(x => x.name == poolName);
            if (!item.willGrow)
                return null;
            obj = CreateObject(item);
        }

        if (position.HasValue)
        {
            obj.transform.position = position.Value;
            obj.transform.rotation = rotation;
        }
        obj.SetActive(true);

        List<Transform> activeList = GetActiveList(poolName);
        if (activeList != null)
            activeList.Add(obj.transform);
        return obj;
    }

    public void Despawn(GameObject obj)
    {
        PoolItem item;
        if (!poolOfObject.TryGetValue(obj, out item))
            return;

        List<Transform> activeList = GetActiveList(item.name);
        if (activeList != null)
            activeList.Remove(obj.transform);

        obj.SetActive(false);
        obj.transform.SetParent(transform);

        // Nothing spawns fighters after the first wave: a fighter comes back at once and its
        // OnEnable puts it somewhere new.
        if (item.name == "Human")
            obj.SetActive(true);
    }

    private List<Transform> GetActiveList(string poolName)
    {
        switch (poolName)
        {
            case "HealthPotion": return activeHealthPotionsList;
            case "StaminaPotion": return activeStaminaPotionsList;
            case "Crate": return activeCratesList;
        }
        return null;
    }
}
