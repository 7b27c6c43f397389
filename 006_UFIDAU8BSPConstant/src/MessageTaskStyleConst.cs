using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace UFIDA.U8.BSP.Constant
{
    /// <summary>
    /// 消息任务样式常量
    /// </summary>
    public class MessageTaskStyleConst
    {
        /// <summary>
        /// 图标路径
        /// </summary>
        const string IconPath = "/UFIDA.U8.Portal.MTC.Common;component/icons/";

        #region 属性常量
        /// <summary>
        /// 左侧背景
        /// </summary>
        public static readonly SolidColorBrush LeftBackground = new SolidColorBrush(Color.FromArgb(255, 243, 249, 255));
        
        /// <summary>
        /// 右侧背景
        /// </summary>
        public static readonly SolidColorBrush RightBackground = new SolidColorBrush(Color.FromArgb(255, 250, 252, 255));

        /// <summary>
        /// 边线
        /// </summary>
        public static readonly SolidColorBrush BorderBrush = new SolidColorBrush(Color.FromArgb(255, 182, 198, 215));
        #endregion

        #region 图片常量
        /// <summary>
        /// 最大化图片
        /// </summary>
        public const string MaximizeImageSource = IconPath + "max.png";
        
        /// <summary>
        /// 最小化图片
        /// </summary>
        public const string MinimizeImageSource = IconPath + "min.png";
        
        /// <summary>
        /// 刷新图片
        /// </summary>
        public const string RefreshImageSource = IconPath + "refresh.png";
        
        /// <summary>
        /// 向上图片
        /// </summary>
        public const string UpImageSource = IconPath + "up.png";
        
        /// <summary>
        /// 向下图片
        /// </summary>
        public const string DownImageSource = IconPath + "down.png";
        
        /// <summary>
        /// 待审任务正常图片
        /// </summary>
        public const string AuditTaskNormalImageSource = IconPath + "mytask.png";
        
        /// <summary>
        /// 待审任务高亮图片
        /// </summary>
        public const string AuditTaskCheckedImageSource = IconPath + "mytask_hi.png";
        
        /// <summary>
        /// 退回任务正常图片
        /// </summary>
        public const string ReturnVoucherNormalImageSource = IconPath + "back.png";
        
        /// <summary>
        /// 退回任务高亮图片
        /// </summary>
        public const string ReturnVoucherCheckedImageSource = IconPath + "back_hi.png";
        
        /// <summary>
        /// 单据提交正常图片
        /// </summary>
        public const string SubmitVoucherNormalImageSource = IconPath + "deliver.png";
        
        /// <summary>
        /// 单据提交高亮图片
        /// </summary>
        public const string SubmitVoucherCheckedImageSource = IconPath + "deliver_hi.png";
        
        /// <summary>
        /// 我的消息正常图片
        /// </summary>
        public const string MyNoticeNormalImageSource = IconPath + "sms.png";
        
        /// <summary>
        /// 我的消息高亮图片
        /// </summary>
        public const string MyNoticeCheckedImageSource = IconPath + "sms_hi.png";
        
        /// <summary>
        /// 子消息正常图片
        /// </summary>
        public const string SubNoticeNormalImageSource = IconPath + "dot.png";
        
        /// <summary>
        /// 子消息高亮图片
        /// </summary>
        public const string SubNoticeCheckedImageSource = IconPath + "dot_select.png";
        
        /// <summary>
        /// 待审任务个数背景图片
        /// </summary>
        public const string AuditTaskNumberBackgroundImageSource = IconPath + "indicator_green.png";
        
        /// <summary>
        /// 退回任务个数背景图片
        /// </summary>
        public const string ReturnVoucherNumberBackgroundImageSource = IconPath + "indicator_red.png";
        
        /// <summary>
        /// 我的消息个数背景图片
        /// </summary>
        public const string MyNoticeNumberBackgroundImageSource = IconPath + "indicator_blue.png";

        /// <summary>
        /// 合并显示
        /// </summary>
        public const string MergeShowImageSource = IconPath + "combine.png";

        /// <summary>
        /// 快速审批
        /// </summary>
        public const string QuickAuditImageSource = IconPath + "approve.png";

        /// <summary>
        /// 筛选
        /// </summary>
        public const string FilterImageSource = IconPath + "filter.png";

        /// <summary>
        /// 选项
        /// </summary>
        public const string OptionImageSource = IconPath + "setting.png";

        /// <summary>
        /// 删除
        /// </summary>
        public const string DeleteImageSource = IconPath + "delete.png";

        /// <summary>
        /// 发送消息
        /// </summary>
        public const string SendMessageImageSource = IconPath + "mail.png";

        /// <summary>
        /// 短消息
        /// </summary>
        public const string ShortMessageImageSource = IconPath + "short message.png";

        /// <summary>
        /// 查看审批意见
        /// </summary>
        public const string ViewPictureImageSource = IconPath + "approveprogress.png";

        /// <summary>
        /// 输出
        /// </summary>
        public const string OutputImageSource = IconPath + "output.png";

        /// <summary>
        /// 设置已读
        /// </summary>
        public const string SetReadedImageSource = IconPath + "setreaded.png";

        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="imageSource">图片源路径</param>
        public static ImageSource GetImageSource(string imageSource)
        {
            return new BitmapImage(new Uri(imageSource, UriKind.Relative));
        }
        #endregion
    }
}
