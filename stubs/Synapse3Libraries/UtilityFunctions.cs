// Stands in for Synapse 3's libraries (Ixtelin.Synapse3.Common.UtilityFunctions), which are not here: only the members that the plug-in calls.
namespace Ixtelin.Synapse3.Common
{
    using Contract.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    public static class UtilityFunctions
    {
        private static readonly BrushConverter converter = new BrushConverter();

        private static readonly Dictionary<ButtonKeyType, string> buttonKeys = new Dictionary<ButtonKeyType, string> {
            { ButtonKeyType.Key_Dial_ScrollUp, "DIAL_LEFT_ROTATION" },
            { ButtonKeyType.Key_Dial_Click, "DIAL_CLICK" },
            { ButtonKeyType.Key_Dial_ScrollDown, "DIAL_RIGHT_ROTATION" }
        };

        public static string GetStringValue(ButtonKeyType value)
        {
            string buttonKey;
            return buttonKeys.TryGetValue(value, out buttonKey) ? buttonKey : value.ToString();
        }

        public static string GetLocalizedValue(DisableAssignmentType value)
        {
            return Application.Current.TryFindResource(value.ToString())?.ToString();
        }

        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    yield return (T) child;
                }
                foreach (T descendant in FindVisualChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        public static T FindElementByName<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            return FindVisualChildren<T>(parent).FirstOrDefault(x => x.Name == name);
        }

        public static DependencyObject FindChild(Panel parent, string childName)
        {
            return LogicalTreeHelper.FindLogicalNode(parent, childName);
        }

        public static Color ConvertStringToColor(string color)
        {
            return (Color) ColorConverter.ConvertFromString(color);
        }

        public static void AddDeviceResources(Device device)
        {
            if (!string.IsNullOrEmpty(device.Name))
            {
                Application.Current.Resources[device.Product_ID + "_" + device.Edition_ID] = device.Name;
            }
        }

        public static void ShowHideButtonMapping(StackPanel panel, bool isShow, bool isButtonListVisible, bool isButtonActionVisible, Action onCompleted, double width)
        {
            panel.Width = width;
            panel.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
            onCompleted?.Invoke();
        }

        public static void UpdateMappedKeyStyle(Border key, bool isDualMode, bool isMapped, bool isFocused, bool isDisabled, bool isDisableAltF4, bool isDisableAltTab, bool isInterDeviceNotConnected)
        {
            if (key != null)
            {
                bool isKeyDisabled = IsKeyDisabled(key.Name, isDisabled, isDisableAltF4, isDisableAltTab);
                key.Background = GetKeyFill(isDualMode, isMapped, isKeyDisabled);
                key.BorderBrush = GetKeyOutline(isDualMode, isFocused, isKeyDisabled || isInterDeviceNotConnected);
            }
        }

        public static void UpdateMappedKeyStyleForEUEnterKey(Path enterKey, bool isDualMode, bool isMapped, bool isFocused, bool isDisabled, bool isDisableAltF4, bool isDisableAltTab, bool isInterDeviceNotConnected)
        {
            if (enterKey != null)
            {
                bool isKeyDisabled = IsKeyDisabled(enterKey.Name, isDisabled, isDisableAltF4, isDisableAltTab);
                enterKey.Fill = GetKeyFill(isDualMode, isMapped, isKeyDisabled);
                enterKey.Stroke = GetKeyOutline(isDualMode, isFocused, isKeyDisabled || isInterDeviceNotConnected);
            }
        }

        private static bool IsKeyDisabled(string keyName, bool isDisabled, bool isDisableAltF4, bool isDisableAltTab)
        {
            return isDisabled || (isDisableAltF4 && keyName == "F4") || (isDisableAltTab && keyName == "Key_Tab");
        }

        private static Brush GetKeyFill(bool isDualMode, bool isMapped, bool isKeyDisabled)
        {
            if (isKeyDisabled)
            {
                return converter.ConvertFromString("#8E0E0E") as Brush;
            }
            if (!isMapped)
            {
                return Brushes.Transparent;
            }
            return converter.ConvertFromString(isDualMode ? "#e59400" : "#7F44D62C") as Brush;
        }

        private static Brush GetKeyOutline(bool isDualMode, bool isFocused, bool isOutlinedRed)
        {
            if (isOutlinedRed)
            {
                return converter.ConvertFromString("#8E0E0E") as Brush;
            }
            if (!isFocused)
            {
                return Brushes.Transparent;
            }
            return converter.ConvertFromString(isDualMode ? "#e59400" : "#FF44D62C") as Brush;
        }
    }
}
