/*
 * Contract for a view that can be loaded, unloaded and refreshed.
 */
using UnityEngine;
public interface ISampleAppUIView
{
	void LoadView();
	void UnLoadView();
	void UpdateUI (bool tf);
}
