/*
 * Two public parameterless methods work around the qian animation. Start_frame hides qian and the
 * AR_Show.lingyang_Texture image. Event_frame shows both again with one of five sprites picked at
 * random, plays the matching voice clip and creates a new highlight effect. The static Texiao is
 * shared with new_AR_lingyang, which destroys it when tracking is lost.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class new_lingyang : MonoBehaviour
{
    public GameObject qian;
    public static GameObject Texiao;
    private Sprite[] yang_texture = new Sprite[5];
    int random_num;
    // Start is called before the first frame update
    void Start()
    {
        //积年干果图集
        for (int i = 0; i < 5; i++)
        {
            yang_texture[i] = Resources.Load("Texture/Lingyang/zhuqian" + i, typeof(Sprite)) as Sprite;
        }
    }
    //动画结束时候调用的方法
    public void Event_frame()
    {
        //开启腾空出砂——动画prefab
        qian.SetActive(true);
        //随机产生0-4之间的数
        random_num = Random.Range(0, 5);
        //实例化高光特效
        Destroy(Texiao);
        // The previous Texiao was destroyed just before, so the replaced effect does not outlive
        // its reference.
        Texiao = (GameObject)Instantiate(Resources.Load("XQ_Resources/XQ_ElleDor/new_lingyang_texiao"));
        //随机播放配音
        music_manager_elledor_new.CL_EL("_CL_" + random_num);
        //开启显示——积年干果
        AR_Show.lingyang_Texture.SetActive(true);
        //修改Image组件图集为Sprite【zhuqian0-4】
        if (AR_Show.lingyang_Texture.GetComponent<Image>() != null)
        {
            // random_num comes from Random.Range(0, 5), so it is 0 to 4. For example, 3 selects
            // zhuqian3 here and the voice suffix _CL_3 above.
            AR_Show.lingyang_Texture.GetComponent<Image>().sprite = yang_texture[random_num];
        }
    }
    //动画开始时候调用的方法
    public void Start_frame()
    {
        //动画开始如果不存在背景音乐则播放音效1
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
        {
            music_manager_elledor_new.yinxiao();
        }
        //关闭腾空出砂——动画prefab
        qian.SetActive(false);
        //关闭显示——物体名称
        AR_Show.lingyang_Texture.SetActive(false);
    }
    void OnDestroy()
    {
        AR_Show.lingyang_Texture.SetActive(false);
        Destroy(Texiao);
    }
}
