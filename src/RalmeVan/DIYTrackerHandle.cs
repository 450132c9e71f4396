/*
 * Forwards Vuforia trackable status changes as found or lost callbacks: DETECTED, TRACKED and
 * EXTENDED_TRACKED count as found, every other status as lost. Each event calls the handler's own
 * OnForL and then the static Glob_OnForL, and updates the static allFound list, whose last entry
 * is CurrentFound. A lost also disables every renderer and collider under the object.
 * SetGEnable(false) blocks all status handling for every handler until it is called with true.
 */
using UnityEngine;
using Vuforia;
using System.Collections.Generic;

namespace RalmeVan
{
    [RequireComponent(typeof(ARLabel))]
    public class DIYTrackerHandle : MonoBehaviour, ITrackableEventHandler
    {
        public static System.Action<bool, DIYTrackerHandle> Glob_OnForL;

        private static bool canTrack = true;

        public static bool CanTrack
        {
            get { return DIYTrackerHandle.canTrack; }
        }

        /// <summary>
        /// The forced lost runs before canTrack is cleared, because OnTrackableStateChanged returns
        /// at once while it is false; only the newest handler gets it, the rest stay in allFound.
        /// </summary>
        public static void SetGEnable(bool canTrack)
        {
            if(!canTrack)
            {
                //强制调用一次标记丢失
                DIYTrackerHandle curD = DIYTrackerHandle.CurrentFound;
                if(curD!=null)
                curD.OnTrackableStateChanged(TrackableBehaviour.Status.NOT_FOUND, TrackableBehaviour.Status.NOT_FOUND);
            }

            DIYTrackerHandle.canTrack = canTrack;
        }

        /// <summary>
        /// Kept in find order, so the last entry is the newest. A handler is listed once: a found
        /// moves it to the end and a lost removes it.
        /// </summary>
        public static List<DIYTrackerHandle> allFound=new List<DIYTrackerHandle>();

        /// <summary>
        /// Set on each found and never cleared by a lost or by ClearData, so it can name a handler
        /// no longer tracked.
        /// </summary>
        private static DIYTrackerHandle lastFound = null;

        public static DIYTrackerHandle CurrentFound
        {
            get
            {
                if (allFound != null && allFound.Count > 0)
                {
                    return allFound[allFound.Count - 1];
                }
                else
                {
                    return null;
                }
            }
        }
        public static DIYTrackerHandle LastFound
        {
            get
            {
                return DIYTrackerHandle.lastFound;
            }
        }

        public static void ClearData()
        {
            DIYTrackerHandle.allFound.Clear();
        }

        public TrackableBehaviour mTB;

        public System.Action<bool, DIYTrackerHandle> OnForL;

        void Start()
        {
            mTB = GetComponent<TrackableBehaviour>();
            // Without a TrackableBehaviour here the handler is never registered and only reaches
            // OnTrackableStateChanged through SetGEnable.
            if (mTB)
            {
                mTB.RegisterTrackableEventHandler(this);
            }
            GameObject.DontDestroyOnLoad(this);
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            if(!canTrack)return;
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        void OnTrackingFound()
        {
            DIYTrackerHandle.lastFound = this;
            if (OnForL != null) OnForL(true, this);
            if (Glob_OnForL != null) Glob_OnForL(true, this);
            else Debug.LogWarning("Glob_OnForL is null");
            // Remove then Add keeps one entry per handler and moves a repeated found to the end.
            DIYTrackerHandle.allFound.Remove(this);
            DIYTrackerHandle.allFound.Add(this);
        }


        void OnTrackingLost()
        {
            if (OnForL != null) OnForL(false, this);
            if (Glob_OnForL != null) Glob_OnForL(false, this);
            else Debug.LogWarning("Glob_OnForL is null");
            // Only the lost path changes visibility here; OnTrackingFound does not turn renderers
            // or colliders back on.
            DIYTrackerHandle.SetChildrenVisiable(this.gameObject, false);
            DIYTrackerHandle.allFound.Remove(this);
        }

        public static void SetChildrenVisiable(GameObject obj, bool visible)
        {
            // The true argument includes inactive children; the object's own components are
            // included too.
            Renderer[] r = obj.GetComponentsInChildren<Renderer>(true);
            Collider[] c = obj.GetComponentsInChildren<Collider>(true);
            foreach (var item in r)
            {
                item.enabled = visible;
            }
            foreach (var item in c)
            {
                item.enabled = visible;
            }
        }
        
    }
}
