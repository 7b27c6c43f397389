using System;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
	/// <summary>
	/// Event data for a collection change; Element is the item added or removed and may be null.
	/// </summary>
	public class CollectionChangeEventArgs : EventArgs
	{
		private CollectionChangeAction _action;
		private object _element; // the element that was added or removed; can be null

		public virtual CollectionChangeAction Action
		{
			get
			{
				return _action;
			}
		}

		public virtual object Element
		{
			get
			{
				return _element;
			}
		}

		public CollectionChangeEventArgs(CollectionChangeAction action, object element)
		{
			_action = action;
			_element = element;
		}
	}
}
