/*
 * Links a drawable tracker's state changes to texturing of the object its ARLabel loaded. On Show,
 * ShowEvent asks the static pMakeTexFunc for a texture. When the texture arrives and the tracker
 * is still in Show, it is applied through pSetTexFunc to the object stored under "tar", and then
 * the global and per-instance show events fire. The three static delegates must be assigned before
 * a target is shown, and an ARLabel must be on the same GameObject.
 */
namespace RalmeVan
{
    using UnityEngine;
    using System;

    public class DrawBehaviour : DrawableTracker
    {
        public ARLabel arlabel;
        /// <summary>
        /// Static hooks shared by all instances: the texture producer, the source of extra
        /// parameters, and the texture applier.
        /// </summary>
        public static Action<DrawBehaviour, Action<Texture2D>> pMakeTexFunc;
        public static Func<DrawBehaviour, object> pGetParamFunc;
        public static Action<GameObject, Texture, object> pSetTexFunc;
        public static Action<DrawableTracker, GameObject> G_OnTarShow;
        public Action<DrawableTracker, GameObject> OnTarShow;

        public static DrawBehaviour Attach(GameObject obj)
        {
            return obj.AddComponent<DrawBehaviour>();
        }

        void Start()
        {
            // The base tracker's Start is called explicitly because this Start replaces it.
            base.Start();
            arlabel = this.GetComponent<ARLabel>();

            if (arlabel == null)
            {
                Debug.LogError(string.Format("{0}上不存ARLable组件", gameObject.name));
            }

            // Subscribed in Start, so state changes before Start are not seen.
            drawEvent += OnDrawStateChange;
        }

        void OnDrawStateChange(DrawableTracker dt, DrawableTracker.DrawState ds)
        {
            switch (ds)
            {
                case DrawState.None:
                    break;
                case DrawState.Found:
                    break;
                case DrawState.WaitFocus:
                    break;
                case DrawState.Show:
                    {
                        ShowEvent(dt);
                        break;
                    }
                case DrawState.Lost:
                    break;
                default:
                    break;
            }
        }

        void ShowEvent(DrawableTracker dt)
        {
            if (pMakeTexFunc == null)
            {
                Debug.Log("没有指定得到纹理的方式");
                return;
            }
            pMakeTexFunc(this, (tex) =>
            {
                // The texture can arrive later; if the tracker has left Show by then, nothing is
                // applied.
                if (dt.state != DrawState.Show)
                {
                    Debug.Log("已经退出show状态，后续操作不执行");
                    return;
                }

                if (pGetParamFunc == null)
                {
                    Debug.Log("没有指定到得AR额外参数的方式");
                    return;
                }

                if (pSetTexFunc == null)
                {
                    Debug.Log("没有指定设置绘本纹理的方法");
                    return;
                }

                object arExParam = pGetParamFunc(this);
                // GetEXDate returns null until the label's content has finished loading, so the
                // applier may receive a null object.
                pSetTexFunc(this.arlabel.GetEXDate("tar") as GameObject, tex, arExParam);


                // The static event fires before the per-instance one.
                if (G_OnTarShow != null)
                {
                    G_OnTarShow(this, this.arlabel.GetEXDate("tar") as GameObject);
                }
                if (OnTarShow != null)
                {
                    OnTarShow(this, this.arlabel.GetEXDate("tar") as GameObject);
                }
            });
        }
    }
}
