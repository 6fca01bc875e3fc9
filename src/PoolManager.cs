using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps inactive copies of prefabs by pool name, so spawned objects are reused instead of made
/// and destroyed.
/// </summary>
public class PoolManager : MonoBehaviour
{
	[System.Serializable]
	public class Pool
	{
		public string poolName;
		public GameObject prefab;
		public int initialCount;
	}

	public static PoolManager Instance { get { return _instance; } }
	private static PoolManager _instance;

	public List<Pool> pools = new List<Pool>();

	private Dictionary<string, Stack<GameObject>> idle = new Dictionary<string, Stack<GameObject>>();
	private List<KeyValuePair<string, GameObject>> handedOut = new List<KeyValuePair<string, GameObject>>();

	void Awake()
	{
		_instance = this;
		foreach (Pool pool in pools)
		{
			idle[pool.poolName] = new Stack<GameObject>();
			for (int i = 0; i < pool.initialCount; i++)
			{
				idle[pool.poolName].Push(MakeCopy(pool));
			}
		}
	}

	private GameObject MakeCopy(Pool pool)
	{
		GameObject copy = Instantiate(pool.prefab) as GameObject;
		copy.SetActive(false);
		return copy;
	}

	/// <summary>
	/// An inactive object of that pool; the caller places and activates it.
	/// </summary>
	public GameObject GetObject(string poolName)
	{
		GameObject obj = idle[poolName].Count > 0 ? idle[poolName].Pop() : MakeCopy(pools.First(p => p.poolName == poolName));
		handedOut.Add(new KeyValuePair<string, GameObject>(poolName, obj));
		return obj;
	}

	public void ReturnObject(string poolName, GameObject obj)
	{
		// An object already taken back (by EmptyPool) is not stacked twice.
		if (handedOut.RemoveAll(p => p.Value == obj) == 0)
			return;
		obj.SetActive(false);
		idle[poolName].Push(obj);
	}

	/// <summary>
	/// Takes back everything handed out.
	/// </summary>
	public void EmptyPool()
	{
		foreach (KeyValuePair<string, GameObject> pair in handedOut.ToList())
		{
			ReturnObject(pair.Key, pair.Value);
		}
	}
}
