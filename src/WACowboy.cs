/*
 * Runs the cowboy round. After a short delay, one of two animator bools is picked at random and
 * the voice clip starts, then Update times the chosen branch. On the "Succes" branch, once
 * SuccesAllTime has elapsed the gun animation and shot sound play and taps become effective. The
 * other branch only counts to FalseAllTime and stops. An effective tap clears the animator bools
 * and timers and reruns Start for a new round. Awake has to cache the audio sources and animator
 * before the coroutines use them.
 */
using System.Collections;
using UnityEngine;

public class WACowboy : MonoBehaviour {

    private string ShowText = "你见过像我这么酷的牛仔吗？小声点~！你什么都没看到！";

    private int RandomAction;

    private GameObject GCowBoy;//获取游戏对象；
    private Animator CowBoyAnimator;
    private string FirstAnim = "Succes";
    private string SecondAnim = "false";
    private string FireAnim = "FireGun";

    private AudioSource GunAudio;
    private AudioSource TextAudio;

    private float SuccesTime;
    private float FalseTime;

    public float SuccesAllTime;
    public float FalseAllTime;
    private bool CountSuccesTime;
    private bool CountFalseTime;

    private bool ClickEffective;///控制开枪环节点击是否有效；

    void Awake()
    {
        GCowBoy = this.gameObject;
        // Relies on component order: the first AudioSource on this object is the gun and the
        // second is the voice. With fewer than two sources, this indexing throws.
        GunAudio = this.GCowBoy.GetComponents<AudioSource>()[0];
        TextAudio = this.GCowBoy.GetComponents<AudioSource>()[1];
        CowBoyAnimator = GCowBoy.GetComponentInChildren<Animator>();
    }
    IEnumerator Start()
    {
        //随机选择动画类型；
        yield return new WaitForSeconds(0.0001f);
        // The integer Random.Range excludes its top value, so this yields 1 to 99. There are 50
        // odd and 49 even values, so branch 1 comes up slightly more often than branch 0.
        var randomValue = Random.Range(1, 100);
        RandomAction = randomValue % 2;

        StartCoroutine("PlayAnim");
    }

    /// <summary>
    /// 播放牛仔动画；
    /// </summary>
    IEnumerator PlayAnim()
    {
        // Waits for a physics step before touching the animator.
        yield return new WaitForFixedUpdate();

        if (RandomAction == 0)
        {
           
            CowBoyAnimator.SetBool(FirstAnim, true);
            if (!TextAudio.isPlaying)
            {
                TextAudio.Play();
            }
            CountSuccesTime = true;
        }
        else
        {           
            CowBoyAnimator.SetBool(SecondAnim, true);
            TextAudio.Play();
            CountFalseTime = true;
        }
    }

    private void Update()
    {
        //计时功能；
        if (CountSuccesTime == true)
        {
            SuccesTime += Time.deltaTime;
            // SuccesAllTime comes from the prefab; at 0 the gun fires on the first frame of counting.
            if (SuccesTime >= SuccesAllTime)
            {
                CountSuccesTime = false;
                SuccesTime = 0;
                CowBoyAnimator.SetBool(FireAnim, true);
                GunAudio.Play();
                ClickEffective = true;
            }
        }

        // This branch only times out and clears its flag, with no other effect.
        if (CountFalseTime == true)
        {
            FalseTime += Time.deltaTime;
            if (FalseTime >= FalseAllTime)
            {
                FalseTime = 0;
                CountFalseTime = false;
            }
        }

        // While taps are not effective, this logs a message on every frame.
        if (ClickEffective == true)
        {
            //检查点击事件
            MyTouchCheck();
        }
        else
        {
            Debug.Log("点击屏幕无效!");
        }
    }


    /// <summary>
    /// 检查TOUCH点击事件
    /// </summary>
    void MyTouchCheck()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Debug.Log("你点击了屏幕！");
                // Clears the last run's bools and timers, then reruns Start for a fresh random choice.
                CowBoyAnimator.SetBool(FirstAnim, false);
                CowBoyAnimator.SetBool(SecondAnim, false);
                CowBoyAnimator.SetBool(FireAnim, false);
                CountSuccesTime = false;
                CountFalseTime = false;
                SuccesTime = 0;
                FalseTime = 0;
                // Calling Start directly creates a new coroutine, so each tap begins another
                // delayed random choice.
                StartCoroutine(Start());
            }
        }
    }
}
