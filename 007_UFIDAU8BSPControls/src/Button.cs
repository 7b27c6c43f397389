namespace UFIDA.U8.BSP.Controls
{
	///<summary>
	/// 导航栏状态
	///</summary>
	public enum VisualStateEnum
	{
		///<summary>
		/// 正常状态
		///</summary>
		Normal,

		///<summary>
		/// 鼠标移到上面，高亮的
		///</summary>
		MouseOver,

		///<summary>
		/// 选中的
		///</summary>
		Checked,
	}

	///<summary>
	/// 侧导航栏样式
	///</summary>
	public enum NavigationToggleButtonStyle
	{
		///<summary>
		/// 主导航样式
		///</summary>
		MainNavigationToggleButtonStyle = 0,

		///<summary>
		/// 禁用状态样式
		///</summary>
		DisabledNavigationToggleButtonStyle = 1,

		///<summary>
		/// 子导航栏样式
		///</summary>
		SubNavigationToggleButtonStyle = 2,
	}
}
