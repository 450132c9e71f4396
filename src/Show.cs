/*
 * Lazy singleton cursor over ShowGUI.names that steps forward or back with wraparound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Show
{
	int index;

	static Show inst;

	private Show()
	{
	}

	public static Show GetInstance()
	{
		if(inst == null)
		{
			inst = new Show();
		}
		
		return inst;
	}


	/// <summary>
	/// With 4 names and index 3, next gives 4 % 4 = 0; from 0, previous gives -1 + 4 = 3.
	/// </summary>
	private int getIndex(bool next)
	{
        Debug.Log(ShowGUI.names.Length);
        if (next)
		{
			index ++;
			index = index % ShowGUI.names.Length;
            Debug.Log(index);
            return index;
		}
		index --;
		
		if(index < 0)
		{
			index += ShowGUI.names.Length;
		}
		
		return index;
	}
	
	public string GetNext()
	{
		
		return ShowGUI.names[getIndex(true)];
	}
	
	public string GetLast()
	{

		return ShowGUI.names[getIndex(false)];
	}






}
