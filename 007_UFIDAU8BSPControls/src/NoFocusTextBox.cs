/*
 * A TextBox that, once its template is applied, sets to zero the border thickness of the template
 * parts FocusVisualElement and MouseOverBorder, hiding focus and hover borders.
 */
using System.Windows.Controls;

namespace UFIDA.U8.BSP.Controls
{
	/// <summary>
	/// 缺省文本框没有点击框，本控件去掉了点击效果
	/// </summary>
	public class NoFocusTextBox : TextBox
	{
		///<summary>
		/// 便于实例化
		///</summary>
		public NoFocusTextBox()
		{
			
		}

		///<summary>
		/// 应用模板，执行收尾工作
		///</summary>
		public override void OnApplyTemplate()
		{
			const string textParts = "FocusVisualElement,MouseOverBorder";
			foreach (string s in textParts.Split(','))
			{
				var e = GetTemplateChild(s) as Border;
				// Parts that are missing or are not a Border are skipped.
				if (e != null)
				{
					e.BorderThickness = new System.Windows.Thickness(0);
				}
			}

			base.OnApplyTemplate();
		}
	}
}
