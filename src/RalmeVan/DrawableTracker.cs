/*
 * Turns found and lost events from the DIYTrackerHandle on the same object into DrawState changes
 * reported through drawEvent. A found emits Found then WaitFocus, then hands two nested callbacks
 * to CoroutineWrapper.EXES with 0.5F; they call ARTools.SetFocus and then set Show, each only if
 * the state is still WaitFocus and no newer found has happened. A lost sets Lost at once.
 */
using UnityEngine;

namespace RalmeVan
{
    public class DrawableTracker : MonoBehaviour
    {
        public DIYTrackerHandle ARHandle;


        private DrawState _state = DrawState.None;
        /// <summary>
        /// Bumped on each found; a callback whose captured id differs is stale. Found, lost, found
        /// gives ids 1 then 2, so callbacks holding 1 do nothing.
        /// </summary>
        private int _waitId = 0;
        public enum DrawState
        {
            None, Found, WaitFocus, Show, Lost
        };
        public DrawState state
        {
            get
            {
                return _state;
            }
            set
            {
                // drawEvent fires on every assignment, even when the value is unchanged.
                _state = value;
                if (drawEvent != null) drawEvent(this, value);
            }
        }

        public System.Action<DrawableTracker, DrawState> drawEvent;

        protected void Start()
        {
            ARHandle = gameObject.GetComponent<DIYTrackerHandle>();
            ARHandle.OnForL += OnFoundOrLost;
        }

        protected void OnFoundOrLost(bool found, DIYTrackerHandle inst)
        {
            if (found)
            {
                state = DrawState.Found;
                state = DrawState.WaitFocus;
                //不能直接设置为Show，这个关系到ARTool设置透明状态和clippingmode的问题。
                //首先是设置为透明状态，使ARTool能够准确判断出Target相对于相机的位置。
                ///然后要关闭focusMode为连续， 点击show按钮进行一次传感器聚焦。
                //最后聚焦后点击show 的回调把所有Drawable都ShowAll； 
                int waitId = ++_waitId;
                CoroutineWrapper.EXES(0.5F, () =>
                {
                    if (this.state == DrawState.WaitFocus && waitId == _waitId)
                    {
                        ARTools.SetFocus();//这个方法里面已经有一个短暂的延迟时间
                        CoroutineWrapper.EXES(0.5F, () =>
                        {
                            if (this.state == DrawState.WaitFocus && waitId == _waitId)
                            {
                                state = DrawState.Show;
                            }
                        });
                    }

                });
            }
            else
            {
                state = DrawState.Lost;
            }
        }



    }
}
