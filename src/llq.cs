/*
 * Searches a Transform hierarchy breadth-first for the first node whose name matches exactly or
 * contains a given text, and defines small generic holders for two or three values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum MatchCondition { Equals = 0, Contains = 1 }

public class BTFind {
	private Transform root;
	
	/// <summary>
	/// This queue is shared across calls, so FindByName clears it before each search.
	/// </summary>
	private Queue queue;
	/// <summary>  
	/// 根节点  
	/// </summary>  
	public BTFind(Transform root) {
		this.root = root;
		queue = new Queue ();
		
	}
	/// <summary>
	/// The root itself is checked first. St values other than 0 or 1 fall back to exact matching.
	/// The first match in level order is returned, or null if nothing matches.
	/// </summary>
	public Transform FindByName(string objName,int st = 0)//st:0精确查找,1模糊查找  
	{
		queue.Clear ();
		queue.Enqueue (root);
		return search (queue, objName,st);
	}
	public Transform FindByName(string objName, MatchCondition st) { return FindByName(objName, (int)st); }
	public Transform FindByName(string objName, bool fuzzy) { return FindByName(objName, fuzzy ? 1 : 0); }//false:精确查找
	/// <summary>
	/// Q and queue are the same object here. Each visited node adds one recursive call until a
	/// match is found or the queue runs dry.
	/// </summary>
	private Transform search(Queue q, string name,int st)  
	{  
		Transform t = (Transform)queue.Dequeue ();
		switch (st) {
		case 0:
			if (t.name == name) {
				return t;
			}
			break;
		case 1:
			if (t.name.Contains (name)) {
				return t;
			}
			break;
		default:
			if (t.name == name) {
				return t;
			} 
			break;
		}
		// This stops only when nothing is queued and the current node adds no children. For
		// example, a childless root that does not match returns null.
		if (q.Count <= 0 && t.childCount <= 0) {
			return null;
		}
		foreach(Transform i in t)
		{
			queue.Enqueue (i);
		}
		return search (q, name,st);
	}
}

/// <summary>  
/// 带两个参数的类  
/// </summary>  
public class Pair2<T1,T2>{  
	public T1 key;  
	public T2 value;  
	public Pair2(T1 key,T2 value){  
		this.key=key;  
		this.value=value;  
	}  
	public override string ToString(){  
		// For example, key "a" and value 1 print as [a,1].
		return "["+key+","+value+"]";  
	}  
}
/// <summary>  
/// 带三个参数的类  
/// </summary>  
public class Pair3<T1,T2,T3>{  
	public T1 key;  
	public T2 value;  
	public T3 value2;  
	public Pair3(T1 key,T2 value,T3 value2){  
		this.key=key;  
		this.value=value;  
		this.value2=value2;  
	}  
	public override string ToString(){  
		return "["+key+","+value+","+value2+"]";  
	}  
}
