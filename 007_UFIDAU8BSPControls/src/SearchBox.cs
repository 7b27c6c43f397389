namespace UFIDA.U8.BSP.Controls
{
	using System;
	using System.IO;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Markup;
	using System.Windows.Resources;

	/// <summary>
	/// 有一个文本框和一个搜索按钮的网格控件
	/// </summary>
	[TemplatePart(Name = SearchTextButtonPartName, Type = typeof (Button))]
	[TemplatePart(Name = ResetTextButtonPartName, Type = typeof (Button))]
	public class SearchBox : AutoCompleteBox
	{
		/// <summary>
		/// This is the name of the element with the TextBox
		/// </summary>
		private const string TextPartName = "Text";

		/// <summary>
		/// This is the name of the element with the watermark used for our SearchBox
		/// </summary>
		private const string WatermarkTextBlockPartName = "WatermarkTextBlock";

		/// <summary>
		/// This is the name of the element with the search Button
		/// </summary>
		private const string SearchTextButtonPartName = "SearchTextButton";

		/// <summary>
		/// This is the name of the element with the reset Button
		/// </summary>
		private const string ResetTextButtonPartName = "ResetTextButton";

		/// Watermark 是一个依赖属性
		public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(SearchBox), null);

		/// <summary>
		///  按钮点击事件.
		/// </summary>
		public event EventHandler ButtonClick;

		/// <summary>
		/// Shared by every instance; loaded once, on first access, from the theme resource.
		/// </summary>
		private static Style _defaultStyle;

		private TextBox _textBox;
		private TextBlock _textBlock;
		private Button _searchButton;
		private Button _resetButton;
		/// <summary>
		/// Tracked separately because the watermark must hide while the box has focus, even when it
		/// is empty.
		/// </summary>
		private bool _textBoxHaveFocus;

		/// <summary>
		/// Initializes a new instance of the <see cref="SearchBox"/> class.
		/// </summary>
		public SearchBox()
		{
			// The style is assigned in code, so the control's look depends on SearchBoxStyle.xaml
			// loading.
			this.Style = DefaultStyle;
		}

		public static Style DefaultStyle
		{
			get { return _defaultStyle ?? (_defaultStyle = GetDefaultStyle()); }
		}

		/// <summary>
		/// Returns null when the XAML root is not a ResourceDictionary, and the key lookup yields
		/// null when SearchBoxStyle is missing or not a Style.
		/// </summary>
		private static Style GetDefaultStyle()
		{
			// Load a ResourceDictionary that holds the Style for SearchBox
			StreamResourceInfo streamResourceInfo = Application.GetResourceStream(new Uri("/UFIDA.U8.BSP.Controls;component/Themes/SearchBoxStyle.xaml", UriKind.Relative));

			// Make sure we have a stream to the Style
			using (var reader = new StreamReader(streamResourceInfo.Stream))
			{
				// Load the style from the ResourceDictionary
				var resourceDictionary = XamlReader.Parse(reader.ReadToEnd()) as ResourceDictionary;
				if (resourceDictionary == null)
				{
					return null;
				}

				// Return our loaded Style
				return resourceDictionary["SearchBoxStyle"] as Style;
			}
		}

		///<summary>设置提示文本</summary>
		public string Watermark
		{
			get { return (string) GetValue(WatermarkProperty); }
			set { SetValue(WatermarkProperty, value); }
		}

		///<summary>
		/// 应用元素模板
		///</summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Each template part may be absent; every handler and update below checks for null, so
			// a reduced template still works.
			this._textBox = GetTemplateChild(TextPartName) as TextBox;
			if (this._textBox != null)
			{
				// Handlers are attached each time the template is applied, so a re-applied
				// template adds handlers to the new parts.
				this._textBox.GotFocus += (sender, e) =>
					{
						this._textBoxHaveFocus = true;
						this.UpdateWatermarkState();
					};
				this._textBox.LostFocus += (sender, e) =>
					{
						this._textBoxHaveFocus = false;
						this.UpdateWatermarkState();
					};
			}

			this._textBlock = GetTemplateChild(WatermarkTextBlockPartName) as TextBlock;

			this._searchButton = GetTemplateChild(SearchTextButtonPartName) as Button;
			if (this._searchButton != null)
			{
				this._searchButton.Click += (sender, e) => this.RaiseButtonClick();
			}

			this._resetButton = GetTemplateChild(ResetTextButtonPartName) as Button;
			if (this._resetButton != null)
			{
				this._resetButton.Click += (sender, e) =>
					{
						// Clearing the text triggers OnTextChanged, which raises ButtonClick
						// itself when IsSearchTextAutoClear is false.
						this.Text = null;
						if (this.IsSearchTextAutoClear)
							this.RaiseButtonClick();
					};
			}

			// To make sure we show the watermark if we need to.
			this.UpdateWatermarkState();

			// To see if should enable the searchButton
			this.UpdateSearchButton();

			this.UpdateResetButton();
		}

		/// <summary>
		/// Updates the watermark and buttons, and raises ButtonClick when the text is cleared.
		/// </summary>
		/// <param name="e">The sent event.</param>
		protected override void OnTextChanged(RoutedEventArgs e)
		{
			base.OnTextChanged(e);

			this.UpdateWatermarkState();
			this.UpdateSearchButton();
			this.UpdateResetButton();

			// An empty text counts as a search for everything: when IsSearchTextAutoClear is
			// false, ButtonClick fires so listeners can reload the unfiltered data. An empty
			// string is first turned into null, and that nested change raises it once.
			if (string.IsNullOrEmpty(this.Text) && !this.IsSearchTextAutoClear)
			{
				if (this.Text != null)
					this.ResetSearchText();
				else
					this.RaiseButtonClick();
			}

			// Runs after ButtonClick, so handlers see the reset button in its old visibility
			// state.
			if (this._resetButton != null)
			{
				this._resetButton.Visibility = string.IsNullOrEmpty(this.Text) ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		/// <summary>
		/// Raises the ButtonClick event if the Enter Key is pressed.
		/// </summary>
		/// <param name="e">The event sent</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// The base AutoCompleteBox sees the key first, so Enter raises ButtonClick after any
			// selection the drop-down makes.
			if (e.Key == Key.Enter)
			{
				this.RaiseButtonClick();
			}
		}

		/// <summary>
		/// Sets the SearchText to null.
		/// </summary>
		public void ResetSearchText()
		{
			this.Text = null;
		}

		/// <summary>
		/// Raises the ButtonClick event.
		/// </summary>
		private void RaiseButtonClick()
		{
			if (this.ButtonClick == null)
			{
				return;
			}

			this.ButtonClick(this, EventArgs.Empty);
		}

		/// <summary>
		/// Shows or Hides the watermark based on whether there is text in the SearchBox or if it has focus.
		/// </summary>
		private void UpdateWatermarkState()
		{
			if (this._textBlock == null)
			{
				return;
			}

			// Example: an empty box without focus shows the hint; giving it focus or typing "a"
			// hides it.
			if (this._textBoxHaveFocus || !string.IsNullOrEmpty(this.Text))
			{
				this._textBlock.Visibility = Visibility.Collapsed;
			}
			else
			{
				this._textBlock.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Enabled/Disables the searchButton based on whether it should be available to be clicked.
		/// </summary>
		private void UpdateSearchButton()
		{
			if (this._searchButton == null)
			{
				return;
			}

			// Searching on empty text is only possible through Enter or the reset path, not this
			// button.
			this._searchButton.IsEnabled = !string.IsNullOrEmpty(this.Text) ? true : false;
		}

		private void UpdateResetButton()
		{
			if (this._resetButton == null)
			{
				return;
			}

			this._resetButton.IsEnabled = !string.IsNullOrEmpty(this.Text) ? true : false;
		}

		///<summary>指示文本内容改变后，搜索框的文本像搜索后未改变或者清空</summary>
		public bool IsSearchTextAutoClear { get; set; }
	}
}
