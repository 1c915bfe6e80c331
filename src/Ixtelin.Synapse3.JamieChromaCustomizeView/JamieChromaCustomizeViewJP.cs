/*
 * Draws each key's mapping state onto a device layout canvas and drives the key-assignment UI for
 * a JamieChromaVM data context. On load, AssignmentBinding walks every button of the selected
 * profile and restyles the matching canvas element. The three dial buttons share one DIAL_KEY
 * border and a separate dial assignment grid. When a tooltip opens, shared tooltip panel resources
 * are filled from the ButtonModel whose ButtonKey matches the hovered element's Name. A click
 * either toggles the dial grid or opens the button-assignment panels in the main window. The
 * ICustomizeView members let the host swap data context, profile list and selected profile, and
 * every handler casts DataContext to JamieChromaVM, so one must be set before any of them run.
 */
namespace Ixtelin.Synapse3.JamieChromaCustomizeView
{
    using Contract.Common;
    using Ixtelin.Synapse3.Common;
    using Ixtelin.Synapse3.Model;
    using Ixtelin.Synapse3.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;

    public partial class JamieChromaCustomizeViewJP : UserControl, ICustomizeView
    {
        /// <summary>
        /// Parses the hex color strings used when styling the dial border and its panels; created
        /// once in the constructor and reused by every call to
        /// UpdateMappedKeyStyleForDialMultiFunction.
        /// </summary>
        private BrushConverter converter;

        public JamieChromaCustomizeViewJP()
        {
            // InitializeComponent must run first so that named XAML elements such as mainCanvas
            // and DialKeyAssignmentGrid exist before any handler touches them.
            this.InitializeComponent();
            this.converter = new BrushConverter();
            // Styling is reapplied on every Loaded event, so re-adding the control to the visual
            // tree refreshes the key colors from the current profile.
            base.Loaded += this.JamieChromaCustomizeView_Loaded;
            base.Unloaded += this.JamieChromaCustomizeView_Unloaded;
        }

        private void JamieChromaCustomizeView_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void JamieChromaCustomizeView_Loaded(object sender, RoutedEventArgs e)
        {
            this.AssignmentBinding();
        }

        /// <summary>
        /// Restyles each key element on the canvas from its ButtonModel in the selected profile,
        /// and does nothing when no profile is selected. Buttons are flattened across all groups.
        /// Dial buttons go to the dial styler, the Enter key is looked up as a Path, and every
        /// other key as a Border whose Name equals the ButtonKey. The gaming-mode Alt+F4 and
        /// Alt+Tab flags are passed through to the shared style helpers.
        /// </summary>
        public void AssignmentBinding()
        {
            // The direct cast throws InvalidCastException if the data context is anything other
            // than a JamieChromaVM.
            JamieChromaVM dataContext = (JamieChromaVM) base.DataContext;
            if (dataContext.GetJamieChroma.SelectedProfile != null)
            {
                JamieChromaProfile selectedProfile = dataContext.GetJamieChroma.SelectedProfile;
                // Read once, so every key in this pass is styled with the same dual-mode setting.
                bool isDualMode = selectedProfile.IsDualMode;
                foreach (ButtonModel model in selectedProfile.GetSetButtonGroup.SelectMany(x => x.ButtonList))
                {
                    // The three dial actions share one physical control, so they are styled by
                    // UpdateMappedKeyStyleForDialMultiFunction instead of by a per-key canvas
                    // element.
                    List<string> dialKeys = new List<string> {
                        UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollUp),
                        UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_Click),
                        UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollDown)
                    };
                    // ButtonKey is compared with the enum's string values by exact, case-sensitive
                    // matching.
                    if (dialKeys.Contains(model.ButtonKey))
                    {
                        // Dual mode is passed on so the dial's mapped colors can switch to the
                        // dual-mode color.
                        this.UpdateMappedKeyStyleForDialMultiFunction(model, isDualMode);
                    }
                    else if (model.ButtonKey == "Key_Enter")
                    {
                        // The Enter key is drawn as a Path, unlike the other keys, so it needs its
                        // own lookup and the EU Enter key styler.
                        Path enterKey = null;
                        // There is no break, so if several Path children share the name, the last
                        // one in Children order is used.
                        foreach (UIElement child in this.mainCanvas.Children)
                        {
                            if ((child.GetType() == typeof(Path)) && (((Path) child).Name == model.ButtonKey))
                            {
                                enterKey = (Path) child;
                            }
                        }
                        // The Enter key helper takes the same model and gaming-mode arguments as
                        // the Border helper below, only with a Path as its target.
                        UtilityFunctions.UpdateMappedKeyStyleForEUEnterKey(enterKey, isDualMode, model.IsMapped, model.IsFocused, model.IsDisabled, dataContext.GameModeVm.GamingModeModel.IsDisableAltF4, dataContext.GameModeVm.GamingModeModel.IsDisableAltTab, model.IsInterDeviceNotConnected);
                    }
                    else
                    {
                        // Stays null when no Border on the canvas is named after the key; the
                        // value is passed on to UpdateMappedKeyStyle as it is.
                        Border keyBorder = null;
                        foreach (UIElement child in this.mainCanvas.Children)
                        {
                            if ((child.GetType() == typeof(Border)) && (((Border) child).Name == model.ButtonKey))
                            {
                                keyBorder = (Border) child;
                            }
                        }
                        UtilityFunctions.UpdateMappedKeyStyle(keyBorder, isDualMode, model.IsMapped, model.IsFocused, model.IsDisabled, dataContext.GameModeVm.GamingModeModel.IsDisableAltF4, dataContext.GameModeVm.GamingModeModel.IsDisableAltTab, model.IsInterDeviceNotConnected);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the tooltip for the hovered key element before it opens. The dial element gets the
        /// dial-wheel panel, with one row per dial action. Any other element gets the single-key
        /// panel, filled from each ButtonModel whose ButtonKey equals the element's Name. Both
        /// panels are resources fetched with FindResource, so their contents are overwritten each
        /// time a tooltip opens.
        /// </summary>
        private void OpenTooltip(object sender, ToolTipEventArgs e)
        {
            ButtonGroup group;
            FrameworkElement element = (FrameworkElement) sender;
            JamieChromaVM datacontext = (JamieChromaVM) base.DataContext;
            if (datacontext.GetJamieChroma.SelectedProfile == null)
            {
                return;
            }
            // DIAL_KEY stands for the three dial buttons together, so its tooltip is built from
            // the MULTIMEDIA group rather than from one ButtonModel.
            if (element.Name == "DIAL_KEY")
            {
                // The group is matched by its localized display name, read from the MULTIMEDIA
                // application resource, so a group whose name differs from that text is not found.
                group = (from p in datacontext.GetJamieChroma.SelectedProfile.GetSetButtonGroup
                    where p.GroupName == Application.Current.TryFindResource("MULTIMEDIA").ToString()
                    select p).FirstOrDefault();
                // Returns without filling the panel when the profile has no MULTIMEDIA group,
                // leaving the panel's existing content in place.
                if (@group == null)
                {
                    return;
                }
                // Keeps only the three dial buttons. If one is missing from the group,
                // FirstOrDefault below yields null and AssignMappingsToTextBlocks leaves that
                // row's text unchanged.
                List<ButtonModel> dialButtons = (from p in @group.ButtonList
                    where (p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollUp)) || ((p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_Click)) || (p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollDown)))
                    select p).ToList();
                StackPanel panel = (StackPanel) base.FindResource("KeyToolTipPanelForDialWheel");
                if (panel == null)
                {
                    return;
                }
                AssignMappingsToTextBlocks(GetTextBlock(panel, "KeyValueSVolumeUp"), GetTextBlock(panel, "KeyAssignmentSVolumeUp"), (from p in dialButtons
                    where p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollUp)
                    select p).FirstOrDefault());
                AssignMappingsToTextBlocks(GetTextBlock(panel, "KeyValueSDialClick"), GetTextBlock(panel, "KeyAssignmentSDialClick"), (from p in dialButtons
                    where p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_Click)
                    select p).FirstOrDefault());
                AssignMappingsToTextBlocks(GetTextBlock(panel, "KeyValueSVolumeDown"), GetTextBlock(panel, "KeyAssignmentSVolumeDown"), (from p in dialButtons
                    where p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollDown)
                    select p).FirstOrDefault());
                // The description row under the three dial rows is shown only when at least one
                // dial action is mapped. With none mapped, the border collapses and the handler
                // returns before setting any text.
                bool anyMapped = dialButtons.Any(x => x.IsMapped);
                TextBlock description = (TextBlock) UtilityFunctions.FindChild(panel, "KeyDialAssignementDescription");
                ((Border) UtilityFunctions.FindChild(panel, "KeyDialAssignementDescriptionBorder")).Visibility = !anyMapped ? Visibility.Collapsed : Visibility.Visible;
                if (!anyMapped)
                {
                    return;
                }
                // The description reuses the MacroInvalidMessage resource that the single-key
                // branch shows for mapped scroll keys.
                description.Text = (string) Application.Current.TryFindResource("MacroInvalidMessage");
            }
            else
            {
                // Scans every button of every group, so a key that appears in more than one group
                // fills the shared panel once per match, and the last match decides its final
                // text.
                foreach (ButtonGroup buttonGroup in ((JamieChromaVM) base.DataContext).GetJamieChroma.SelectedProfile.GetSetButtonGroup)
                {
                    foreach (ButtonModel model in buttonGroup.ButtonList)
                    {
                        if (model.ButtonKey != element.Name)
                        {
                            continue;
                        }
                        TextBlock keyValue;
                        TextBlock keyAssignment;
                        TextBlock keyAssignmentValue;
                        TextBlock infoMsg;
                        TextBlock interDeviceName;
                        TextBlock errorMsg;
                        // This panel is a single shared resource reused for every key. That is why
                        // each field's visibility is reset to Hidden below before the case for
                        // this key turns the needed fields back on.
                        StackPanel toolTipPanel = (StackPanel) base.FindResource("KeyToolTipPanel");
                        if (toolTipPanel == null)
                        {
                            continue;
                        }
                        // Enabled keys go through the full mapping display below. Disabled keys
                        // skip past the continue to the shorter branch that handles the Windows
                        // key and hypershift or disable assignments.
                        if (!model.IsDisabled)
                        {
                            keyValue = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "KeyValue");
                            keyAssignment = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "KeyAssignment");
                            keyAssignmentValue = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "KeyAssignmentValue");
                            infoMsg = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "InfoMsg");
                            interDeviceName = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "InterDeviceName");
                            errorMsg = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "ErrorMsg");
                            keyValue.Visibility = Visibility.Hidden;
                            keyAssignment.Visibility = Visibility.Hidden;
                            keyAssignmentValue.Visibility = Visibility.Hidden;
                            infoMsg.Visibility = Visibility.Hidden;
                            interDeviceName.Visibility = Visibility.Hidden;
                            errorMsg.Visibility = Visibility.Hidden;
                            // For an inter-device assignment, the target device's name is shown
                            // and the tooltip is moved up 60 units to make room for the extra
                            // line.
                            if (model.ButtonAssignmentModel is InterdeviceModel)
                            {
                                interDeviceName.Visibility = Visibility.Visible;
                                Device device = ((InterdeviceModel) model.ButtonAssignmentModel).SelectedDevice.Device;
                                // The device-name resource key is the product id and edition id
                                // joined by an underscore, so product 5 with edition 2 reads
                                // "5_2". When that key is missing and the product id is non-zero,
                                // the device's resources are added and the lookup is repeated on
                                // the next line.
                                if ((Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID)?.ToString() == null) && (device.Product_ID != 0))
                                {
                                    UtilityFunctions.AddDeviceResources(device);
                                }
                                if (!string.IsNullOrEmpty(Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID)?.ToString()))
                                {
                                    interDeviceName.Text = Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID)?.ToString();
                                }
                                else
                                {
                                    // Falls back to the DeviceNotFound text when the name is still
                                    // missing or empty, which includes any device with product id
                                    // 0 whose key was not already present.
                                    interDeviceName.Text = Application.Current.FindResource("DeviceNotFound").ToString();
                                }
                                ToolTipService.SetVerticalOffset(element, -60.0);
                            }
                            if (((keyValue != null) && (keyAssignment != null)) && ((keyAssignmentValue != null) && (infoMsg != null)))
                            {
                                // Value, assignment and assignment value are always shown for an
                                // enabled key; the info and error lines appear only in the cases
                                // below that turn them on.
                                keyValue.Visibility = Visibility.Visible;
                                keyAssignment.Visibility = Visibility.Visible;
                                keyAssignmentValue.Visibility = Visibility.Visible;
                                bool isMapped = false;
                                // The mapped flag only counts for the three scroll-wheel keys. For
                                // any other key isMapped stays false, and only IsInvalidForOBM can
                                // show the info message here.
                                if (((model.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Scroll_Up)) || (model.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Scroll_Click))) || (model.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Scroll_Down)))
                                {
                                    isMapped = model.IsMapped;
                                }
                                if (model.IsInvalidForOBM | isMapped)
                                {
                                    // The branches after this one may overwrite the info text, so
                                    // for the Windows, Function and hidden keys the cannotRemapped
                                    // text replaces this message.
                                    infoMsg.Visibility = model.IsInvalidForOBM | isMapped ? Visibility.Visible : Visibility.Collapsed;
                                    infoMsg.Text = string.Empty;
                                    infoMsg.Text = (string) Application.Current.TryFindResource("MacroInvalidMessage");
                                }
                                // Windows and Function keys are fixed: their tooltip shows the
                                // default value with the cannotRemapped note, and the Function
                                // key's assignment text comes from the IXTELIN_HYPERSHIFT
                                // resource.
                                if (model.ButtonKey == "Key_Window")
                                {
                                    infoMsg.Visibility = Visibility.Visible;
                                    keyValue.Text = model.DefaultValue?.ToUpper();
                                    keyAssignment.Text = model.Assignment;
                                    keyAssignmentValue.Text = model.DefaultValue;
                                    infoMsg.Text = Application.Current.FindResource("cannotRemapped")?.ToString();
                                }
                                else if (model.ButtonKey == "Key_Function")
                                {
                                    infoMsg.Visibility = Visibility.Visible;
                                    keyValue.Text = model.DefaultValue?.ToUpper();
                                    keyAssignment.Text = Application.Current.FindResource("IXTELIN_HYPERSHIFT")?.ToString();
                                    keyAssignmentValue.Text = Application.Current.FindResource("IXTELIN_HYPERSHIFT")?.ToString();
                                    infoMsg.Text = Application.Current.FindResource("cannotRemapped")?.ToString();
                                }
                                else if (!model.IsVisible)
                                {
                                    // A key hidden from remapping shows its default value and the
                                    // cannotRemapped note. The assignment value is the stored one
                                    // only when the assignment reads DEFAULT in any letter case.
                                    infoMsg.Visibility = Visibility.Visible;
                                    keyValue.Text = model.DefaultValue?.ToUpper();
                                    keyAssignment.Text = model.Assignment.ToUpper();
                                    if (model.Assignment.ToUpper() == "DEFAULT")
                                    {
                                        keyAssignmentValue.Text = model.AssignmentValue;
                                    }
                                    else
                                    {
                                        keyAssignmentValue.Text = model.DefaultValue;
                                    }
                                    infoMsg.Text = Application.Current.FindResource("cannotRemapped")?.ToString();
                                }
                                else if (model.IsInterDeviceNotConnected)
                                {
                                    // A mapping whose target device is not connected shows the
                                    // error line instead of the info line, and moves the tooltip
                                    // up 70 units, 10 more than the inter-device case above.
                                    errorMsg.Visibility = Visibility.Visible;
                                    keyValue.Text = model.DefaultValue?.ToUpper();
                                    keyAssignment.Text = model.Assignment;
                                    keyAssignmentValue.Text = model.AssignmentValue;
                                    errorMsg.Text = Application.Current.FindResource("DeviceNotConnected")?.ToString();
                                    ToolTipService.SetVerticalOffset(element, -70.0);
                                }
                                else
                                {
                                    // For an ordinary mapped key whose assignment equals its value
                                    // ignoring case, such as "Mute" and "mute", both are shown as
                                    // stored; otherwise the assignment type is upper-cased. An
                                    // unmapped key shows the upper-cased type and, unless that
                                    // type is DEFAULT, the key's default value rather than its
                                    // assignment value.
                                    keyValue.Text = model.DefaultValue?.ToUpper();
                                    if (model.IsMapped)
                                    {
                                        if (model.AssignmentValue.ToLower() == model.Assignment.ToLower())
                                        {
                                            keyAssignment.Text = model.Assignment;
                                            keyAssignmentValue.Text = model.AssignmentValue;
                                        }
                                        else
                                        {
                                            keyAssignment.Text = model.Assignment.ToUpper();
                                            keyAssignmentValue.Text = model.AssignmentValue;
                                        }
                                    }
                                    else
                                    {
                                        keyAssignment.Text = model.Assignment.ToUpper();
                                        if (model.Assignment.ToUpper() == "DEFAULT")
                                        {
                                            keyAssignmentValue.Text = model.AssignmentValue;
                                        }
                                        else
                                        {
                                            keyAssignmentValue.Text = model.DefaultValue;
                                        }
                                    }
                                }
                            }
                            // Skips the disabled-key handling below, which applies only when
                            // IsDisabled is set.
                            continue;
                        }
                        // Disabled keys reset and use only four of the panel fields;
                        // InterDeviceName and ErrorMsg are not touched in this branch.
                        keyValue = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "KeyValue");
                        keyAssignment = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "KeyAssignment");
                        keyAssignmentValue = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "KeyAssignmentValue");
                        infoMsg = (TextBlock) UtilityFunctions.FindChild(toolTipPanel, "InfoMsg");
                        keyValue.Visibility = Visibility.Hidden;
                        keyAssignment.Visibility = Visibility.Hidden;
                        keyAssignmentValue.Visibility = Visibility.Hidden;
                        infoMsg.Visibility = Visibility.Hidden;
                        if (((keyValue != null) && (keyAssignment != null)) && ((keyAssignmentValue != null) && (infoMsg != null)))
                        {
                            keyValue.Visibility = Visibility.Visible;
                            keyAssignment.Visibility = Visibility.Visible;
                            keyAssignmentValue.Visibility = Visibility.Visible;
                            // A disabled Windows key gets text only while gaming mode disables it,
                            // together with the WinKeyGamingModeOn message. In other states its
                            // three fields are made visible with their current text.
                            if (model.ButtonKey == "Key_Window")
                            {
                                if (datacontext.GameModeVm.GamingModeModel.IsDisableWindowsKey)
                                {
                                    infoMsg.Visibility = Visibility.Visible;
                                    keyValue.Text = model.DefaultValue?.ToUpper();
                                    keyAssignment.Text = model.Assignment;
                                    keyAssignmentValue.Text = model.DefaultValue;
                                    infoMsg.Text = (string)Application.Current.TryFindResource("WinKeyGamingModeOn");
                                }
                            }
                            else if ((model.ButtonAssignmentModel is HypershiftModel) || (model.ButtonAssignmentModel is DisableModel))
                            {
                                // Disabled keys assigned to hypershift or to a disable action show
                                // their assignment using the same case rule as mapped enabled
                                // keys. Other disabled keys get no text update here.
                                keyValue.Text = model.DefaultValue?.ToUpper();
                                if (model.AssignmentValue.ToLower() == model.Assignment.ToLower())
                                {
                                    keyAssignment.Text = model.Assignment;
                                    keyAssignmentValue.Text = model.AssignmentValue;
                                }
                                else
                                {
                                    keyAssignment.Text = model.Assignment.ToUpper();
                                    keyAssignmentValue.Text = model.AssignmentValue;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casts the named descendant of the panel to a TextBlock; the explicit cast throws if an
        /// element with that name exists but is not a TextBlock.
        /// </summary>
        private static TextBlock GetTextBlock(Panel panel, string textBlockName)
        {
            return (TextBlock) UtilityFunctions.FindChild(panel, textBlockName);
        }

        /// <summary>
        /// Writes one dial-action row, with KeyValue taking the text and KeyAssignment the label.
        /// Nothing is written when the value block or the button is null, so a missing dial button
        /// leaves its row as it was. A hidden button shows its default value with the
        /// cannotRemapped note. A mapped button shows its assignment value and assignment. An
        /// unmapped button shows its value with a MULTIMEDIA or disabled label.
        /// </summary>
        private static void AssignMappingsToTextBlocks(TextBlock KeyValue, TextBlock KeyAssignment, ButtonModel Btn)
        {
            if ((KeyValue != null) && (Btn != null))
            {
                if (!Btn.IsVisible)
                {
                    KeyValue.Text = Btn.DefaultValue;
                    KeyAssignment.Text = Application.Current.FindResource("cannotRemapped")?.ToString();
                }
                else if (Btn.IsMapped)
                {
                    KeyValue.Text = Btn.AssignmentValue;
                    if (KeyAssignment != null)
                    {
                        AssignFunctionValue(Btn, KeyAssignment);
                    }
                }
                else
                {
                    KeyValue.Text = Btn.AssignmentValue;
                    if (KeyAssignment != null)
                    {
                        // The comparison is case-sensitive against the upper-cased resource, so an
                        // Assignment matches only when stored upper-case. With a resource of
                        // "Multimedia", for example, "MULTIMEDIA" gets the multimedia label while
                        // "Multimedia" gets the upper-cased DisabledAssignmentType text.
                        if (Btn.Assignment == Application.Current.TryFindResource("Function_MULTIMEDIA").ToString().ToUpper())
                        {
                            KeyAssignment.Text = Application.Current.TryFindResource("Function_MULTIMEDIA").ToString().ToUpper();
                        }
                        else
                        {
                            KeyAssignment.Text = Application.Current.TryFindResource("DisabledAssignmentType").ToString().ToUpper();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the Assignment text with its stored casing, unlike the upper-cased labels used for
        /// unmapped buttons.
        /// </summary>
        private static void AssignFunctionValue(ButtonModel btnDetails, TextBlock KeyAssignment)
        {
            KeyAssignment.Text = btnDetails.Assignment;
        }

        /// <summary>
        /// Handles a click on a key element, and only when a profile with at least one button group
        /// is selected. The Windows and Function keys swallow the event, the dial element toggles
        /// its assignment grid, and any other key opens the assignment panels for the key whose
        /// name matches the element.
        /// </summary>
        private void MouseClick(object sender, MouseButtonEventArgs e)
        {
            JamieChromaVM dataContext = (JamieChromaVM) base.DataContext;
            if ((dataContext.GetJamieChroma.SelectedProfile != null) && (dataContext.GetJamieChroma.SelectedProfile.GetSetButtonGroup.Count > 0))
            {
                FrameworkElement element = (FrameworkElement) sender;
                // These two keys are never remapped here, so the click is marked handled and no
                // panel opens.
                if (new List<string> { "Key_Window", "Key_Function" }.Contains(element.Name))
                {
                    e.Handled = true;
                }
                else
                {
                    JamieChromaProfile selectedProfile = dataContext?.GetJamieChroma?.SelectedProfile;
                    if (selectedProfile != null)
                    {
                        // Matched case-insensitively across all groups. model is null when no
                        // button has this name, which lets the click pass the hidden-key check
                        // below.
                        ButtonModel model = (from g in dataContext.GetJamieChroma.SelectedProfile.GetSetButtonGroup from u in g.ButtonList where u.ButtonKey.ToLower() == element.Name.ToLower() select u).FirstOrDefault();
                        // The click is ignored for a key hidden from remapping while in dual mode
                        // or while editing from a macro, and for the dial element while editing
                        // from a macro; otherwise it goes ahead.
                        if (!(((selectedProfile.IsDualMode || dataContext.GetJamieChroma.IsFromMacro) && ((model != null) && !model.IsVisible)) || ((element.Name == "DIAL_KEY") && dataContext.GetJamieChroma.IsFromMacro)))
                        {
                            if (element.Name == "DIAL_KEY")
                            {
                                // Toggles rather than sets, so a second click on the dial
                                // collapses the grid; the row values are refreshed on either
                                // toggle.
                                this.DialKeyAssignmentGrid.Visibility = this.DialKeyAssignmentGrid.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                                this.AssignMappingValueToDialWheelGrid();
                            }
                            else
                            {
                                this.ShowButtonAssignmentPanels(element.Name, element);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the three rows of DialKeyAssignmentGrid from the MULTIMEDIA group's dial buttons,
        /// using the same per-row rules as the dial tooltip, and does nothing when that group is
        /// absent. It expects a selected profile on the data context.
        /// </summary>
        private void AssignMappingValueToDialWheelGrid()
        {
            ButtonGroup group = (from p in ((JamieChromaVM)base.DataContext).GetJamieChroma.SelectedProfile.GetSetButtonGroup
                                 where p.GroupName == Application.Current.TryFindResource("MULTIMEDIA").ToString()
                                 select p).FirstOrDefault();
            if (group != null)
            {
                List<ButtonModel> list = (from p in @group.ButtonList
                                          where (p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollUp)) || ((p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_Click)) || (p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollDown)))
                                          select p).ToList();
                Grid dialKeyAssignmentGrid = this.DialKeyAssignmentGrid;
                if (dialKeyAssignmentGrid != null)
                {
                    // The left-rotation row shows the ScrollUp button and the right-rotation row
                    // the ScrollDown button.
                    AssignMappingsToTextBlocks(GetTextBlock(dialKeyAssignmentGrid, "KeyValueLeftRotation"), GetTextBlock(dialKeyAssignmentGrid, "KeyAssignmentLeftRotation"), (from p in list
                                                                                                                                                                               where p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollUp)
                                                                                                                                                                               select p).FirstOrDefault());
                    AssignMappingsToTextBlocks(GetTextBlock(dialKeyAssignmentGrid, "KeyValueDialClick"), GetTextBlock(dialKeyAssignmentGrid, "KeyAssignmentDialClick"), (from p in list
                                                                                                                                                                         where p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_Click)
                                                                                                                                                                         select p).FirstOrDefault());
                    AssignMappingsToTextBlocks(GetTextBlock(dialKeyAssignmentGrid, "KeyValueRightRotation"), GetTextBlock(dialKeyAssignmentGrid, "KeyAssignmentRightRotation"), (from p in list
                                                                                                                                                                                 where p.ButtonKey == UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollDown)
                                                                                                                                                                                 select p).FirstOrDefault());
                }
            }
        }

        /// <summary>
        /// Opens the button-assignment panel in the main window for the key named ButtonAction and
        /// scrolls the button list to it. The owning group is found by exact key match and the
        /// button within it case-insensitively, so a name that differs only in case finds no group,
        /// and nothing happens.
        /// </summary>
        private void ShowButtonAssignmentPanels(string ButtonAction, FrameworkElement CurrentElement)
        {
            // These controls live in the main window, not in this view, so they are looked up by
            // name on each call.
            StackPanel panel = UtilityFunctions.FindElementByName<StackPanel>(Application.Current.MainWindow, "pnlButtonAssignments");
            ListBox buttonAssignmentFunctions = UtilityFunctions.FindElementByName<ListBox>(Application.Current.MainWindow, "ButtonAssignmentFunctions");
            ListBox buttonList = UtilityFunctions.FindElementByName<ListBox>(Application.Current.MainWindow, "lstButtonList");
            ButtonGroup group = (from p in ((JamieChromaVM)base.DataContext).GetJamieChroma.SelectedProfile.GetSetButtonGroup
                                 where p.ButtonList.Any(q => q.ButtonKey == ButtonAction)
                                 select p).FirstOrDefault();
            // btn is null when no group holds the key, which ends the method without any change.
            ButtonModel btn = ((group == null) ? null : (from u in @group.ButtonList
                                                         where u.ButtonKey.ToLower() == ButtonAction.ToLower()
                                                         select u).FirstOrDefault());
            if (btn != null)
            {
                // In dual mode, a hypershift-assigned key returns before the list scrolls or any
                // panel changes.
                if ((btn.ButtonAssignmentModel is HypershiftModel) && ((JamieChromaVM)base.DataContext).GetJamieChroma.SelectedProfile.IsDualMode)
                {
                    return;
                }

                if (buttonList != null)
                {
                    buttonList.ScrollIntoView(btn);
                }
                // Only a disabled Left ALT key takes the else branch; every other key, disabled or
                // not, shows the action panel.
                if (!btn.IsDisabled || (btn.ButtonKey != "Key_Left_ALT"))
                {
                    // The panel is opened only when not already visible; later selections just
                    // change ButtonActionName. That name is first set to "dummy" and then to the
                    // real key, so the final write is a change even when the same key is clicked
                    // twice in a row.
                    if (!((JamieChromaVM)base.DataContext).GetJamieChroma.IsButtonActionVisible)
                    {
                        ((JamieChromaVM)base.DataContext).GetJamieChroma.IsButtonActionVisible = true;
                        // The visibility flag is written to the model before ShowHideButtonMapping
                        // is called, so the call receives the new state.
                        UtilityFunctions.ShowHideButtonMapping(panel, true, ((JamieChromaVM)base.DataContext).GetJamieChroma.IsButtonListVisible, ((JamieChromaVM)base.DataContext).GetJamieChroma.IsButtonActionVisible, null, 227.0);
                    }
                    ((JamieChromaVM) base.DataContext).GetJamieChroma.ButtonActionName = "dummy";
                    ((JamieChromaVM) base.DataContext).GetJamieChroma.ButtonActionName = ButtonAction;
                }
                else if (((JamieChromaVM)base.DataContext).GetJamieChroma.IsButtonActionVisible)
                {
                    ((JamieChromaVM)base.DataContext).GetJamieChroma.IsButtonActionVisible = false;
                    // A disabled Left ALT closes the action panel if it is open, again updating
                    // the flag before the call.
                    UtilityFunctions.ShowHideButtonMapping(panel, false, ((JamieChromaVM)base.DataContext).GetJamieChroma.IsButtonListVisible, ((JamieChromaVM)base.DataContext).GetJamieChroma.IsButtonActionVisible, null, 227.0);
                }
            }
        }

        /// <summary>
        /// Stores the macro-editing flag that MouseClick reads to block hidden keys and the dial.
        /// </summary>
        public void SetIsFromMacro(bool isFromMacro, object datacontext)
        {
            ((JamieChromaVM)datacontext).GetJamieChroma.IsFromMacro = isFromMacro;
        }

        public void SetMacroName(string macroName)
        {
        }

        public UserControl GetUserContrl()
        {
            return this;
        }

        /// <summary>
        /// Clears the list on this control's own data context, not on a passed context like the
        /// neighbouring setters.
        /// </summary>
        public void ClearProfileList()
        {
            ((JamieChromaVM)base.DataContext).GetProfileList.Clear();
        }

        /// <summary>
        /// Wraps the Profile in a new JamieChromaProfile and stores that one instance in both the
        /// device model and the view model, so either SelectedProfile path then reaches the same
        /// button groups.
        /// </summary>
        public void SetSelectedProfile(Profile objProfile, object datacontext)
        {
            JamieChromaProfile profile = new JamieChromaProfile {
                DeviceProfile = objProfile,
                ProfileNameLocal = objProfile.Name
            };
            ((JamieChromaVM) datacontext).GetJamieChroma.SelectedProfile = profile;
            ((JamieChromaVM) datacontext).SelectedProfile = profile;
        }

        public void SetDataContext(object objDataContext)
        {
            this.DataContext = objDataContext;
        }

        /// <summary>
        /// Expects a selected profile, and returns the underlying Profile, not the wrapper.
        /// </summary>
        public Profile GetSelectedProfile()
        {
            return ((JamieChromaVM)base.DataContext).GetJamieChroma.SelectedProfile.DeviceProfile;
        }

        public object GetDeviceObject()
        {
            return ((JamieChromaVM)base.DataContext).GetJamieChroma;
        }

        /// <summary>
        /// Adds a new wrapper on each call, so the same Profile added twice yields two list
        /// entries.
        /// </summary>
        public void AddProfileInProfileList(Profile objProfile, object datacontext)
        {
            JamieChromaProfile item = new JamieChromaProfile {
                DeviceProfile = objProfile,
                ProfileNameLocal = objProfile.Name
            };
            ((JamieChromaVM) datacontext).GetJamieChroma.GetProfileList.Add(item);
        }

        public bool GetIsFromMacro(object datacontext)
        {
            return ((JamieChromaVM)datacontext).GetJamieChroma.IsFromMacro;
        }

        /// <summary>
        /// Adopts the passed context as this control's DataContext when none is set yet, then reads
        /// the name from the argument either way.
        /// </summary>
        public string GetButtonActionName(object datacontext)
        {
            if (this.DataContext == null)
            {
                this.DataContext = datacontext;
            }
            return ((JamieChromaVM)datacontext).GetJamieChroma.ButtonActionName;
        }

        /// <summary>
        /// Reads from this control's DataContext rather than from the argument, and returns the
        /// selected profile's button groups typed as object.
        /// </summary>
        public object GetSetButtonGroup(object datacontext)
        {
            return ((JamieChromaVM)base.DataContext).GetJamieChroma.SelectedProfile.GetSetButtonGroup;
        }

        /// <summary>
        /// Writes through the view model's SelectedProfile, which after SetSelectedProfile is the
        /// same wrapper that the device model holds.
        /// </summary>
        public void SetIsDual(bool isDual, object datacontext)
        {
            ((JamieChromaVM)datacontext).SelectedProfile.IsDualMode = isDual;
        }

        private void GetKeyMappings(ObservableCollection<ButtonGroup> objGroups, bool isHyperShift)
        {
        }

        /// <summary>
        /// Switches the selection to the listed profile with this id, creating a fresh wrapper
        /// around its Profile. It runs synchronously on the UI thread through Dispatcher.Invoke, so
        /// it can be called from another thread.
        /// </summary>
        public void SetProfileOnProfileChangeMapping(Guid profileID, object datacontext)
        {
            Application.Current.Dispatcher.Invoke(() => {
                // The lookup uses this control's DataContext while the result is stored on the
                // passed context. The id is expected to be in the list, since the found profile is
                // used without a null check.
                JamieChromaProfile profile = (from p in ((JamieChromaVM) this.DataContext).GetJamieChroma.GetProfileList
                    where p.DeviceProfile.ProfileId == profileID
                    select p).FirstOrDefault();
                JamieChromaProfile selectedProfile = new JamieChromaProfile {
                    DeviceProfile = profile.DeviceProfile,
                    ProfileNameLocal = profile.DeviceProfile.Name
                };
                ((JamieChromaVM) datacontext).GetJamieChroma.SelectedProfile = selectedProfile;
                ((JamieChromaVM) datacontext).SelectedProfile = selectedProfile;
            });
        }

        /// <summary>
        /// Closes the confirmation popup without changing any key.
        /// </summary>
        private void btnCacelConfirmation_Click(object sender, RoutedEventArgs e)
        {
            this.popupConfirmation.IsOpen = false;
        }

        /// <summary>
        /// Confirms selection of the key the popup was placed on. The placement target must be a
        /// Path, and its Name is taken as the ButtonKey. Focus is cleared from every button and set
        /// on that one, and ButtonActionName is written through "dummy" so that choosing the same
        /// key again still changes the value.
        /// </summary>
        private void btnSaveConfirmation_Click(object sender, RoutedEventArgs e)
        {
            this.popupConfirmation.IsOpen = false;
            Path placementTarget = (Path) this.popupConfirmation.PlacementTarget;
            string actionName = placementTarget.Name;
            ButtonGroup group = (from p in ((JamieChromaVM)base.DataContext).GetJamieChroma.SelectedProfile.GetSetButtonGroup
                where p.ButtonList.Any(q => q.ButtonKey == actionName)
                select p).FirstOrDefault();
            if (group != null)
            {
                ButtonModel model = (from u in @group.ButtonList
                    where u.ButtonKey.ToLower() == actionName.ToLower()
                    select u).FirstOrDefault();
                if (model != null)
                {
                    // Clears focus through the view model's SelectedProfile, while the key was
                    // found through the device model's. Both refer to the same wrapper once it is
                    // set by SetSelectedProfile or SetProfileOnProfileChangeMapping.
                    foreach (ButtonGroup buttonGroup in ((JamieChromaVM) base.DataContext).SelectedProfile.GetSetButtonGroup)
                    {
                        // ToList produces a List<T>, whose ForEach is used to clear each button's
                        // focus flag.
                        buttonGroup.ButtonList.ToList().ForEach(c => c.IsFocused = false);
                    }
                    model.IsFocused = true;
                    ((JamieChromaVM) base.DataContext).GetJamieChroma.ButtonActionName = "dummy";
                    ((JamieChromaVM) base.DataContext).GetJamieChroma.ButtonActionName = actionName;
                }
            }
        }

        /// <summary>
        /// Releasing the left button anywhere on the canvas hides the dial grid and clears
        /// ConsolViewChecked on the view model.
        /// </summary>
        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.DialKeyAssignmentGrid.Visibility = Visibility.Hidden;
            ((JamieChromaVM) base.DataContext).ConsolViewChecked = false;
        }

        /// <summary>
        /// Refreshes the dial values after making the grid visible, whereas HidePanels only hides
        /// it.
        /// </summary>
        public void ShowPanels()
        {
            this.DialKeyAssignmentGrid.Visibility = Visibility.Visible;
            this.AssignMappingValueToDialWheelGrid();
        }

        public void HidePanels()
        {
            this.DialKeyAssignmentGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Styles the shared DIAL_KEY border, this dial action's label panel, and the Path named by
        /// that panel's Tag, all from one dial button's state. AssignmentBinding calls it once per
        /// dial button, and each call overwrites the border's brushes and opacity, so the last dial
        /// button processed sets the border's final look. An unmapped, disabled button changes
        /// nothing.
        /// </summary>
        private void UpdateMappedKeyStyleForDialMultiFunction(ButtonModel buttonModel, bool dualMode)
        {
            Border element = null;
            StackPanel panel = null;
            Path shape = null;
            // A button counts as disable-keyed when its assignment value equals the localized
            // DisableKey text; that swaps the mapped colors for #8E0E0E.
            bool isDisableKey = buttonModel.AssignmentValue == UtilityFunctions.GetLocalizedValue(DisableAssignmentType.DisableKey);
            // Refreshes the dial grid text first, so the grid matches the same model state as the
            // styling below.
            this.AssignMappingValueToDialWheelGrid();
            element = UtilityFunctions.FindElementByName<Border>(Application.Current.MainWindow, "DIAL_KEY");
            // Each dial action has a StackPanel in the main window named after its ButtonKey,
            // whose Tag holds the name of the Path drawn for it. The Tag must be set, since
            // ToString is called on it.
            panel = UtilityFunctions.FindElementByName<StackPanel>(Application.Current.MainWindow, buttonModel.ButtonKey);
            if (panel != null)
            {
                shape = UtilityFunctions.FindElementByName<Path>(Application.Current.MainWindow, panel.Tag.ToString());
            }

            if (element != null)
            {
                // For a mapped, enabled button, the background goes transparent, then #7F44D62C,
                // or #8E0E0E when disable-keyed; in dual mode it is replaced again by #e59400
                // unless disable-keyed. For example, a mapped, enabled ScrollUp in dual mode ends
                // with a #e59400 background and, if focused, a #e59400 border.
                if (buttonModel.IsMapped)
                {
                    if (!buttonModel.IsDisabled)
                    {
                        element.Background = Brushes.Transparent;
                        element.BorderBrush = Brushes.Transparent;
                        if (isDisableKey)
                        {
                            element.Background = converter.ConvertFromString("#8E0E0E") as Brush;
                        }
                        else
                        {
                            element.Background = converter.ConvertFromString("#7F44D62C") as Brush;
                        }
                        element.Opacity = 0.8;
                        if (panel != null)
                        {
                            // First throws if the panel has no TextBlock whose name contains
                            // "Value", so every dial label panel needs one.
                            TextBlock block = UtilityFunctions.FindVisualChildren<TextBlock>(panel).Where(p => p.Name.Contains("Value")).First();
                            if (isDisableKey)
                            {
                                block.Foreground = converter.ConvertFromString("#8E0E0E") as Brush;
                            }
                            else
                            {
                                // The label color follows the mode, #e59400 in dual mode and
                                // #FF44D62C otherwise, while a disable-keyed button uses #8E0E0E
                                // in both modes.
                                block.Foreground = dualMode ? (converter.ConvertFromString("#e59400") as Brush) : (converter.ConvertFromString("#FF44D62C") as Brush);
                            }
                            panel.Background = new SolidColorBrush(Colors.Transparent);
                            if (shape != null)
                            {
                                shape.Fill = new SolidColorBrush(UtilityFunctions.ConvertStringToColor(Application.Current.TryFindResource("solidDeviceBorder").ToString()));
                            }
                        }
                        if (dualMode)
                        {
                            if (isDisableKey)
                            {
                                element.Background = converter.ConvertFromString("#8E0E0E") as Brush;
                            }
                            else
                            {
                                element.Background = converter.ConvertFromString("#e59400") as Brush;
                            }
                        }
                        // Focus adds a border in the mode color and highlights the label panel and
                        // its Path.
                        if (buttonModel.IsFocused)
                        {
                            element.BorderBrush = dualMode ? (converter.ConvertFromString("#e59400") as Brush) : (converter.ConvertFromString("#FF44D62C") as Brush);
                            if (panel != null)
                            {
                                panel.Background = new SolidColorBrush(UtilityFunctions.ConvertStringToColor(Application.Current.TryFindResource("solidButttonAssignmentPanel").ToString()));
                                if (shape != null)
                                {
                                    shape.Fill = dualMode ? (converter.ConvertFromString("#e59400") as Brush) : (converter.ConvertFromString("#7F44D62C") as Brush);
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a mapped but disabled button, the border and background are both
                        // #8E0E0E at opacity 0.7, and the label text turns the same color.
                        element.BorderBrush = converter.ConvertFromString("#8E0E0E") as Brush;
                        element.Background = converter.ConvertFromString("#8E0E0E") as Brush;
                        element.Opacity = 0.7;
                        if (panel != null)
                        {
                            UtilityFunctions.FindVisualChildren<TextBlock>(panel).Where(p => p.Name.Contains("Value")).First().Foreground = converter.ConvertFromString("#8E0E0E") as Brush;
                            panel.Background = new SolidColorBrush(Colors.Transparent);
                            if (shape != null)
                            {
                                shape.Fill = new SolidColorBrush(UtilityFunctions.ConvertStringToColor(Application.Current.TryFindResource("solidDeviceBorder").ToString()));
                            }
                        }
                    }
                }
                else if (!buttonModel.IsDisabled)
                {
                    // For an unmapped, enabled button, the border is cleared, and the label and
                    // Path take the secondary-text and device-block-border resource colors.
                    element.Background = Brushes.Transparent;
                    element.BorderBrush = Brushes.Transparent;
                    element.Opacity = 0.9;
                    if (panel != null)
                    {
                        panel.Background = new SolidColorBrush(Colors.Transparent);
                        UtilityFunctions.FindVisualChildren<TextBlock>(panel).Where(p => p.Name.Contains("Value")).First().Foreground = new SolidColorBrush(UtilityFunctions.ConvertStringToColor(Application.Current.TryFindResource("solidSecondaryText").ToString()));
                        if (shape != null)
                        {
                            shape.Fill = new SolidColorBrush(UtilityFunctions.ConvertStringToColor(Application.Current.TryFindResource("colorDeviceBlockBorder").ToString()));
                        }
                    }
                    if (buttonModel.IsFocused)
                    {
                        element.BorderBrush = dualMode ? (converter.ConvertFromString("#e59400") as Brush) : (converter.ConvertFromString("#FF44D62C") as Brush);
                        element.Opacity = 3.0;
                        if (panel != null)
                        {
                            panel.Background = new SolidColorBrush(UtilityFunctions.ConvertStringToColor(Application.Current.TryFindResource("solidButttonAssignmentPanel").ToString()));
                            if (shape != null)
                            {
                                shape.Fill = dualMode ? (converter.ConvertFromString("#e59400") as Brush) : (converter.ConvertFromString("#7F44D62C") as Brush);
                            }
                        }
                    }
                }
            }
        }

        private void popupIxtelinPowerUnderglowLED_MouseLeftButonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Starts or stops the storyboard named by the element's Tag whenever the element's
        /// visibility changes. Begin is called with isControllable true, which lets the later Stop
        /// on the same element take effect. The Tag must be set and must name a BeginStoryboard
        /// resource.
        /// </summary>
        private void animationIxtelin_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                BeginStoryboard resource = (BeginStoryboard) base.TryFindResource(element.Tag.ToString());
                if (resource != null)
                {
                    if ((bool) e.NewValue)
                    {
                        resource.Storyboard.Begin(element, true);
                    }
                    else
                    {
                        resource.Storyboard.Stop(element);
                    }
                }
            }
        }
    }
}
