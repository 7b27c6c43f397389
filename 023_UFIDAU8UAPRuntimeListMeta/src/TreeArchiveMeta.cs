/*
 * Holds the settings of a navigation archive tree as ten string properties. These are a business
 * object id with its function and query, a coding rule, code, text and primary-key fields, an
 * archive type, and two key fields for the first sub-table. Serialize writes all ten as attributes
 * of one <TreeNavArchive> element, and Deserialize reads the same ten attribute names back, so the
 * two methods must change together.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.List.Meta
{
    public class TreeArchiveMeta
    {
        /// <summary>
        /// 档案类型
        /// </summary>
        public string TreeArchiveType { get; set; }

        /// <summary>
        /// 档案树BOID
        /// </summary>
        public string BizDAEBOID { get; set; }

        /// <summary>
        /// 档案树参照BOID对应的BO Function
        /// </summary>
        public string BizDAEBOFunction { get; set; }

        /// <summary>
        /// 档案树参照BOID对应的BO Query
        /// </summary>
        public string BizDAEBOQuery { get; set; }

        /// <summary>
        /// 编码规则
        /// </summary>
        public string CodeRule { get; set; }

        /// <summary>
        /// 档案编码 字段
        /// </summary>
        public string CodeField { get; set; }

        /// <summary>
        /// 档案名称字段
        /// </summary>
        public string TextField { get; set; }

        /// <summary>
        /// 档案BO主键
        /// </summary>
        public string PrimaryKeyField { get; set; }

        /// <summary>
        /// 第一个子表与档案BO的关系字段
        /// </summary>
        public string FKOfFirstSubTable { get; set; }

        /// <summary>
        /// 第一个子表的主键字段名
        /// </summary>
        public string PKOfFirstSubTable { get; set; }

        /// <summary>
        /// <TreeNavArchive BOID="" Function="" Query="" CodeRule="" TextField="" FirstSubTFK="" PrimaryKey="" />
        /// </summary>
        public string Serialize()
        {
            // The placeholder numbers do not follow attribute order. {8} is ArchiveType and {9} is
            // FirstSubTPK, and both match arguments at the end of the list below, so a new
            // attribute needs a new index appended together with its argument.
            const string structure = @"<TreeNavArchive ArchiveType=""{8}"" BOID=""{0}"" Function=""{1}"" Query=""{2}"" CodeRule=""{3}"" CodeField=""{4}"" TextField=""{5}"" PrimaryKey=""{6}"" FirstSubTFK=""{7}"" FirstSubTPK=""{9}""></TreeNavArchive>";
            // Null properties, the default for a new instance, come out as empty attribute values
            // because string.Format writes null arguments as empty.
            return string.Format(structure, this.BizDAEBOID, this.BizDAEBOFunction, this.BizDAEBOQuery, this.CodeRule,
                this.CodeField, this.TextField, this.PrimaryKeyField, this.FKOfFirstSubTable, this.TreeArchiveType, this.PKOfFirstSubTable);
        }

        public void Deserialize(XElement node)
        {
            // A null node returns at once without touching any property.
            if (node == null)
                return;
            // Attribute names differ from property names: BOID fills BizDAEBOID, Function and
            // Query fill the BO function and query, PrimaryKey fills PrimaryKeyField, and
            // FirstSubTFK and FirstSubTPK fill the first sub-table keys.
            this.BizDAEBOID = node.GetNodeAttribValueToString("BOID");
            this.BizDAEBOFunction = node.GetNodeAttribValueToString("Function");
            this.BizDAEBOQuery = node.GetNodeAttribValueToString("Query");
            this.CodeRule = node.GetNodeAttribValueToString("CodeRule");
            this.CodeField = node.GetNodeAttribValueToString("CodeField");
            this.TextField = node.GetNodeAttribValueToString("TextField");
            this.PrimaryKeyField = node.GetNodeAttribValueToString("PrimaryKey");
            this.FKOfFirstSubTable = node.GetNodeAttribValueToString("FirstSubTFK");
            this.PKOfFirstSubTable = node.GetNodeAttribValueToString("FirstSubTPK");
            this.TreeArchiveType = node.GetNodeAttribValueToString("ArchiveType");
        }
    }
}
