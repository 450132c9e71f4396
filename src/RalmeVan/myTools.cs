using UnityEngine;
using System.IO;

namespace RalmeVan
{
    /// <summary>
    /// 常用小工具
    /// </summary>
    public class myTools
    {
        /// <summary>
        /// 把字节写进文件，目录不存在时先创建，已有的文件会被覆盖
        /// </summary>
        /// <param name="path"></param>
        /// <param name="bytes"></param>
        public static void SaveBytesToFile(string path, byte[] bytes)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// 把child挂到parent下
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        /// <param name="worldPositionStays">true keeps the world position; false keeps the local
        /// position, rotation and scale, as Transform.SetParent does.</param>
        public static void AddChild(GameObject parent, GameObject child, bool worldPositionStays)
        {
            child.transform.SetParent(parent.transform, worldPositionStays);
        }

        /// <summary>
        /// 点是否在矩形内；as Rect.Contains, the minimum edges are inside and the maximum edges are
        /// not.
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool Vector2IsInRect(Rect rect, Vector2 point)
        {
            return point.x >= rect.xMin && point.x < rect.xMax
                && point.y >= rect.yMin && point.y < rect.yMax;
        }
    }
}
