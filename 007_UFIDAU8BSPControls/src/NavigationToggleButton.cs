/*
 * Toolbar radio button that takes one of three navigation looks, chosen by an enum passed to the
 * constructor. Each look is a Style read from a XAML resource dictionary inside the assembly. It
 * is cached in a static field on first request, so every button with the same look shares one
 * Style instance.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace UFIDA.U8.BSP.Controls
{
    public class NavigationToggleButton : ToolBarRadioButton
    {
        public NavigationToggleButton(NavigationToggleButtonStyle style)
        {
            // A value outside the three cases leaves Style unchanged.
            switch (style)
            {
                case NavigationToggleButtonStyle.MainNavigationToggleButtonStyle:
                    Style = MainNavigationToggleButtonStyle;
                    break;

                case NavigationToggleButtonStyle.DisabledNavigationToggleButtonStyle:
                    Style = DisabledNavigationToggleButtonStyle;
                    break;

                case NavigationToggleButtonStyle.SubNavigationToggleButtonStyle:
                    Style = SubNavigationToggleButtonStyle;
                    break;
            }
        }

        private static Style _mainNavigationToggleButtonStyle;

        public static Style MainNavigationToggleButtonStyle
        {
            get
            {
                // A null result is not cached, so a missing style is read and parsed again on each
                // access.
                return _mainNavigationToggleButtonStyle ?? (_mainNavigationToggleButtonStyle =
                    GetNavigationToggleButtonStyle(NavigationToggleButtonStyle.MainNavigationToggleButtonStyle));
            }
        }

        private static Style _disabledNavigationToggleButtonStyle;

        public static Style DisabledNavigationToggleButtonStyle
        {
            get
            {
                return _disabledNavigationToggleButtonStyle ?? (_disabledNavigationToggleButtonStyle =
                    GetNavigationToggleButtonStyle(NavigationToggleButtonStyle.DisabledNavigationToggleButtonStyle));
            }
        }

        private static Style _subNavigationToggleButtonStyle;

        public static Style SubNavigationToggleButtonStyle
        {
            get
            {
                return _subNavigationToggleButtonStyle ?? (_subNavigationToggleButtonStyle =
                    GetNavigationToggleButtonStyle(NavigationToggleButtonStyle.SubNavigationToggleButtonStyle));
            }
        }

        /// <summary>
        /// Each call reads and parses the whole theme file, and the enum member's name, such as
        /// MainNavigationToggleButtonStyle, is the dictionary key.
        /// </summary>
        private static Style GetNavigationToggleButtonStyle(NavigationToggleButtonStyle style)
        {
            var info = Application.GetResourceStream(new Uri("/UFIDA.U8.BSP.Controls;component/Themes/NavigationToggleButtonStyle.xaml", UriKind.Relative));

            using (var reader = new StreamReader(info.Stream))
            {
                var resourceDictionary = XamlReader.Parse(reader.ReadToEnd()) as ResourceDictionary;
                // If the file's root is not a ResourceDictionary, no style is returned.
                if (resourceDictionary == null)
                    return null;

                // A missing key or a non-Style entry also yields null.
                return resourceDictionary[style.ToString()] as Style;
            }
        }
    }
}
