/*
 * A toolbar button whose entire content is one centered Image fed by the ImageSource dependency
 * property, with a style parsed once from a theme XAML resource and shared by every instance.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Resources;

namespace UFIDA.U8.BSP.Controls
{
	///<summary>表示带有图片的工具栏按钮</summary>
	public class ToolBarImageButton : Button
	{
		/// <summary>
		/// Created once in the constructor and never replaced; ImageSource changes only update its
		/// Source and Visibility.
		/// </summary>
		private readonly Image _image;
		private static Style _defaultStyle;

		///<summary>
		/// 构造函数
		///</summary>
		public ToolBarImageButton()
		{
			Style = DefaultStyle;
			_image = new Image()
			         	{
							Stretch = Stretch.None,
							VerticalAlignment = VerticalAlignment.Center,
						};
			Content = _image;

			HorizontalContentAlignment = HorizontalAlignment.Center;
			VerticalContentAlignment = VerticalAlignment.Center;
			MinHeight = 20;
			MinWidth = 20;
		}

		public static Style DefaultStyle
		{
			// A null result is not cached, so if loading yields no style the next read parses the
			// resource again.
			get { return _defaultStyle ?? (_defaultStyle = GetDefaultStyle()); }
		}

		private static Style GetDefaultStyle()
		{
			// Load a ResourceDictionary that holds the Style for ToolBarImageButton
			StreamResourceInfo streamResourceInfo = Application.GetResourceStream(new Uri("/UFIDA.U8.BSP.Controls;component/Themes/ToolBarImageButtonStyle.xaml", UriKind.Relative));

			// Make sure we have a stream to the Style
			using (var reader = new StreamReader(streamResourceInfo.Stream))
			{
				// Load the style from the ResourceDictionary
				var resourceDictionary = XamlReader.Parse(reader.ReadToEnd()) as ResourceDictionary;
				// If the parsed root is not a ResourceDictionary the button ends up with a null
				// Style.
				if (resourceDictionary == null)
				{
					return null;
				}

				// Return our loaded Style
				return resourceDictionary["ToolBarImageButtonStyle"] as Style;
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			SetImageStyle();
		}

		///<summary>设置图片控件的样式</summary>
		private void SetImageStyle()
		{
			if (_image != null)
			{
				_image.Margin = new Thickness(0);
			}
		}

		private static void OnImageSourceChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var button = o as ToolBarImageButton;
			if (button == null)
				return;

			if (button._image != null)
			{
				button._image.Source = e.NewValue as ImageSource;
				// A null source collapses the image, leaving an empty button that still keeps its
				// 20 by 20 minimum size.
				button._image.Visibility = e.NewValue == null ? Visibility.Collapsed : Visibility.Visible;
			}
			// Reapplies the zero margin after each source change, as OnApplyTemplate also does.
			button.SetImageStyle();
		}

		public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof (ImageSource), typeof (ToolBarImageButton), new PropertyMetadata(OnImageSourceChanged));

		///<summary> 按钮中显示的图片 </summary>
		public ImageSource ImageSource
		{
			get { return GetValue(ImageSourceProperty) as ImageSource; }
			set { SetValue(ImageSourceProperty, value); }
		}
	}
}
