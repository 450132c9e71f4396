/*
 * Public methods that switch AR_falao_new's scene objects between two states and start or stop
 * effects and sounds. falao_up and bengdai_show toggle the same two objects in opposite directions
 * and record the result in AR_falao_obj.isBengdai.
 */
using UnityEngine;
using UnityEngine.UI;
using ALDEDOR;

public class Falao_kongzhi : MonoBehaviour
{
    bool isBengdai;
    public void falao_up()
    {
        Debug.Log("qi    qi");
        //切换成翻盖状态
        AR_falao_new.Falao_Bengdai.SetActive(false);
        AR_falao_new.Bengdai.GetComponent<MeshRenderer>().enabled = true;
        // Starts the BG cue only when nothing is playing on BG, so repeated calls do not restart
        // it.
        if (!AudioMgr.Inst.IsPlaying(AudioMgr.MusicLayer.BG))
        {
            music_manager_elledor_new.yinxiao("new_falao_guancaiqi", AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);
        }
        AR_falao_obj.isBengdai = false;
    }
    public void falao_yinxiaoBu()
    {
        music_manager_elledor_new.CL_EL("_CL");
        music_manager_elledor_new.yinxiao("new_falao_bu", AudioMgr.MusicLayer.BG, AudioMgr.MusicPlayType.Skip);
    }
    //切换成崩带状态
    public void bengdai_show()
    {
        AR_falao_new.Falao_Bengdai.SetActive(true);
        AR_falao_new.Bengdai.GetComponent<MeshRenderer>().enabled = false;
        AR_falao_obj.isBengdai = true;
    }
    //播放法保特效
    public void texiao_show()
    {
        music_manager_elledor_new.yinxiao("new_falao_guancaikai", AudioMgr.MusicLayer.Introduce, AudioMgr.MusicPlayType.Skip);
        AR_falao_new.falao_Texiao.SetActive(true);
        // Copies falao_Object's world position into the effect's localPosition, so the two line up
        // only when the effect's parent is at the origin with no rotation or scale.
        AR_falao_new.falao_Texiao.transform.localPosition = AR_falao_new.falao_Object.transform.position;
    }
    //隐藏法保特效
    public void texiao_hide()
    {
        // Clears the Introduce layer that texiao_show's sound uses.
        AudioMgr.Inst.ClearLayer(AudioMgr.MusicLayer.Introduce);

        AR_falao_new.falao_Texiao.SetActive(false);
    }
}
