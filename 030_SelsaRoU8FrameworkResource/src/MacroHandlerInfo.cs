/*
 * Pairs a MacroHandler with a string flag that identifies it; the type is hidden from COM and only
 * stores the two values, with no lookup logic of its own.
 */
namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 宏处理句柄信息
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class MacroHandlerInfo
    {
        #region public interface
        /// <summary>
        /// 处理句柄
        /// </summary>
        public MacroHandler Handler;

        /// <summary>
        /// 宏处理句柄的标识,通过标识可以快速找到一个句柄,防止每次都要
        /// 反射,定义标示可以加快处理
        /// </summary>
        public string Flag
        {
            get
            {
                return this.__flag;
            }

            set
            {
                this.__flag = value;
            }
        }
        #endregion

        /// <summary>
        /// Starts as an empty string; the Flag setter stores whatever it is given, null included.
        /// </summary>
        private string __flag = "";

        /// <summary>
        /// 初始化个对象
        /// </summary>
        public MacroHandlerInfo() { }

        /// <summary>
        /// 初始化一个资源宏处理句柄信息对象
        /// </summary>
        /// <param name="flag">处理句柄的标识符</param>
        public MacroHandlerInfo(string flag)
        {
            // Goes through the Flag property, so the stored value is exactly the argument passed.
            this.Flag = flag;
        }
    }
}
