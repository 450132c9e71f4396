using UnityEngine;

/// <summary>
/// Destroys its object once Destroy_time seconds of scaled time have passed. A value of 0 destroys
/// it on the first Update.
/// </summary>
public class Destroy_dexiao : MonoBehaviour {

    public int Destroy_time = 5;
    float mytime;
	
	// Update is called once per frame
	void Update () {
        mytime += Time.deltaTime;

        if (mytime >=Destroy_time)
        {
            Destroy(gameObject);
        }
	}
}
