/*
 * A Hashtable of settings registered by name in a static list, so any code can fetch it with
 * GetInst, as ResMgr does with Main. Names are meant to be unique: a second constructor call with
 * a used name logs an error and leaves that object unregistered with a null Name, so GetInst never
 * returns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalmeVan;

namespace RalmeVan
{
    /// <summary>
    /// 一些配置信息存放在这
    /// </summary>
    public class Table : Hashtable
    {
        /// <summary>
        /// 标记这是哪个配置
        /// </summary>
        public string Name;
        /// <summary>
        /// 所有Table实例
        /// </summary>
        static List<Table> allInst = new List<Table>();

        /// <summary>
        /// 居然是普通构造器
        /// </summary>
        /// <param name="id"></param>
        public Table(string id)
        {
            if (GetInst(id) != null)
            {
                Debug.LogErrorFormat("已经存在名为{0}的Table实例", id);
                return;
            }
            this.Name = id;
            Table.allInst.Add(this);
        }

        /// <summary>
        /// 获取制定名称的Table实例
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Table GetInst(string name)
        {
            // Returns the first registered table with that name, or null.
            return Table.allInst.Find(c => { return c.Name == name; });
        }
        /// <summary>
        /// 清理这个实例从Table配置中
        /// </summary>
        public void UnReg()
        {
            Table.allInst.Remove(this);
        }
        /// <summary>
        /// 清理某个实例从Table配置中
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool UnReg(Table t)
        {
            // Returns whether the table was registered, so a second call gives false.
            bool registered = Table.allInst.Contains(t);

            if (registered)
            {
                Table.allInst.Remove(t);
            }

            return registered;
        }

        /// <summary>
        /// 不用写的那么长了。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetValue(object key)
        {
            try
            {
                // Hashtable's indexer returns null for a missing key; the catch also turns
                // exceptions such as a null key into null.
                return this[key];
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// 增改都有
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetValue(object key, object value)
        {
            // Overwrites an existing key or adds a new one, so Add never sees a duplicate key.
            if (ContainsKey(key))
            {
                this[key] = value;
            }
            else
            {
                Add(key, value);
            }
        }

    }
}
