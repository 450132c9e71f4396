/*
 * Drives the niu and niuzai pair from two UI buttons. Start caches the win and lose buttons and
 * images found under this object in static fields and hides them, then looks up the ARCamera and
 * new_niu roots. Update re-resolves D_niu and DD_niuzai every frame under one of those roots and
 * falls back to a scene-wide search. The button handlers restart both characters' animations, play
 * the _CL_0 sound and hide the result images.
 */
using UnityEngine;

public class AR_niu_UI : MonoBehaviour
{
    /// <summary>
    /// These statics are shared with other classes. Each is set and hidden only when its named
    /// child is found.
    /// </summary>
    public static GameObject niu_win_Button;
    public static GameObject niu_lose_Button;
    public static GameObject niu_win_image;
    public static GameObject niu_lose_image;

    private GameObject obj_niu;
    private GameObject obj_niuzai;

    private GameObject obj_ARCamera;
    private GameObject obj_Transimage;
    private BTFind btf3;
    // Start is called before the first frame update
    void Start()
    {
        BTFind btf = new BTFind(this.transform);
        Transform winButton = btf.FindByName("Win_Button_new");
        if (winButton != null)
        {
            niu_win_Button = winButton.gameObject;
            niu_win_Button.SetActive(false);
        }
        Transform loseButton = btf.FindByName("Lost_Button_new");
        if (loseButton != null)
        {
            niu_lose_Button = loseButton.gameObject;
            niu_lose_Button.SetActive(false);
        }
        Transform winImage = btf.FindByName("D_you_win_new");
        if (winImage != null)
        {
            niu_win_image = winImage.gameObject;
            niu_win_image.SetActive(false);
        }
        Transform loseImage = btf.FindByName("D_you_lost_new");
        if (loseImage != null)
        {
            niu_lose_image = loseImage.gameObject;
            niu_lose_image.SetActive(false);
        }
        obj_ARCamera = GameObject.Find("ARCamera");
        obj_Transimage = GameObject.Find("new_niu");
    }
    public void niu_button()
    {
        Debug.Log("点击了牛按钮——niu");
        // Ignored while the Other1 or Other2 audio layer is playing. obj_niu and obj_niuzai must
        // already have been set by Update.
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
        {
            obj_niu.GetComponentInChildren<Animator>().CrossFade("anim0", 0.0f);
            // The suffix "_CL_" + 0 evaluates to _CL_0.
            music_manager_elledor_new.CL_EL_yinxiao_peiyue(music_load.yinxiao_cl, "_CL_" + 0);
            obj_niuzai.GetComponentInChildren<Animator>().CrossFade("anim2", 0.0f);
            obj_niuzai.GetComponentInChildren<BoxCollider>().enabled = true;
            niu_win_image.SetActive(false);
            niu_lose_image.SetActive(false);
        }
    }
    /// <summary>
    /// Performs the same steps as niu_button; only the log text differs.
    /// </summary>
    public void niuzai_button()
    {
        Debug.Log("点击了牛仔按钮——niuzai");
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other1) && !AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.Other2))
        {
            obj_niu.GetComponentInChildren<Animator>().CrossFade("anim0", 0.0f);
            music_manager_elledor_new.CL_EL_yinxiao_peiyue(music_load.yinxiao_cl, "_CL_" + 0);
            obj_niuzai.GetComponentInChildren<Animator>().CrossFade("anim2", 0.0f);
            obj_niuzai.GetComponentInChildren<BoxCollider>().enabled = true;
            niu_win_image.SetActive(false);
            niu_lose_image.SetActive(false);
        }
    }
    private void Update()
    {
        //当前为AR摄像机则重新查找UI按钮
        if (AR_Show.VR_Manager)
        {
            btf_find(obj_ARCamera.transform);
        }
        else
        {
            btf_find(obj_Transimage.transform);
        }
    }
    void btf_find(Transform tran)
    {
        btf3 = new BTFind(tran);
        Transform niu = btf3.FindByName("D_niu");
        if(niu != null)
        {
            obj_niu = niu.transform.gameObject;
        }
        else
        {
            // GameObject.Find returns only active objects, so an inactive or missing D_niu leaves
            // obj_niu null and the button handlers then throw.
            obj_niu = GameObject.Find("D_niu");
        }
        Transform niuzai = btf3.FindByName("DD_niuzai");
        if (niuzai != null)
        {
            obj_niuzai = niuzai.transform.gameObject;
        }
        else
        {
            obj_niuzai = GameObject.Find("DD_niuzai");
        }
    }
}
