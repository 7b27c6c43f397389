/*
 * A tree node that wraps a bound object in Tag and answers tree-view queries (children, parent,
 * has-children) for itself or for any object found in its subtree. Node identity is by Tag:
 * Equals, GetHashCode and the lookups all compare Tags, so two nodes holding equal Tags count as
 * the same node. Lookups go through QueryObject, which returns the real node for a direct child
 * but a shallow copy, sharing Tag, Parent and Children, for a deeper match. FindOriginal turns
 * such a copy back into the real node by matching the shared Children list. SetParent,
 * RemoveThisElement and MakeBilateralRelation then edit Parent and Children so both sides of a
 * link stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UFIDA.U8.Portal.Common.Collections;

namespace UFIDA.U8.Portal.Common.Core
{
    /// <summary>
    /// 树结构的数据
    /// </summary>
    public class StructuredData : IRdStructuredContentProvider
    {
        /// <summary>
        /// Key plays no part in Equals, GetHashCode or the lookups, which all go by Tag.
        /// </summary>
        private Object key;

        public Object Key
        {

            get { return key; }
            set { key = value; }
        }

        private Boolean m_FirstLevel;

        private Boolean m_LastFocused;
        /// <summary>
        /// A new node starts visible and in the DataState.Original state.
        /// </summary>
        private Boolean m_Visible = true;
        private Boolean m_Focused;
        private DataState m_State = DataState.Original;
        private Object m_Tag;
        private StructuredData m_Parent;
        /// <summary>
        /// Each node gets its own list in the constructor, but CopyTo makes a copy share this very
        /// list object, which FindOriginal relies on.
        /// </summary>
        private System.Collections.IList m_Children;

        /// <summary>
        /// 设置child的父结点。
        /// child可以是StructuredData的自身，
        /// 也可以是一个绑定对象。
        /// 结点为绑定对象时，
        /// 如果绑定对象是自身树结构中的结点，
        /// 会使drgadrop的结点指针正确
        /// 如果绑定对象不是自身树结构中的结点，
        /// 会在自身树结构中创建此结点并建立联系
        /// </summary>
        /// <param name="child"></param>
        /// <param name="newParent"></param>
        public virtual void SetParent(Object child, Object newParent)
        {
            // Children that are not StructuredData are ignored without any change or error.
            if (IsNotStructured(child))
            {
                return;
            }

            // The match is by Tag, so any node carrying the same Tag as this one takes this path
            // and is linked straight to newParent without a search.
            if (IsItself(child) && IsStructured(newParent))
            {
                MakeBilateralRelation(child, newParent);
                return;
            }

            // Both ends are searched in this node's subtree, this node included, and turned from a
            // possible copy back into the real node; linking the detached copy of a deep match
            // would leave the real tree unchanged.
            Object scChild = FindOriginal(CastToBeStructured(QueryFromCurrent(child)));
            Object scNewParent = FindOriginal(CastToBeStructured(QueryFromCurrent(newParent)));

            // If either end is not found in the subtree, nothing changes.
            if (IsNotNull(CastToBeStructured(scChild)) && IsNotNull(CastToBeStructured(scNewParent)))
            {
                MakeBilateralRelation(CastToBeStructured(scChild), CastToBeStructured(scNewParent));
            }
        }

        /// <summary>
        /// 取得child的父结点。
        /// child可以是StructuredData的自身，
        /// 也可以是一个绑定对象。
        /// 结点为绑定对象时，
        /// 如果绑定对象是自身树结构中的结点，
        /// 会返回此结点的父结点
        /// 如果绑定对象不是自身树结构中的结点，
        /// 会返回此结点在自身树结构中的父结点
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public virtual Object GetParent(Object child)
        {
            if (IsNotStructured(child))
            {
                return null;
            }

            // At a root this is null.
            if (IsItself(child))
            {
                return this.Parent;
            }

            // A copy from a deep match carries the real node's Parent, so no FindOriginal is
            // needed here.
            Object scChild = QueryFromCurrent(child);

            if (IsNotNull(CastToBeStructured(scChild)))
            {
                return CastToBeStructured(scChild).Parent;
            }

            return null;
        }
        /// <summary>
        /// 取得parent的孩子结点。
        /// parent可以是StructuredData的自身，
        /// 也可以是一个绑定对象。
        /// 结点为绑定对象时，
        /// 如果绑定对象是自身树结构中的结点，
        /// 会返回此结点的孩子结点
        /// 如果绑定对象不是自身树结构中的结点，
        /// 会返回此结点在自身树结构中的孩子结点
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public virtual Object[] GetChildren(Object parent)
        {
            if (IsNotStructured(parent))
            {
                return null;
            }

            // Starting from an empty list means a parent not found in the subtree gives an empty
            // array, not null.
            System.Collections.IList list = new List<Object>();

            Object scNewParent = QueryFromCurrent(parent);

            if (IsNotNull(CastToBeStructured(scNewParent)))
            {
                list = CastToBeStructured(scNewParent).Children;
            }

            Object[] objs = new Object[list.Count];

            // The array is a snapshot, so later edits to Children do not change it.
            list.CopyTo(objs, 0);

            return objs;
        }

        /// <summary>
        /// 用于向上层反射数据
        /// 上层树视图反映视图得到孩子结点
        /// </summary>
        /// <returns></returns>
        public virtual Object[] GetChildren()
        {
            // The parent searches for this node and returns its children. For a root R, Root is R
            // itself, and R.GetChildren(R) matches R at the top of QueryObject and returns R's own
            // children.
            if (null != this.Parent)
            {
                return this.Parent.GetChildren(this);
            }
            else
            {
                return this.Root.GetChildren(this);
            }
        }

        /// <summary>
        /// 用于向上层反射数据
        /// 上层树视图反映视图得到此结点是否有孩子结点
        /// </summary> 
        /// <param name="parent"></param>
        /// <returns></returns>
        public virtual Boolean HasChildren(Object parent)
        {
            // Gives false when parent is not a StructuredData, because
            // GetChildren then returns null.
            Object[] children = GetChildren(parent);
            return children != null && children.Length != 0;
        }


        /// <summary>
        /// 用于向上层反射数据
        /// 上层树视图反映视图得到此结点是否有孩子
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual Boolean HasChildren()
        {
            // Same route as GetChildren(): true only when this node has at least one child.
            if (this.Parent != null)
            {
                return this.Parent.HasChildren(this);
            }
            else
            {
                return this.Root.HasChildren(this);
            }
        }

        /// <summary>
        /// 用于向上层反射数据
        /// 上层视图得到此结点下面的所有结点
        /// </summary>
        /// <returns></returns>
        public virtual Object[] GetElements()
        {
            // Only direct children are copied, not deeper descendants.
            Object[] objs = new Object[Children.Count];
            Children.CopyTo(objs, 0);
            return objs;
        }

        /// <summary>
        /// 当要把此结点转化为一个指定类型时，用此
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public virtual Object GetAdapter(Type targetType)
        {
            // This node is returned whatever targetType is asked for.
            return this;
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        public virtual Boolean Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        public Boolean FirstLevel
        {
            get { return m_FirstLevel; }
            set { m_FirstLevel = value; }
        }

        public Boolean LastFocused
        {
            get { return m_LastFocused; }
            set { m_LastFocused = value; }
        }

        public Boolean Focused
        {
            get { return m_Focused; }
            set { m_Focused = value; }
        }

        public DataState State
        {
            get { return m_State; }
            set { m_State = value; }
        }
        /// <summary>
        /// 要绑定的对象
        /// </summary>
        public virtual Object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }


        /// <summary>
        /// 此结点的父结点
        /// </summary>
        public virtual StructuredData Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        /// <summary>
        /// 此结点所在树结构树根
        /// </summary>
        public virtual StructuredData Root
        {
            get
            {
                StructuredData root = this;


                // The walk goes up to the topmost node: for a chain A→B→C, C.Root is A, and A.Root
                // is A itself.
                while (root.Parent != null)
                {
                    root = root.Parent;
                }
                return root;
            }
        }

        /// <summary>
        /// 此结点的孩子结点
        /// </summary>
        public virtual System.Collections.IList Children
        {
            get { return m_Children; }
            set { m_Children = value; }
        }

        public StructuredData()
        {
            // Each node starts with its own empty list, so Children is non-null unless a caller
            // later sets it to null.
            m_Children = new CustomizedList();
        }

        public StructuredData(Object tag)
            : this()
        {
            // Tag is set after this() has created the Children list.
            Tag = tag;
        }





        #region interface

        /// <summary>
        /// 是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // A null argument or one of another type gives false, not an exception.
            if (IsNull(obj) || IsNull(CastToBeStructured(obj)))
            {
                return false;
            }

            return EqualsBody(CastToBeStructured(obj), this);
        }

        public override int GetHashCode()
        {
            // This matches Equals: nodes with equal Tags hash alike, and every node with a null
            // Tag hashes to 0.
            return IsNull(Tag) ? 0 : Tag.GetHashCode();
        }

        /// <summary>
        /// 判断两个结点是否相等
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected virtual Boolean EqualsBody(StructuredData source, StructuredData target)
        {
            if (IsNull(source) && IsNull(target))
            {
                return true;
            }

            if ((IsNull(source) && IsNotNull(target)) || (IsNotNull(source) && IsNull(target)))
            {
                return false;
            }


            // Two nodes with null Tags count as equal, so new StructuredData().Equals(new
            // StructuredData()) is true.
            if (IsNull(source.Tag) && IsNull(target.Tag))
            {
                return true;
            }


            if ((IsNull(source.Tag) && IsNotNull(target.Tag)) || (IsNotNull(source.Tag) && IsNull(target.Tag)))
            {
                return false;
            }

            // The Tag's own Equals decides, so Tag types that do not override it compare by
            // reference.
            return source.Tag.Equals(target.Tag);
        }
        #endregion

        /// <summary>
        /// 判断是否没有这个元素
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual Boolean HasNotThisElement(Object element)
        {
            return !HasThisElement(element);
        }

        /// <summary>
        /// 判断是否有这个元素
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual Boolean HasThisElement(Object element)
        {

            // The search covers this node and its subtree, not the rest of the tree.
            Object scElement = QueryFromCurrent(element);
            if (scElement == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 去得结点
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual StructuredData GetThisElement(Object element)
        {
            // No FindOriginal is applied, so a deep match comes back as a copy; setting its Tag or
            // flags does not reach the tree, though its Children list is the real one.
            StructuredData scElement = QueryFromCurrent(element) as StructuredData;

            return scElement;
        }

        /// <summary>
        /// 删除元素
        /// </summary>
        /// <param name="element"></param>
        public void RemoveThisElement(Object element)
        {
            // The element must resolve to a node that has a Parent, because the removal goes
            // through scNote.Parent; a copy from a deep match shares the real Parent, so the real
            // parent's list is edited.
            Object scElement = QueryFromCurrent(element);
            if (IsNotNull(scElement))
            {
                StructuredData scNote = scElement as StructuredData;
                int index = scNote.Parent.Children.IndexOf(scNote);
                // Nothing is removed when the parent's list does not hold the node.
                if (index != -1)
                {
                    scNote.Parent.Children.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// 在整个树中查询
        /// </summary>
        /// <param name="finding"></param>
        /// <returns></returns>
        protected virtual Object QueryFromRoot(Object finding)
        {
            // This runs the same search as QueryFromCurrent but starts at the top of this node's
            // tree, so it also finds matches outside this node's subtree.
            return QueryObject(Root, finding);
        }

        /// <summary>
        /// 在本身此结点中查询
        /// </summary>
        /// <param name="finding"></param>
        /// <returns></returns>
        protected virtual Object QueryFromCurrent(Object finding)
        {
            return QueryObject(this, finding);
        }

        #region Query

        /// <summary>
        /// 查询结点
        /// </summary>
        /// <param name="starting"></param>
        /// <param name="finding"></param>
        /// <returns></returns>
        protected virtual Object QueryObject(Object starting, Object finding)
        {
            // This scratch node is filled by QueryRecursively through CopyTo when a match lies
            // below the first level; its Tag turning non-null is the sign of success.
            StructuredData result = new StructuredData();

            // Equals compares Tags, so the starting node itself is checked first; a finding that
            // is not a StructuredData never matches here.
            if (starting.Equals(finding))
            {
                return starting;
            }

            // starting must be a StructuredData for its Children to be read.
            System.Collections.IList list = (starting as StructuredData).Children;

            foreach (Object obj in list)
            {
                if (IsNotStructured(obj))
                    continue;

                // A direct child that matches is returned as the real node.
                if (EqualsBody(CastToBeStructured(obj), CastToBeStructured(finding)))
                {
                    return CastToBeStructured(obj);
                }
                else
                {
                    // Deeper levels are searched depth first, one child's subtree at a time, and
                    // the loop stops at the first subtree whose search filled result.
                    QueryRecursively(result, finding, CastToBeStructured(obj).Children);
                    if (result.Tag != null)
                    {
                        break;
                    }
                }
            }


            // Example: for R → A → B, QueryObject(R, B) finds no direct match at A, recurses into
            // A.Children, copies B into result and returns that copy, whose Parent is A and whose
            // Children is B's own list.
            if (result.Tag == null)
            {
                return null;
            }
            else
            {
                return result;
            }
        }


        /// <summary>
        /// 遍历树查询
        /// </summary>
        /// <param name="result"></param>
        /// <param name="finding"></param>
        /// <param name="sdList"></param>
        protected virtual void QueryRecursively(StructuredData result,
                                                Object finding, System.Collections.IList sdList)
        {
            // An empty list ends this branch of the recursion.
            if (sdList.Count == 0)
            {
                return;
            }

            foreach (object obj in sdList)
            {
                if (IsNotStructured(obj))
                    continue;
                if (EqualsBody(CastToBeStructured(obj), CastToBeStructured(finding)))
                {
                    // The copy is shallow and takes Tag, Parent, Children, State and Visible, but
                    // not Focused, LastFocused or FirstLevel.
                    CastToBeStructured(obj).CopyTo(result);
                    return;
                }
                else
                {
                    QueryRecursively(result, finding, CastToBeStructured(obj).Children);
                }
            }
        }
        #endregion
        #region 判断方法
        /// <summary>
        /// 判断是否继承自StructuredData
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Boolean IsStructured(Object obj)
        {
            // Subclasses of StructuredData also count as structured.
            return obj is StructuredData;
        }

        /// <summary>
        /// 判断是否不继承自StructuredData
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Boolean IsNotStructured(Object obj)
        {
            return !IsStructured(obj);
        }


        /// <summary>
        /// 转化，当不是继承自StructuredData时，返回null
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private StructuredData CastToBeStructured(Object obj)
        {
            // Both null and objects of other types give null.
            if (IsNotStructured(obj))
            {
                return null;
            }

            return obj as StructuredData;
        }


        /// <summary>
        /// 是否是跟节点
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Boolean IsRoot(Object obj)
        {
            // The comparison goes through Equals, so any node holding the root's Tag counts as the
            // root.
            if (IsNotNull(CastToBeStructured(obj)) &&
                CastToBeStructured(obj).Equals(Root))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否是自身结点
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Boolean IsItself(Object obj)
        {
            // Compared by Tag, not by reference.
            if (IsNotNull(CastToBeStructured(obj)) &&
                EqualsBody(CastToBeStructured(obj), this))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否是空
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Boolean IsNull(Object obj)
        {
            return !IsNotNull(obj);
        }


        /// <summary>
        /// 是否不为空
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Boolean IsNotNull(Object obj)
        {
            return !(obj == null);
        }
        #endregion

        /// <summary>
        /// 拷贝全部属性
        /// </summary>
        /// <param name="target"></param>
        private void CopyTo(StructuredData target)
        {
            if (target == null)
                target = new StructuredData();

            target.Tag = this.Tag;
            target.Parent = this.Parent;
            // The copy holds the same Children list object as the source, and FindOriginal uses
            // that shared reference to find the real node.
            target.Children = this.Children;
            target.State = this.State;
            target.Visible = this.Visible;
        }

        /// <summary>
        /// 取得查询结果对应的树中实际结点
        /// </summary>
        /// <param name="found"></param>
        /// <returns></returns>
        private StructuredData FindOriginal(StructuredData found)
        {
            // A null result or a node with no parent is returned as it is.
            if (IsNull(found) || IsNull(found.Parent))
            {
                return found;
            }

            foreach (Object obj in found.Parent.Children)
            {
                // This compares list references, not Tags: the real node is the sibling whose
                // Children is the very list the copy holds. In the QueryObject example, the copy
                // of B has Parent A, and scanning A.Children finds B because B.Children is that
                // list.
                if (IsStructured(obj) && Object.ReferenceEquals(CastToBeStructured(obj).Children, found.Children))
                {
                    return CastToBeStructured(obj);
                }
            }

            // If no sibling shares the list, the argument itself is returned.
            return found;
        }

        /// <summary>
        /// 设置自身与newParent的双向关系
        /// </summary>
        /// <param name="newParent"></param>
        private void MakeBilateralRelation(Object child, Object newParent)
        {
            // The child leaves its previous parent's Children and is appended to newParent's.
            if (CastToBeStructured(child).Parent != null)
                CastToBeStructured(child).Parent.Children.Remove(child);
            // Both child and newParent must be StructuredData; each caller checks this before
            // calling.
            CastToBeStructured(child).Parent = CastToBeStructured(newParent);
            CastToBeStructured(newParent).Children.Add(child);
        }
    }
}
