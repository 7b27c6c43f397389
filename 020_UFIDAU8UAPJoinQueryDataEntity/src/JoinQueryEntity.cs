/*
 * Describes one join-query link: the source and target IDs with their JointQueryEntityType, the
 * conditions that relate them, localized descriptions, and the account-set number and sub ID of
 * the data. The condition and description lists are created on first read, so callers can add to
 * them without checking for null. DefaultDescription uses the description list to pick the text
 * for the current thread's UI culture.
 */
using System.Threading;

namespace UFIDA.U8.UAP.JoinQuery.DataEntity
{
    /// <summary>
    /// 联查的连接关系实体
    /// </summary>
    public class JoinQueryEntity
    {
        string _jointQueryID;
        /// <summary>
        /// 联查记录的ID
        /// </summary>
        public string JointQueryID { get { return _jointQueryID; } set { _jointQueryID = value; } }

        /// <summary>
        /// Defaults to "" rather than null, unlike the ID fields, which stay null until assigned.
        /// </summary>
        string _subid = "";
        /// <summary>
        /// 联查记录的Property,专为多财年帐套数据库而设
        /// </summary>
        public string SubID { get { return _subid; } set { _subid = value; } }

        string _projectNo = "";
        /// <summary>
        /// 联查记录的ProjectNo,帐套号
        /// </summary>
        public string ProjectNo { get { return _projectNo; } set { _projectNo = value; } }
        
        string _sourceID;
        /// <summary>
        /// 源ID
        /// </summary>
        public string SourceID { get { return _sourceID; } set { _sourceID = value; } }
    
        string _sourceToken = "";
        /// <summary>
        /// 不同源类型的Token标识
        /// </summary>
        public string SourceToken
        {
            get
            {
                return _sourceToken;
            }
            set
            {
                _sourceToken = value;
            }
        }

        string _targetID;
        /// <summary>
        /// 目的ID
        /// </summary>
        public string TargetID { get { return _targetID; } set { _targetID = value; } }

        JointQueryEntityType _sourceType;
        /// <summary>
        /// 源类型
        /// </summary>
        public JointQueryEntityType SourceType { get { return _sourceType; } set { _sourceType = value; } }

        JointQueryEntityType _targetType;
        /// <summary>
        /// 目的类型
        /// </summary>
        public JointQueryEntityType TargetType { get { return _targetType; } set { _targetType = value; } }

        ConditionCollections _conditionCollections;
        /// <summary>
        /// 条件集合
        /// </summary>
        public ConditionCollections ConditionCollections
        {
            get 
            {
                // Lazy creation also covers assigning null: the next read hands back a new empty
                // list instead of null.
                if(_conditionCollections == null)
                    _conditionCollections = new ConditionCollections();

                return _conditionCollections; 
            }
            set
            {
                _conditionCollections = value;
            }
        }

        DescriptionCollections _descriptionCollections;
        /// <summary>
        /// 描述集合
        /// </summary>
        public DescriptionCollections DescriptionCollections
        {
            get
            {
                if (_descriptionCollections == null)
                    _descriptionCollections = new DescriptionCollections();

                return _descriptionCollections;
            }
            set
            {
                _descriptionCollections = value;
            }
        }

        /// <summary>
        /// 按照当前区域得到描述
        /// </summary>
        public string DefaultDescription
        {
            get
            {
                // The lookup uses the exact culture name, such as "zh-CN", so an entry stored
                // under "zh" is not found and the result is an empty string. UI culture is per
                // thread, so the same entity can return different text on different threads.
                return DescriptionCollections[Thread.CurrentThread.CurrentUICulture.Name]; 
            }
        }

        /// <summary>
        /// Neither constructor sets this, so it stays NormalJoint, the enum's zero value, until
        /// assigned.
        /// </summary>
        JointTypeEnum _jointQueryTypeEunm;
        /// <summary>
        /// 联查类型枚举
        /// </summary>
        public JointTypeEnum JointQueryTypeEnum
        {
            get { return _jointQueryTypeEunm; }
            set { _jointQueryTypeEunm = value; }
        }

        /// <summary>
        /// Leaves the IDs null and both types None, the enum's zero value; SubID, ProjectNo and
        /// SourceToken stay "" and the lists are created on first read.
        /// </summary>
        public JoinQueryEntity()
        {

        }
        /// <summary>
        /// 新建联查需指定的参数
        /// </summary>
        /// <param name="joinQueryID"></param>
        /// <param name="subid">联查录入时指定的年度账帐动态属性</param>
        /// <param name="projectNo">联查录入时指定的帐套号</param>
        /// <param name="sourceID"></param>
        /// <param name="sourceType"></param>
        /// <param name="targetID"></param>
        /// <param name="targetType"></param>
        /// <param name="conditionCollections"></param>
        public JoinQueryEntity(string joinQueryID,
                               string subid,
                               string projectNo,
                               string sourceID,
                               JointQueryEntityType sourceType,
                               string targetID,
                               JointQueryEntityType targetType,
                               ConditionCollections conditionCollections)
        {
            // Passing null for subid or projectNo replaces their "" defaults with null.
            // SourceToken and the descriptions are not set here.
            this._jointQueryID = joinQueryID;
            this._subid = subid;
            this._projectNo = projectNo;
            this._sourceID = sourceID;
            this._sourceType = sourceType;
            this._targetID = targetID;
            this._targetType = targetType;
            // The caller's list is kept by reference, so later changes made through either side
            // are seen by the other; a null argument is allowed because the getter creates a list.
            this._conditionCollections = conditionCollections;            
        }




    }
}
