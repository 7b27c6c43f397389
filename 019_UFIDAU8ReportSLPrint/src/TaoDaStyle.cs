/*
 * Holds page settings that ComposeXML.setPaperParm(TaoDaStyle) reads in place of a report: paper
 * name, four margins, print direction, rows per page and two fonts. Most members are plain stored
 * properties. PaperType and PaperSize have no setter and are recomputed from PaperDefine on every
 * read through HelperFunction.parsePagerValue.
 */
using System;
using System.Windows.Controls;
using System.Windows.Resources;
using UFIDA.U8.Report.SLElements;

/// <summary>
///  本源文件实现了如何抽取要抒发的字体样式
/// </summary>
namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// 抽取用来打印的样式
    /// </summary>
    public class TaoDaStyle
    {
        /// <summary>
        /// Free-form paper name; only the tokens A2, A3, A4, A5, B4 and B5 found in it affect
        /// PaperType and PaperSize.
        /// </summary>
        private String paperDefine;

        /// <summary>
        /// Margins default to 0 and are stored as given, with no unit conversion in this class.
        /// </summary>
        private Double marginTop;
        private Double marginRight;
        private Double marginBottom;
        private Double marginLeft;

        /// <summary>
        /// Holds the enum's zero value until set.
        /// </summary>
        private PrintDirectionType printDirection;

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        private int rowsPerPage;

        /// <summary>
        /// Both fonts stay null until assigned.
        /// </summary>
        private U8Font fontHeader;
        private U8Font fontBody;
        /// <summary>
        /// 纸张类型名称
        /// </summary>
        public String PaperDefine
        {
            get
            {
                return paperDefine;
            }
            set
            {
                paperDefine = value;
            }
        }
        /// <summary>
        /// 纸张类型名称
        /// </summary>
        public String PaperType
        {
            get
            {
                // An unmatched or null name gives the A4 code.
                HelperFunction hf = new HelperFunction();
                // A PaperDefine of "A5 portrait" gives "11".
                String[] pparr = hf.parsePagerValue(paperDefine);
                return pparr[0];
            }
        }
        /// <summary>
        /// 纸张大小
        /// </summary>
        public String PaperSize
        {
            get
            {
                HelperFunction hf = new HelperFunction();
                // Same lookup as PaperType, returning the size pair: "1480,2100" for an A5 name
                // and "2100,2970" when PaperDefine is null.
                String[] pparr = hf.parsePagerValue(paperDefine);
                return pparr[1];
            }
        }
        /// <summary>
        /// 上边距
        /// </summary>
        public double MarginTop
        {
            get
            {
                return marginTop;
            }
            set
            {
                this.marginTop = value;
            }
        }
        /// <summary>
        /// 右边距
        /// </summary>
        public double MarginRight
        {
            get
            {
                return marginRight;
            }
            set
            {
                this.marginRight = value;
            }
        }
        /// <summary>
        /// 底边距
        /// </summary>
        public double MarginBottom
        {
            get
            {
                return marginBottom;
            }
            set
            {
                this.marginBottom = value;
            }
        }
        /// <summary>
        /// 左边距
        /// </summary>
        public double MarginLeft
        {
           get
            {
                return marginLeft;
            }
            set
            {
                this.marginLeft = value;
            }
        }
        /// <summary>
        /// 打印方向
        /// </summary>
        public PrintDirectionType PrintDirection
        {
           get
            {
                return printDirection;
            }
            set
            {
                this.printDirection = value;
            }
        }
        
        /// <summary>
        /// 每页打印的行数
        /// </summary>
        public int RowsPerPage
        {
           get
            {
                return rowsPerPage;
            }
            set
            {
                this.rowsPerPage = value;
            }
        }
        //文字标题的字体设置	
        public U8Font FontHeader
        {
            get
            {
                return fontHeader;
            }
            set
            {
                this.fontHeader = value;
            }
        }
        //通栏标题文字、表体文字通用的字体的设置
        public U8Font FontBody
        {
           get
            {
                return fontBody;
            }
            set
            {
                this.fontBody = value;
            }
        }
    }
}
