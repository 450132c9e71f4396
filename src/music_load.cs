/*
 * Start fills four static AudioClip arrays from Resources folders so other code can read the clips
 * by index.
 */
using UnityEngine;

public class music_load : MonoBehaviour {

	// Use this for initialization
	void Start () {
        res_music_load("Music/yinxiao", yinxiao);
        res_music_load("Music/peiyue", peiyue);
        res_music_load("Music/yinxiao_CL", yinxiao_cl);
        res_music_load("Music/Win_or_Lost", Win_or_Lost);
    }
    public static AudioClip[] Win_or_Lost = new AudioClip[2];
    public static AudioClip[] yinxiao = new AudioClip[29];
    public static AudioClip[] peiyue = new AudioClip[20];
    public static AudioClip[] yinxiao_cl = new AudioClip[88];
    private void res_music_load(string re_path,AudioClip[] music_flie)
    {
        AudioClip[] res=Resources.LoadAll<AudioClip>(re_path);
        // Clips are copied into the preallocated array. A folder with more clips than the array
        // holds throws, and a folder with fewer leaves the trailing entries null.
        for(int i=0;i< res.Length; i++)
        {
            music_flie[i] = res[i];
        }
    }
}
