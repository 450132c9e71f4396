/*
 * Drives the AR scene's on-screen controls and sharing. Start configures ShareSDK, caches UI
 * objects by name and hides most of them, then subscribes to the static target-shown and
 * found/lost events, which OnDestroy removes again. The event handlers and Update together decide
 * which VR and scale buttons are visible from isShowing and isVR, and Update also copies the
 * current or last tracked target into music_manager_elledor_new's static fields. The public button
 * methods handle mute, camera direction, VR mode, language, screenshot and share, and leaving the
 * scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Vuforia;
using UnityEngine.UI;
using RalmeVan;
using ALDEDOR;
using cn.sharesdk.unity3d;


public class AR_Show : MonoBehaviour
{

    GameObject music_On;
    GameObject music_Off;

    GameObject front_Camera;
    GameObject back_Camera;
    GameObject vr_On_Camera;
    GameObject vr_Off_Camera;

    /// <summary>
    /// True between VR_On_Button and VR_Off_Button; it switches Update from CurrentFound to
    /// LastFound and keeps the scale buttons visible without tracking.
    /// </summary>
    bool isVR;

    public static bool VR_Manager;

    /// <summary>
    /// Set only by onForL: true while a target is found, false after it is lost.
    /// </summary>
    bool isShowing;

    /// <summary>
    /// Set to 1 by AR_one_Camera_Button just before the screenshot coroutine starts.
    /// </summary>
    public static int camera_Click = -1;
    public static float wait_load_time = 5;

    GameObject Share_Button;

    GameObject CN_Button;//中文按钮
    GameObject EN_Button;//英文按钮

    public static GameObject add_button;//添加按钮
    public static GameObject decrease_button;//减小按钮
    /// <summary>
    /// Seconds accumulated since the scene started or since Cancel_Exit_Button last reset it;
    /// compared against the stored time limit.
    /// </summary>
    private float Parent_lock = 0f;
    GameObject show_img;
    GameObject Share_back;
    GameObject Cancel_Button;
    public static GameObject haoZhu_Image;
    public static GameObject DZ_Canvas;
    public static GameObject lingyang_Texture;
    /// <summary>
    /// Counter for hiding the loading image in Update; Eixt_button resets it to 0 before leaving
    /// the scene.
    /// </summary>
    public static int load_num = 0;

    GameObject wait_load_image;
    public static bool show_screen = false;
    GameObject Exit_image;
    GameObject camera_parent;
    GameObject CurrenFound_gameobject;

    GameObject Exit_show_Text;

    public Text error_Text;

    void Start()
    {
        //初始化sharesdk的回调函数，目标名称（public）!!!

        ShareSDK.setCallbackObjectName("script");


        //初始化SDK，传入appKey
        ShareSDK.open("YOUR_SHARESDK_APP_KEY");


        //设置合作平台的配置信息，不是必须的
        //如果开发者在后台关闭了某个平台，设置信息中依然设置了该平台的信息，也不会进行回调


        //Sina新浪微博
        Hashtable sina = new Hashtable();
        sina.Add("app_key", "YOUR_SINAWEIBO_APP_KEY");
        sina.Add("app_secret", "YOUR_SINAWEIBO_APP_SECRET");
        sina.Add("redirect_uri", "http://www.sharesdk.cn");
        ShareSDK.setPlatformConfig(PlatformType.SinaWeibo, sina);
        //腾讯微博
        Hashtable tencentweibo = new Hashtable();
        tencentweibo.Add("app_key", "YOUR_TENCENTWEIBO_APP_KEY");
        tencentweibo.Add("app_secret", "YOUR_TENCENTWEIBO_APP_SECRET");
        tencentweibo.Add("redirect_uri", "http://www.sharesdk.cn");
        ShareSDK.setPlatformConfig(PlatformType.TencentWeibo, tencentweibo);
        //短信
        ShareSDK.setPlatformConfig(PlatformType.SMS, null);
        //腾讯空间
        Hashtable qzone = new Hashtable();
        qzone.Add("app_id", "YOUR_QZONE_APP_ID");
        qzone.Add("app_key", "YOUR_QZONE_APP_KEY");
        ShareSDK.setPlatformConfig(PlatformType.QZone, qzone);
        //微信系列
        Hashtable wechat = new Hashtable();
        wechat.Add("app_id", "YOUR_WECHAT_APP_ID");
        wechat.Add("app_secret", "YOUR_WECHAT_APP_SECRET");
        wechat.Add("passapproval", "true");
        // One table is shared by this and the next two platform types, so all three get the same
        // id and secret.
        ShareSDK.setPlatformConfig(PlatformType.WeChat, wechat);
        ShareSDK.setPlatformConfig(PlatformType.WeChatMoments, wechat);
        ShareSDK.setPlatformConfig(PlatformType.WeChatFavorites, wechat);
        //QQ
        Hashtable qq = new Hashtable();
        qq.Add("app_id", "YOUR_QQ_APP_ID");
        ShareSDK.setPlatformConfig(PlatformType.QQ, qq);
        //Facebook
        Hashtable facebook = new Hashtable();
        facebook.Add("api_key", "YOUR_FACEBOOK_API_KEY");
        facebook.Add("app_secret", "YOUR_FACEBOOK_APP_SECRET");
        ShareSDK.setPlatformConfig(PlatformType.Facebook, facebook);
        //Twitter
        Hashtable twitter = new Hashtable();
        twitter.Add("consumer_key", "YOUR_TWITTER_CONSUMER_KEY");
        twitter.Add("consumer_secret", "YOUR_TWITTER_CONSUMER_SECRET");
        twitter.Add("redirect_uri", "http://www.sharesdk.cn");
        ShareSDK.setPlatformConfig(PlatformType.Twitter, twitter);
        //谷歌+
        Hashtable gg = new Hashtable();
        gg.Add("client_id", "YOUR_GOOGLEPLUS_CLIENT_ID");
        gg.Add("client_secret", "YOUR_GOOGLEPLUS_CLIENT_SECRET");
        gg.Add("redirect_uri", "http://localhost");
        ShareSDK.setPlatformConfig(PlatformType.GooglePlus, gg);
        //人人网
        Hashtable renren = new Hashtable();
        renren.Add("app_id", "YOUR_RENREN_APP_ID");
        renren.Add("app_key", "YOUR_RENREN_APP_KEY");
        renren.Add("secret_key", "YOUR_RENREN_SECRET_KEY");
        ShareSDK.setPlatformConfig(PlatformType.Renren, renren);
        //开心网
        Hashtable kaixin = new Hashtable();
        kaixin.Add("api_key", "YOUR_KAIXIN_API_KEY");
        kaixin.Add("secret_key", "YOUR_KAIXIN_SECRET_KEY");
        kaixin.Add("redirect_uri", "http://www.sharesdk.cn/");
        ShareSDK.setPlatformConfig(PlatformType.Kaixin, kaixin);
        //邮件、打印、复制
        ShareSDK.setPlatformConfig(PlatformType.Mail, null);
        ShareSDK.setPlatformConfig(PlatformType.Print, null);
        ShareSDK.setPlatformConfig(PlatformType.Copy, null);
        //豆瓣
        Hashtable douban = new Hashtable();
        douban.Add("api_key", "YOUR_DOUBAN_API_KEY");
        douban.Add("secret", "YOUR_DOUBAN_SECRET");
        douban.Add("redirect_uri", "http://www.sharesdk.cn");
        ShareSDK.setPlatformConfig(PlatformType.DouBan, douban);
        //Evernote
        Hashtable evernote = new Hashtable();
        evernote.Add("consumer_key", "YOUR_EVERNOTE_CONSUMER_KEY");
        evernote.Add("consumer_secret", "YOUR_EVERNOTE_CONSUMER_SECRET");
        evernote.Add("host_type", "0");
        ShareSDK.setPlatformConfig(PlatformType.Evernote, evernote);
        //领英
        Hashtable linkedin = new Hashtable();
        linkedin.Add("api_key", "YOUR_LINKEDIN_API_KEY");
        linkedin.Add("secret_key", "YOUR_LINKEDIN_SECRET_KEY");
        linkedin.Add("redirect_url", "http://sharesdk.cn");
        ShareSDK.setPlatformConfig(PlatformType.LinkedIn, linkedin);
        //Pinterest
        Hashtable pinterest = new Hashtable();
        pinterest.Add("client_id", "YOUR_PINTEREST_CLIENT_ID");
        ShareSDK.setPlatformConfig(PlatformType.Pinterest, pinterest);
        //Pocket
        Hashtable pocket = new Hashtable();
        pocket.Add("consumer_key", "YOUR_POCKET_CONSUMER_KEY");
        pocket.Add("redirect_uri", "pocketapp1234");
        ShareSDK.setPlatformConfig(PlatformType.Pocket, pocket);
        //Instapaper
        Hashtable instapaper = new Hashtable();
        instapaper.Add("consumer_key", "YOUR_INSTAPAPER_CONSUMER_KEY");
        instapaper.Add("consumer_secret", "YOUR_INSTAPAPER_CONSUMER_SECRET");
        ShareSDK.setPlatformConfig(PlatformType.Instapaper, instapaper);
        //有道云笔记
        Hashtable youdao = new Hashtable();
        youdao.Add("consumer_key", "YOUR_YOUDAONOTE_CONSUMER_KEY");
        youdao.Add("consumer_secret", "YOUR_YOUDAONOTE_CONSUMER_SECRET");
        youdao.Add("oauth_callback", "http://www.sharesdk.cn/");
        youdao.Add("host_type", "1");
        ShareSDK.setPlatformConfig(PlatformType.YouDaoNote, youdao);
        //搜狐随身看
        Hashtable sohukan = new Hashtable();
        sohukan.Add("app_key", "YOUR_SOHUKAN_APP_KEY");
        sohukan.Add("app_secret", "YOUR_SOHUKAN_APP_SECRET");
        sohukan.Add("redirect_uri", "http://sharesdk.cn");
        ShareSDK.setPlatformConfig(PlatformType.SohuKan, sohukan);
        //Flickr
        Hashtable flickr = new Hashtable();
        flickr.Add("api_key", "YOUR_FLICKR_API_KEY");
        flickr.Add("api_secret", "YOUR_FLICKR_API_SECRET");
        ShareSDK.setPlatformConfig(PlatformType.Flickr, flickr);
        //Tumblr
        Hashtable tumblr = new Hashtable();
        tumblr.Add("consumer_key", "YOUR_TUMBLR_CONSUMER_KEY");
        tumblr.Add("consumer_secret", "YOUR_TUMBLR_CONSUMER_SECRET");
        tumblr.Add("callback_url", "http://sharesdk.cn");
        ShareSDK.setPlatformConfig(PlatformType.Tumblr, tumblr);
        //Dropbox
        Hashtable dropbox = new Hashtable();
        dropbox.Add("app_key", "YOUR_DROPBOX_APP_KEY");
        dropbox.Add("app_secret", "YOUR_DROPBOX_APP_SECRET");
        ShareSDK.setPlatformConfig(PlatformType.Dropbox, dropbox);
        //Instagram
        Hashtable instagram = new Hashtable();
        instagram.Add("client_id", "YOUR_INSTAGRAM_CLIENT_ID");
        instagram.Add("client_secret", "YOUR_INSTAGRAM_CLIENT_SECRET");
        instagram.Add("redirect_uri", "http://sharesdk.cn");
        ShareSDK.setPlatformConfig(PlatformType.Instagram, instagram);
        //VKontakte
        Hashtable vkontakte = new Hashtable();
        vkontakte.Add("application_id","YOUR_VKONTAKTE_APPLICATION_ID");
        vkontakte.Add("secret_key", "YOUR_VKONTAKTE_SECRET_KEY");
        ShareSDK.setPlatformConfig(PlatformType.VKontakte, vkontakte);

		// Tracking is turned on at scene start; VR mode, the screenshot preview and Cancle later
		// switch it off and on again.
		DIYTrackerHandle.SetGEnable(true);
        AudioListener.volume = 1;
        // GameObject.Find only returns active objects, so every lookup must happen while the
        // object is still active; each one found here is hidden afterwards and later shown again
        // only through these cached references.
        camera_parent = GameObject.Find("ARCamera");
        Exit_show_Text = GameObject.Find("Exit_show_Text");
        Exit_image = GameObject.Find("To_Exit");
        Exit_image.SetActive(false);
        haoZhu_Image = GameObject.Find("haozhu_Image");
        haoZhu_Image.SetActive(false);

        DZ_Canvas = GameObject.Find("DZ_Canvas");
        DZ_Canvas.SetActive(false);

        music_Off = GameObject.Find("Music_Down_Button");
        music_On = GameObject.Find("Music_Button");

        front_Camera = GameObject.Find("Front_Camera_Button");
        back_Camera = GameObject.Find("Back_Camera_Button");
        vr_On_Camera = GameObject.Find("VR_Button");
        vr_Off_Camera = GameObject.Find("VR_Down_Button");

        show_img = GameObject.Find("Shot_RawImage");
        Share_Button = GameObject.Find("Share_Button");
        Share_Button.SetActive(false);
        Cancel_Button = GameObject.Find("Cancel_Button");
        Cancel_Button.SetActive(false);
        show_img.GetComponent<RawImage>().enabled = false;
        show_img.SetActive(false);
        // Initial state: sound on, front-camera button offered, both VR buttons hidden until a
        // target appears.
        music_On.SetActive(true);
        music_Off.SetActive(false);

        front_Camera.SetActive(true);
        back_Camera.SetActive(false);
        vr_On_Camera.SetActive(false);
        vr_Off_Camera.SetActive(false);

        Share_back = GameObject.Find("Share_Back");
        Share_back.SetActive(false);
        CN_Button = GameObject.Find("CN_Button");      
        EN_Button = GameObject.Find("EN_Button");
        // The 1.5 scale marks Chinese as the selected language, matching what AR_one_CN_Button
        // sets.
        CN_Button.GetComponent<RectTransform>().transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        wait_load_image = GameObject.Find("load_image");//等待页

        add_button = GameObject.Find("Scale_add");
        add_button.SetActive(false);

        decrease_button = GameObject.Find("Scale_decrease");
        decrease_button.SetActive(false);
        lingyang_Texture = GameObject.Find("lingyang_Texture");
        lingyang_Texture.SetActive(false);
        // Both events are static, so these subscriptions outlive this component unless OnDestroy
        // removes them.
        DrawBehaviour.G_OnTarShow += new System.Action<RalmeVan.DrawableTracker, GameObject>(tarShow_Button);
        DIYTrackerHandle.Glob_OnForL += new System.Action<bool, DIYTrackerHandle>(onForL);
    }

    void tarShow_Button(RalmeVan.DrawableTracker tracker, GameObject tar)
    {
        // Shows the VR entry and the scale buttons whenever any target is shown.
        if (vr_On_Camera != null) { vr_On_Camera.SetActive(true); } else { Debug.Log("vr is destroy"); }
        add_button.SetActive(true);
        decrease_button.SetActive(true);
    }




    void onForL(bool isShow, DIYTrackerHandle d)
    {
        if (!isShow)//lost
        {
            isShowing = false;
            // Assets freed by a lost model are released right away instead of waiting for the
            // periodic unload in Update.
            Resources.UnloadUnusedAssets();
            // The null checks cover static button references that may point to destroyed objects
            // after a scene change.
            if (add_button != null) { add_button.SetActive(false); }
            if (decrease_button != null) { decrease_button.SetActive(false); }
        }
        else//show
        {
            isShowing = true;
        }
    }

    void Update()
    {
        Parent_Lock_Time();
        Input_Back_Button();
        // While nothing is tracked, the VR button and scale buttons are hidden outside VR but the
        // scale buttons stay visible in VR; while tracked in VR, only the VR-on button is hidden.
        if (!isShowing)
        {

            if (!isVR)
            {

                if (vr_On_Camera != null) { vr_On_Camera.SetActive(false); }

                add_button.SetActive(false);
                decrease_button.SetActive(false);
            }
            else
            {

                add_button.SetActive(true);
                decrease_button.SetActive(true);
            }
        }
        else if (isVR && vr_On_Camera != null) { vr_On_Camera.SetActive(false); }

        // Every 50 frames unused assets are unloaded and a full collection is forced. At 30 fps
        // this runs about 0.6 times per second.
        if (Time.frameCount % 50 == 0)
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }


        // The loading image is hidden once load_num reaches 25 in the scene named "AR_Show" and 3
        // in any other scene; this method increments load_num only after that point, so it never
        // raises the count toward the threshold.
        if (Application.loadedLevelName == "AR_Show")
        {
            if (load_num < 25)
            { }
            else
            {
                if (wait_load_image != null)
                {
                    wait_load_image.SetActive(false);
                    load_num += 1;
                }
            }
        }
        else
        {
            if (load_num < 3)
            { }
            else
            {
                if (wait_load_image != null)
                {
                    wait_load_image.SetActive(false);
                    load_num += 1;
                }
            }
        }

        // Outside VR the live target is published; in VR the copy is parented to the camera, so
        // the last found target is used instead.
        if (!isVR) { if (DIYTrackerHandle.CurrentFound != null) { music_manager_elledor_new.curren_or_last_name = DIYTrackerHandle.CurrentFound.gameObject.name;
                music_manager_elledor_new.curren_or_last_gameobject = DIYTrackerHandle.CurrentFound.gameObject;
                music_manager_elledor_new.VR_Clone_GameObject = DIYTrackerHandle.CurrentFound.gameObject;
            } }
        else { if (DIYTrackerHandle.LastFound != null) {
                music_manager_elledor_new.curren_or_last_name = DIYTrackerHandle.LastFound.gameObject.name;
                music_manager_elledor_new.curren_or_last_gameobject = DIYTrackerHandle.LastFound.gameObject;            
                // The name matches the copy made in VR_On_Button: instantiating "<target>_1"
                // produces an object named "<target>_1(Clone)".
                music_manager_elledor_new.VR_Clone_GameObject = GameObject.Find(DIYTrackerHandle.LastFound.name + "_1(Clone)");
            }

        }
    }
    private void Parent_Lock_Time()
    {
        Parent_lock += Time.deltaTime;
        // PlayerPrefs.GetInt returns 0 for a missing key, so without a stored limit the prompt
        // appears from the first frame; with 600 stored it appears after 600 seconds and is shown
        // again every frame until the counter is reset.
        if (Parent_lock > PlayerPrefs.GetInt("Parent_lock"))
        {

            Exit_image.SetActive(true);
            Exit_show_Text.GetComponent<Text>().text = "时间到了，是否退出程序";

        }
    }

   
    #region 自定义方法

    /// <summary>
    /// 判断安卓系统后退按键       
    /// </summary>
    void Input_Back_Button()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit_image.SetActive(true);
            Exit_show_Text.GetComponent<Text>().text = "是否返回首页";
        }
    }
    /// <summary>
    /// 取消退出当前场景
    /// </summary>
    public void Cancel_Exit_Button()
    {
        // Resetting the counter gives the full time limit again; without it the prompt would
        // reappear on the next frame.
        Parent_lock = 0;
        Exit_image.SetActive(false);
    }

    //一级退出按钮
    public void AR_one_Back_Button()
    {
        Exit_image.SetActive(true);
    }
    public void AR_one_music_Button()
    {
        // AudioListener.volume is global, so this mutes all sound in the scene; the two buttons
        // swap so only the action still available is shown.
        AudioListener.volume = 0;
        music_On.SetActive(false);
        music_Off.SetActive(true);
    }


    public void AR_one_music_down_Button()
    {
        AudioListener.volume = 1;
        music_Off.SetActive(false);
        music_On.SetActive(true);

    }

    public void Front_Camera_Button()
    {
        front_Camera.SetActive(false);
        back_Camera.SetActive(true);
        // The visible button always offers the other camera direction, so pressing one hides it
        // and shows its counterpart.
        ARTools.SwitchARCamera(CameraDevice.CameraDirection.CAMERA_FRONT);
    }
    public void Back_Camera_Button()
    {

        front_Camera.SetActive(true);
        back_Camera.SetActive(false);
        ARTools.SwitchARCamera(CameraDevice.CameraDirection.CAMERA_BACK);
    }

    public void VR_On_Button()
    {

        // The camera-switch buttons are disabled while in VR and re-enabled in VR_Off_Button.
        if (front_Camera != null) { front_Camera.GetComponent<Button>().enabled = false; }
        if (back_Camera != null) { back_Camera.GetComponent<Button>().enabled = false; }

        isVR = true;
     
        // Requires a current target and an active object named "<target>_1"; its copy is scaled by
        // 10, turned 180 degrees around Y and parented to the AR camera so it moves with the view.
        CurrenFound_gameobject = Instantiate(GameObject.Find(DIYTrackerHandle.CurrentFound.name+"_1"));      
        CurrenFound_gameobject.transform.localScale = new Vector3(10, 10, 10);

        CurrenFound_gameobject.transform.Rotate(0, 180, 0);

        CurrenFound_gameobject.transform.parent = camera_parent.transform;


        vr_Off_Camera.SetActive(true);
        vr_On_Camera.SetActive(false);
        VR_Manager = true;
       
        // VR_Manager and the tracking switch are both changed here and restored in VR_Off_Button.
        DIYTrackerHandle.SetGEnable(false);
    }

    public void VR_Off_Button()
    {
        if (front_Camera != null) { front_Camera.GetComponent<Button>().enabled = true; }
        if (back_Camera != null) { back_Camera.GetComponent<Button>().enabled = true; }
        // Only the copy made in VR_On_Button is destroyed; the original "<target>_1" object is
        // left as it was.
        if (CurrenFound_gameobject != null) { Destroy(CurrenFound_gameobject); }
        isVR = false;


        vr_Off_Camera.SetActive(false);
        vr_On_Camera.SetActive(true);
        DIYTrackerHandle.SetGEnable(true);

        // Stops the music and removes effects started while in VR before normal tracking resumes.
        Glob_Showed.music_stop();
        Glob_Showed.destory_texiao();
        VR_Manager = false;


        DIYTrackerHandle.SetGEnable(true);

    }

    #region 中文英文
    public void AR_one_CN_Button()
    {
        CN_Button.GetComponent<RectTransform>().transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        EN_Button.GetComponent<RectTransform>().transform.localScale = new Vector3(1, 1, 1);
        // Clears EL_or_CL for Chinese, while the English button sets it to "_EN"; the enlarged
        // button marks the current choice.
        music_manager_elledor_new.EL_or_CL = string.Empty;



    }
    public void AR_one_EN_Button()
    {
        CN_Button.GetComponent<RectTransform>().transform.localScale = new Vector3(1, 1, 1);
        EN_Button.GetComponent<RectTransform>().transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        music_manager_elledor_new.EL_or_CL = "_EN";
    }

    #endregion



    public void AR_one_Camera_Button()
    {
        camera_Click = 1;
        StartCoroutine(Screen_wait());
 
       
    }    


   /// <summary>
   /// Waits 0.6 s before reading screenshot.Screen_Texture, then shows it in the preview and starts
   /// saving it.
   /// </summary>
   IEnumerator Screen_wait()
    {
        yield return new WaitForSeconds(0.6f);
        show_img.SetActive(true);

        show_img.GetComponent<RawImage>().enabled = true;
        show_img.GetComponent<RawImage>().texture = screenshot.Screen_Texture;

        StartCoroutine(ScreenshotManager.Save("YZYC", "神奇绘本"));//调用保存方法
        
        // The share controls appear one frame later, and tracking is switched off until Cancle
        // turns it back on.
        yield return new WaitForEndOfFrame();
        Share_back.SetActive(true);
        Share_Button.SetActive(true);
        Cancel_Button.SetActive(true);
        DIYTrackerHandle.SetGEnable(false);
    }

    public void AR_one_share_Button()
    {
        // The image is attached only if screen.png exists in persistentDataPath; otherwise the
        // text, title and links are shared without a picture.
        string imagepath = Application.persistentDataPath + "/" + "screen.png";
        Hashtable content = new Hashtable();
        content["content"] = "魔睛分享";//分享内容  
        if (System.IO.File.Exists(imagepath))
        {
            content["image"] = imagepath;
        }

        content["title"] = "分享";
        content["url"] = "http://www.arstudio.example/app/mojing/download.html";
        content["type"] = System.Convert.ToString(1);
        content["siteUrl"] = "http://www.arstudio.example/app/mojing/download.html";
        content["site"] = "MoJing";
        ShareResultEvent result = new ShareResultEvent(ShareResultHandler);     
        // Only the three listed platforms are offered; the menu is placed at (100, 100) with its
        // arrow pointing up, and ShareResultHandler receives the outcome.
        ShareSDK.showShareMenu(new PlatformType[] { PlatformType.SinaWeibo,PlatformType.WeChatMoments,PlatformType.WeChat}, content, 100, 100, MenuArrowDirection.Up, result);
        
    }


    /// <summary>
    /// 分享回调
    /// </summary>
    /// <param name="state"></param>
    /// <param name="type"></param>
    /// <param name="shareInfo"></param>
    /// <param name="error"></param>
    /// <param name="end"></param>
    void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
    {
        // Success writes the returned share info as JSON to error_Text, failure writes the error
        // code and message, and cancel only logs, leaving error_Text unchanged.
        if (state == ResponseState.Success)
        {
            print("share result :");
            print(MiniJSON.jsonEncode(shareInfo));
            error_Text.text = MiniJSON.jsonEncode(shareInfo);

        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"]);
            error_Text.text = "fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"];
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }



    public void Eixt_button()
    {
        // Resetting load_num makes the next visit show the loading image until the threshold is
        // reached again.
        load_num = 0;
        Application.LoadLevel("shouye");
        Glob_Showed.music_stop();
    }


    public void Cancle()
    {
        // Undoes the screenshot preview from Screen_wait and turns tracking back on.
        show_img.GetComponent<RawImage>().enabled = false;
        show_img.SetActive(false);
        Share_back.SetActive(false);
        Share_Button.SetActive(false);
        Cancel_Button.SetActive(false);
        DIYTrackerHandle.SetGEnable(true);
    }

    /// <summary>
    /// 取消事件监听
    /// </summary>
    private void OnDestroy()
    {
        // A new delegate for the same method and target compares equal, so -= removes the handler
        // added in Start; without this, the static events would keep calling a destroyed
        // component.
        DrawBehaviour.G_OnTarShow -= new System.Action<RalmeVan.DrawableTracker, GameObject>(tarShow_Button);
        DIYTrackerHandle.Glob_OnForL -= new System.Action<bool, DIYTrackerHandle>(onForL);
    }
    #endregion

}
