using System;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// 转换异常。
    /// </summary>
    public class ConvertorException : Exception
    {
        #region 字段
        /// <summary>
        /// Position and length within the formula text, so the editor can mark the unrecognised
        /// name.
        /// </summary>
        private int start;
        private int lenght;
        #endregion

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="start">异常起始位置。</param>
        /// <param name="lenght">异常长度。</param>
        /// <param name="msg">异常信息。</param>
        public ConvertorException(int start, int lenght, string msg)
            : base(msg)
        {
            this.start = start;
            this.lenght = lenght;
        }

        /// <summary>
        /// 起始位置。
        /// </summary>
        public int Start
        {
            get { return start; }
        }

        /// <summary>
        /// 长度。
        /// </summary>
        public int Lenght
        {
            get { return lenght; }

        }
    }
}
