using System;

using SMedia = System.Windows.Media;
using SimgMedia=System.Windows.Media.Imaging;

namespace UFIDA.U8.Portal.Common
{
    /// <summary>
    /// 图片属性
    /// </summary>
    public class ImageDescriptor
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ImageDescriptor()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="img"></param>
        private ImageDescriptor(SMedia.ImageSource img)
        {
            this.image = img;
        }
        /// <summary>
        /// 图片
        /// </summary>
        private SMedia.ImageSource image;

        /// <summary>
        /// 获得图片信息
        /// </summary>
        /// <returns></returns>
        public SMedia.ImageSource GetImage() { return image; }
        /// <summary>
        /// 创建图片
        /// </summary>
        /// <returns></returns>
        public SMedia.ImageSource CreateImage()
        {
            return image;
        }
        /// <summary>
        /// 根据地址创建图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
	    public static ImageDescriptor CreateFromPath(string path)
        {
            try
            {
                // RelativeOrAbsolute accepts both server-relative paths like "/icons/save.PNG" and
                // full URIs.
                return new ImageDescriptor(new SimgMedia.BitmapImage (new Uri(path, UriKind.RelativeOrAbsolute)));
            }
            catch
            {
                // Any failure yields null, and callers store that null as the descriptor.
                return null;
            }
        }
    }
}
