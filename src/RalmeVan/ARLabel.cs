/*
 * Marks an image target and loads its AR content. On Start it reads the manifest and resource path
 * from the "ARConfig" table and asks AssetLoader for the bundle named by pGetTarNameFunc. It then
 * instantiates the prefab of the same name and passes it to OnTarGameObjInst. The default handler
 * attaches the object through AddChild, which reapplies a matching GOInfo record, stores it in
 * this label's EXDate table under "tar" and hides it. GOInfo records can be saved to a Base64
 * string and read back with SerializeInfo and DeserializeInfo.
 */
namespace RalmeVan
{
    using UnityEngine;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.IO;
    using System;

    public class ARLabel : MonoBehaviour
    {
        //Image Target 类型
        public enum ARType { Normal, Draw, CutFruit,EX1, EX2 };
        //绘本类型
        public ARType arType;
        /// <summary>
        /// Recorded name, active flag and local transform of child objects. FindInChildrenRecord
        /// matches against these, and SetEXDate uses the first record to name its table.
        /// </summary>
        public GOInfo[] childrenObj;

        /// <summary>
        /// Per-label key/value store that stays null until the first SetEXDate, so GetEXDate
        /// returns null before any value is set.
        /// </summary>
        protected Table EXDate;

        /// <summary>
        /// 在tar反序列化后调用，GO的结构树有写尽数
        /// </summary>
        public static Action<ARLabel, GameObject> OnTarGameObjInst = (inst, objInst) =>
        {
            inst.AddChild(objInst);
            // The "tar" key is what DrawBehaviour later reads to find the object to texture.
            inst.SetEXDate("tar", objInst);

            //关闭跟踪出的物体
            DIYTrackerHandle.SetChildrenVisiable(objInst, false);
        };

        /// <summary>
        /// 返回ARTarget的名称，和所加载内容的资源名称保持一致
        /// </summary>
        public static Func<ARLabel, string> pGetTarNameFunc = (inst) =>
        {
            // Default lookup takes the name of the target's first child, so the target needs at
            // least one child. The delegate is static, so replacing it changes the lookup for
            // every label.
            return inst.gameObject.transform.GetChild(0).name;
        };

        //搜索子物体的状态记录信息
        public GOInfo FindInChildrenRecord(GameObject obj)
        {
            string name = obj.name;
            // A record named "Box(Clone)" also matches an object named "Box", so records taken
            // from instantiated copies still apply.
            string name_for_clone = obj.name + "(Clone)";
            if (childrenObj == null)
            {
                return null;
            }
            // Linear scan; with duplicate record names the first one wins.
            for (int i = 0; i < childrenObj.Length; i++)
            {
                if (childrenObj[i].name == name 
                    || childrenObj[i].name == name_for_clone)
                {
                    return childrenObj[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 向node挂在对象，如果obj的名称在childrenObj中有相同的
        /// 则会设置成和childrenObj相同的参数
        /// </summary>
        /// <param name="obj"></param>
        public void AddChild(GameObject obj)
        {
            GOInfo c_info = FindInChildrenRecord(obj);
            if (c_info != null)
            {
                myTools.AddChild(gameObject, obj, false);
                // The values are local, so they take effect relative to this label only after the
                // object has been attached to it.
                obj.SetActive(c_info.enable);
                obj.transform.localPosition = c_info.lPos;
                obj.transform.localEulerAngles = c_info.lRot;
                obj.transform.localScale = c_info.lScale;
            }
            else
            {
                myTools.AddChild(gameObject, obj, false);
            }
        }


        //存储第一级子物体的状态信息
        public object GetEXDate(object key)
        {
            if (EXDate == null)
            {
                return null;
            }
            return EXDate.GetValue(key);
        }
        public void SetEXDate(object key, object value)
        {
            if (EXDate == null)
            {
                // The table is named after the first record when one exists, otherwise after this
                // GameObject; for example, records [{name:"p1"}] give a table named "p1".
                EXDate = new Table(childrenObj != null && childrenObj.Length > 0 ? childrenObj[0].name : name);
            }
            EXDate.SetValue(key, value);
        }



        //当trackable上存在ARLable脚本时会调用方法
        void Start()
        {
            AutoInstGOFromInfo(this);
        }

        public void AutoInstGOFromInfo(ARLabel inst)
        {
            AssetLoader al = AssetLoader.GetInst();
            Table ARsTable = Table.GetInst("ARConfig");
            // Both the config table and its "Manifest" entry must be set up before Start. Without
            // either one nothing loads and only a log line is written.
            if (ARsTable == null)
            {
                Debug.Log("没有配置信息");
                return;
            }

            AssetBundleManifest abm = ARsTable.GetValue("Manifest") as AssetBundleManifest;
            if (abm == null)
            {
                Debug.Log("配置信息中没有key：Manifest");
                return;
            }

            string tarName = pGetTarNameFunc(inst);

            // RESPath plus "/" plus the target name gives the bundle path, and the same name is
            // the asset name inside it. For example, RESPath "C:/res" and name "cat" load bundle
            // "C:/res/cat" and prefab "cat".
            al.LoadAsset(abm, ARsTable.GetValue("RESPath").ToString() + @"/" + tarName, 
                (AssetBundle[] ab) =>
            {
                if (ab != null)
                {
                    // ab[0] is the main bundle and the rest are its dependencies. They stay loaded
                    // until the prefab is instantiated and are then unloaded with false.
                    al.LoadAssetGameObj(ab[0], tarName, (objInst)=>
                    {
                        if (OnTarGameObjInst != null && objInst != null)
                        {
                            OnTarGameObjInst(inst, objInst);
                        }

                        AssetLoader.Unload(false, ab);
                    });
                }
                else
                {
                    Debug.LogFormat("ab is null,inst:{0}", gameObject.name);
                }
            });
        }

        void OnDestroy()
        {
            if (EXDate != null)
            {
                // Releases the lazily created table; a later SetEXDate would create a new one.
                EXDate.UnReg();
                EXDate = null;
            }
        }

        /// <summary>
        /// Returns the childrenObj records as BinaryFormatter output encoded in Base64, or null
        /// when there are no records.
        /// </summary>
        public string SerializeInfo()
        {
            if (childrenObj == null)
            {
                Debug.Log("执行序列化但info为null");
                return null;
            }
            MemoryStream rems = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(rems, childrenObj);
            string dat = Convert.ToBase64String(rems.ToArray());
            rems.Close();
            return dat;
        }

        public void DeserializeInfo()
        {
            // Reads text in the format SerializeInfo produces from a Resources text asset named
            // after this GameObject, and replaces childrenObj with the decoded array.
            TextAsset datText = Resources.Load<TextAsset>("_RalmeVan/cache/ARLableCache/" + name);
            string dat = datText.text;
            byte[] data = Convert.FromBase64String(dat);
            MemoryStream ms = new MemoryStream(data);
            BinaryFormatter bf = new BinaryFormatter();
            GOInfo[] info = bf.Deserialize(ms) as GOInfo[];
            ms.Close();
            this.childrenObj = info;
        }



        [Serializable]
        public class GOInfo
        {
            public string name;
            public bool enable;
            public Vector3 lPos, lRot, lScale;
        }
    }
}
