using UnityEngine;

namespace RalmeVan
{
    /// <summary>
    /// 图片工具
    /// </summary>
    public class imgTools
    {
        /// <summary>
        /// 内存中的一块像素，逐点读写比直接操作Texture2D快
        /// </summary>
        public class TextureBlock
        {
            int width;
            int height;
            Color[] pixels;

            /// <summary>
            /// 空白（透明）的一块
            /// </summary>
            public TextureBlock(int width, int height)
            {
                this.width = width;
                this.height = height;
                pixels = new Color[width * height];
            }

            /// <summary>
            /// 复制一张图的像素
            /// </summary>
            public TextureBlock(Texture2D tex)
            {
                width = tex.width;
                height = tex.height;
                pixels = tex.GetPixels();
            }

            /// <summary>
            /// (0,0) is the bottom-left pixel, as in Texture2D. A point outside the block reads as
            /// clear, since ARTools reads it at screen points that can fall off the screen.
            /// </summary>
            public Color GetPixel(int x, int y)
            {
                if (x < 0 || y < 0 || x >= width || y >= height)
                {
                    return Color.clear;
                }
                return pixels[y * width + x];
            }

            /// <summary>
            /// A point outside the block is ignored.
            /// </summary>
            public void SetPixel(int x, int y, Color color)
            {
                if (x < 0 || y < 0 || x >= width || y >= height)
                {
                    return;
                }
                pixels[y * width + x] = color;
            }

            /// <summary>
            /// 生成一张新的Texture2D（已Apply）
            /// </summary>
            public Texture2D GetTexture2D()
            {
                Texture2D tex = new Texture2D(width, height);
                tex.SetPixels(pixels);
                tex.Apply();
                return tex;
            }
        }

        /// <summary>
        /// 取相机画面中rect范围的图像。The camera draws to the screen, so this reads the rect of
        /// the screen; call it after the frame is drawn (after WaitForEndOfFrame).
        /// </summary>
        /// <param name="cam"></param>
        /// <param name="rect">屏幕坐标，左下角为原点</param>
        /// <returns></returns>
        public static Texture2D getCamRender(Camera cam, Rect rect)
        {
            Texture2D tex = new Texture2D((int)rect.width, (int)rect.height);
            tex.ReadPixels(rect, 0, 0);
            tex.Apply();
            return tex;
        }
    }
}
