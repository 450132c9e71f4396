/*
 * Lazy singleton cache of loaded assets, keyed by the exact path string and held in a fixed number
 * of slots (InitMax, read once at first GetInstance). Load is a coroutine: it waits for the frame
 * end, returns a cached object through the callback on a hit, and otherwise loads by the given
 * LoadType, overwrites the slot with the lowest use count and hands the data to the callback. Each
 * hit raises an entry's count; the eviction scan lowers some others, so entries not requested
 * recently drift toward eviction.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

public class CacheLoader{

	public enum LoadType
	{
		Resources,
		WWW,
		IO,
		Other1,
		Other2
	}

	public List<pair3<object,string,int>> ObjCacheArray;

	static CacheLoader inst;

	private CacheLoader()
	{

	}

	private CacheLoader(int max)
	{

		// Every slot starts null, so the list's Count equals max and indices are valid from the
		// start.
		ObjCacheArray = new List<pair3<object,string,int>>(max);
		for (int i = 0; i < max; i++)
		{
			ObjCacheArray.Add(null);
		}
	}

	public static int InitMax = 15;

	public static CacheLoader GetInstance()
	{
		if(inst == null)
		{
			inst = new CacheLoader(InitMax);
		}

		return inst;
	}

	public IEnumerator Load (string path,LoadType type,Action<object> cb)
	{

		yield return new WaitForEndOfFrame();

		pair3<object,string ,int> result =  ObjCacheArray.Find(delegate( pair3<object,string,int> node) {
			if(node == null)
			{
				return false;
			}
			if(node.p2 == path)
			{
				return true;
			}
			return false;
		});
		bool isCached = (result == null)?false:true;

		//查找是否含有引用
		if(isCached)
		{
			Debug.Log("find cache :" + path);
			// p3 is the use count; a hit raises it by one.
			result.p3++;
			cb(result.p1);
			yield break;
		}

		Debug.Log("no cache :" + path);
		int OldestIndex = 0;
		int useCount = int.MaxValue;

		// Empty slots win outright: useCount becomes int.MinValue, so the last empty slot in the
		// list is used. With counts [3,1,2] and no empty slot, index 1 wins and the 2 in slot 2,
		// not lower than the running minimum 1, is decremented to 1.
		for (int i = 0; i < ObjCacheArray.Count; i++)
		{
			if(ObjCacheArray[i] == null)
			{
				OldestIndex = i;
				useCount = int.MinValue;
				continue;
			}
			if(ObjCacheArray[i].p3 < useCount)
			{
				OldestIndex = i;
				useCount = ObjCacheArray[i].p3;

			}
			else
			{
				ObjCacheArray[i].p3--;
			}
		}

		object loadedData = null;

		// Other1, Other2 fall to default, so null is stored and passed to cb.
		switch(type)
		{
		case LoadType.Resources:
			loadedData = Resources.Load(path.Trim());
			Debug.Log("Resources.Load :" + path + "," + loadedData);
			break;

		case LoadType.WWW:
			WWW www = new WWW(path);
			yield return www;
			loadedData = www;
			break;

		case LoadType.IO:

				// Reads the whole file into one byte array sized from the stream length.
				FileStream fs = new FileStream(path,FileMode.Open);
				byte[] fb = new byte[fs.Length];
				fs.Read(fb,0,fb.Length);
				fs.Flush();
				fs.Close();

				loadedData = fb;
				break;

		default:
		break;

		}
		// New entries start with a use count of 0.
		ObjCacheArray[OldestIndex] = pair3<object,string,int>.pair(loadedData,path,0);

		cb(loadedData);
	}




	/// <summary>
	/// Plain mutable triple: p1 the loaded data, p2 the path key, p3 the use count.
	/// </summary>
	public class pair3<T1,T2,T3>
	{
		public T1 p1;
		public T2 p2;
		public T3 p3;


		public static  pair3<T1,T2,T3> pair(T1 t1,T2 t2,T3 t3)
		{
			return new pair3<T1, T2, T3>()
			{
				p1 = t1,
				p2 = t2,
				p3 = t3
			};
		}

	}

}
