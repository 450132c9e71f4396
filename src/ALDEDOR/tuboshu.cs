/*
 * Every frame, looks up six cube markers and the 3D_Chuizi object and adds to a timer. Each time
 * songshu_speed seconds pass, it replaces the static songShu with a new songshu from Resources
 * placed at a random cube. A ray from the pointer moves 3D_Chuizi over hits tagged tile or
 * songshu. A click off the UI rotates it to z 80, and wait rotates it back. A click on a songshu
 * hit also destroys the object that was hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ALDEDOR
{
    public class tuboshu : MonoBehaviour
    {
        private GameObject target;
        /// <summary>
        /// Fixed world Y for 3D_Chuizi; only the X and Z of the hit point follow the pointer.
        /// </summary>
        public float height;
        private float songshu_speed = 1.5f;
        private float chuzi_speed = 0.3f;
        public float X_zhou = 0.12f;

        public Vector3[] postion = new Vector3[6];
        private GameObject[] ps = new GameObject[6];
        public static GameObject songShu = null;
        private double mytime = 0;
        private void Start()
        {
            ps[0] = GameObject.Find("Cube (1)");
            ps[1] = GameObject.Find("Cube (2)");
            ps[2] = GameObject.Find("Cube (3)");
            ps[3] = GameObject.Find("Cube (4)");
            ps[4] = GameObject.Find("Cube (5)");
            ps[5] = GameObject.Find("Cube (6)");

            target = GameObject.Find("3D_Chuizi");
        }

        private void Update()
        {
            Start();
            // Integer Range(0, 6) yields 0 to 5, which covers the six entries of ps; it is drawn
            // every frame but used only when a spawn happens.
            int s = UnityEngine.Random.Range(0, 6);
            {
                mytime += Time.deltaTime;
            }
            // With songshu_speed at 1.5, a spawn happens on the first frame after more than 1.5 s
            // have accumulated; mytime then resets to 0 and any extra time is dropped.
            if (mytime > songshu_speed)
            {
                // Removes the previous spawn before creating the next, so one that was not hit
                // disappears when the next one appears.
                Destroy(songShu);
                songShu = (GameObject)Instantiate(Resources.Load("XQ_Resources/Western_Adventure/Tuboshu/songshu"));
                Debug.Log(songShu.name);
                songShu.transform.position = ps[s].transform.position;

                mytime = 0;
            }

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.gameObject.tag == "tile")
                {
                    iTween.MoveUpdate(target, new Vector3(hit.point.x + X_zhou, height, hit.point.z), 0.1f);
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (EventSystem.current.currentSelectedGameObject != null)
                        {
                            Debug.Log("当前触摸在UI上");
                        }
                        else
                        {
                            iTween.RotateTo(target, iTween.Hash("z", 80, "time", chuzi_speed, "easetype", iTween.EaseType.easeInBack));
                            StartCoroutine(wait());
                        }
                    }
                }
                if (hit.transform.gameObject.tag == "songshu")
                {
                    iTween.MoveUpdate(target, new Vector3(hit.point.x + X_zhou, height, hit.point.z), 0.1f);
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (EventSystem.current.currentSelectedGameObject != null)
                        {
                            Debug.Log("当前触摸在UI上");
                        }
                        else
                        {
                            iTween.RotateTo(target, iTween.Hash("z", 80, "time", chuzi_speed, "easetype", iTween.EaseType.easeInBack));
                            StartCoroutine(wait());
                            // The hit object is destroyed 0.1 s later, which is before the 0.3 s
                            // forward rotation has finished.
                            Destroy(hit.collider.transform.gameObject, 0.1f);
                        }
                    }
                }
            }
        }

        IEnumerator wait()
        {
            // Waits the same chuzi_speed as the forward rotation, so the return starts when that
            // rotation ends.
            yield return new WaitForSeconds(chuzi_speed);
            iTween.RotateTo(target, iTween.Hash("z", 0, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
        }
    }
}
