/*
 * A tap on the model spawns the new_maolv_texiao effect from Resources, attached to
 * AR_maolv.lv_guo, and plays the accompaniment and the _CL voice clip. It needs a finished
 * Animator state, no selected UI object and a current object set in music_manager_elledor_new.
 * Start stores the lv_Circle001 child in AR_maolv.lv_guo for that purpose.
 */
using Vuforia;
using UnityEngine.EventSystems;
using UnityEngine;
using ALDEDOR;

public class maolv : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        BTFind btf = new BTFind(this.transform);
        Transform D_guo = btf.FindByName("lv_Circle001");
        if (D_guo != null)
        {
            AR_maolv.lv_guo = D_guo.gameObject;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //锅子出砂&动画播放完毕后且当前点击触摸存在物体后执行
        if (music_manager_elledor_new.curren_or_last_gameobject != null)
        {
            //当前物体实例存在物体&(GetCurrentAnimatorStateInfo是否为1)&是否触摸鼠标左键
            if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && Input.GetMouseButtonDown(0))
            {
                //检查当前触摸是否处于UI上
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    texiao_music();
                }
            }
        }
    }
    private void texiao_music()
    {
        AR_maolv.Texiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/new_maolv_texiao"));
        //高光特效跟随锅子
        AR_maolv.Texiao.transform.position = AR_maolv.lv_guo.transform.position;
        // The position is set first, and assigning parent keeps the world position. The effect
        // therefore sits at lv_guo's origin and moves with it afterwards.
        AR_maolv.Texiao.transform.parent = AR_maolv.lv_guo.transform;
        AR_maolv.Texiao.transform.localEulerAngles = new Vector3(90, 0, 0);
        //播放语音
        music_manager_elledor_new.peiyue();
        music_manager_elledor_new.CL_EL("_CL");
    }
}
