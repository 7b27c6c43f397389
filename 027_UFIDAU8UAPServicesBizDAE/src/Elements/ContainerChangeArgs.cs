/*
 * Carries the data for a container change event: the container that changed, the item added or
 * deleted, and which of the two actions happened, all set once in the constructor.
 */
using System;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
	public class ContainerChangeArgs: EventArgs
	{
		private object _container; //容器发生变化的容器
		private object _item;   //该对象是操作的一部分（如发生添加、删除等）
		
		// 容器操作
		public enum ContainerActionEnum
		{
			ADD,
			DELETE
		}
		private ContainerActionEnum _action;

		public object Container
		{
			get
			{
				return _container;
			}
		}

		public object Item
		{
			get
			{
				return _item;
			}
		}

        public ContainerActionEnum Action
		{
			get
			{
				return _action;
			}
		}
		public ContainerChangeArgs(object container, object item,ContainerActionEnum action)
		{
			_container = container;
			_item = item;
			_action = action;
		}


	}
}
