/*
 * A radio button whose content is a panel, built in code, holding an image and a text block. The
 * ImageSource and Text dependency properties push their values into those elements, DisplayStyle
 * chooses which of the two may show, and SetImageStyle puts a gap between them only when both are
 * shown. The style is read once from a XAML resource and cached for all instances. IsEnabled is
 * bound one way to the button's own IsChecked through a NegativeConverter.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Resources;
using UFIDA.U8.Controls;

namespace UFIDA.U8.BSP.Controls
{

    /// <summary>
    ///     标准的Aero样式ToolBar按钮
    /// </summary>
    public class ToolBarRadioButton : RadioButton
    {
        #region 依赖属性

        /// <summary>
        ///     控件自带的图标资源
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource",
                                        typeof(ImageSource),
                                        typeof(ToolBarRadioButton),
                                        new PropertyMetadata(OnImageSourceChanged));

        /// <summary>
        ///     控件的文本
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
                                        typeof(string),
                                        typeof(ToolBarRadioButton),
                                        new PropertyMetadata(OnTextChanged));

        #endregion

        #region 私有静态字段

        /// <summary>
        /// Shared by all instances and filled on first read of DefaultStyle; a null result is not
        /// kept, so the next read loads it again.
        /// </summary>
        private static Style _defaultStyle;//控件的默认样式

        #endregion

        #region 私有字段

        /// <summary>
        /// Created in the constructor after the style is set, so callbacks that run before that
        /// point see them as null, which the null checks throughout cover.
        /// </summary>
        private readonly StackPanel _panel;
        private readonly Image _image;
        private readonly TextBlock _textBlock;

        /// <summary>
        /// DisplayStyle is set again in the constructor so the visibilities match this value.
        /// </summary>
        private ButtonDisplayStyle _displayStyle = ButtonDisplayStyle.ImageAndText;

        #endregion

        /// <summary>
        ///     初始化按钮，创建图标和文本元素
        /// </summary>
        public ToolBarRadioButton()
        {
            // The style is applied while the panel, image and text block do not exist yet.
            Style = DefaultStyle;

            _panel = new StackPanel
                         {
                             Orientation = Orientation.Horizontal,
                             VerticalAlignment = VerticalAlignment.Center
                         };
            _image = new Image
                         {
                             Stretch = Stretch.None,
                             VerticalAlignment = VerticalAlignment.Center
                         };
            _textBlock = new TextBlock
                             {
                                 TextAlignment = TextAlignment.Center,
                                 VerticalAlignment = VerticalAlignment.Center
                             };
            _panel.Children.Add(_image);
            _panel.Children.Add(_textBlock);
            // The panel is the whole content, so the image sits before the text in the panel's
            // orientation.
            Content = _panel;

            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
            MinHeight = 20;
            MinWidth = 20;
            DisplayStyle = ButtonDisplayStyle.ImageAndText;
            // Binds this button's IsEnabled to its own IsChecked, one way, through a
            // NegativeConverter.
            BindingHelper.SetBinding(this,IsEnabledProperty ,"IsChecked", this, BindingMode.OneWay, new NegativeConverter());
        }

        /// <summary>
        ///     控件的默认样式
        /// </summary>
        /// <value>按钮默认风格。</value>
        public static Style DefaultStyle
        {
            get { return _defaultStyle ?? (_defaultStyle = GetDefaultStyle()); }
        }

        private static Style GetDefaultStyle()
        {
            var info = Application.GetResourceStream(new Uri("/UFIDA.U8.BSP.Controls;component/Themes/ToolBarRadioButtonStyle.xaml", UriKind.Relative));
            using (var reader = new StreamReader(info.Stream))
            {
                var dictionary = XamlReader.Parse(reader.ReadToEnd()) as ResourceDictionary;
                if (dictionary == null)
                    return null;

                // The "as" casts give null if the file's root is not a ResourceDictionary or the
                // entry is not a Style.
                return dictionary["ToolBarRadioButtonStyle"] as Style;
            }
        }

        /// <summary>
        ///     在应用新的模板时调用
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Margins are set again after the template is applied.
            SetImageStyle();
        }

        /// <summary>
        ///     按钮样式，可选择显示图标，文本，同时显示
        /// </summary>
        /// <value>
        ///  样式项
        /// </value>
        public ButtonDisplayStyle DisplayStyle
        {
            get
            {
                return _displayStyle;
            }
            set
            {
                _displayStyle = value;
                if (_image != null)
                    _image.Visibility = value == ButtonDisplayStyle.Text ? Visibility.Collapsed : Visibility.Visible;
                if (_textBlock != null)
                    _textBlock.Visibility = value == ButtonDisplayStyle.Image ? Visibility.Collapsed : Visibility.Visible;
                SetImageStyle();
            }
        }

        private void SetImageStyle()
        {
            // The image counts only with a Source and the text only when non-empty, so an empty
            // text block or an image without a Source gets no gap.
            var isImageVisible = _image != null && _image.Visibility == Visibility.Visible && _image.Source != null;
            var isTextVisible = _textBlock != null && _textBlock.Visibility == Visibility.Visible &&
                        !string.IsNullOrEmpty(_textBlock.Text);

            if (isImageVisible)
            {
                if (isTextVisible)
                {
                    // Example: an image and the text "Save" give the image a right margin of 3 and
                    // the text none; an image alone or text alone gives both a margin of 0.
                    _image.Margin = new Thickness(0, 0, 3, 0);
                    _textBlock.Margin = new Thickness(0);
                    return;
                }
            }
            if (_image != null)
                _image.Margin = new Thickness(0);
            if (_textBlock != null)
                _textBlock.Margin = new Thickness(0);
        }

        /// <summary>
        ///     控件自带的图标资源发生变化时被调用。
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private static void OnImageSourceChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var button = o as ToolBarRadioButton;
            if (button == null)
                return;
            if (button._image != null)
            {
                button._image.Source = e.NewValue as ImageSource;
                // The image collapses when the source is cleared or the style is Text, so it takes
                // no room.
                button._image.Visibility = e.NewValue == null || button._displayStyle == ButtonDisplayStyle.Text ? Visibility.Collapsed : Visibility.Visible;
            }
            button.SetImageStyle();
        }

        /// <summary>
        ///     获取或设置控件自带的图标资源。
        /// </summary>
        /// <value>
        ///     The image source.
        /// </value>
        public ImageSource ImageSource
        {
            get
            {
                return GetValue(ImageSourceProperty) as ImageSource;
            }
            set
            {
                SetValue(ImageSourceProperty, value);
            }
        }

        /// <summary>
        /// 当控件文本发生变化时触发
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private static void OnTextChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var button = o as ToolBarRadioButton;
            if (button == null)
                return;
            if (button._textBlock != null)
            {
                button._textBlock.Text = (string) e.NewValue;
                // The text block collapses when the text is null or empty or the style is Image.
                button._textBlock.Visibility = string.IsNullOrEmpty(button._textBlock.Text) || button._displayStyle == ButtonDisplayStyle.Image
                                                   ? Visibility.Collapsed
                                                   : Visibility.Visible;
            }
            button.SetImageStyle();
        }

        /// <summary>
        /// 获取或设置控件的文本
        /// </summary>
        /// <value>
        /// 控件的文本
        /// </value>
        public string Text
        {
            get
            {
                return (string) GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置内容和图标放置方向
        /// </summary>
        /// <value>默认为水平</value>
        public Orientation Orientation
        {
            get
            {
                // Reads and writes the panel's orientation; Vertical stacks the image above the
                // text. It is a plain CLR property, not a dependency property, so it cannot be a
                // binding target.
                return _panel==null?Orientation.Horizontal:_panel.Orientation;
            }
            set
            {
                if (_panel != null)
                {
                    _panel.Orientation = value;
                }
            }
        }
    }
}
