// Stands in for Synapse 3's libraries (Ixtelin.Synapse3.Model), which are not here: only the members that the plug-in reads and sets.
namespace Ixtelin.Synapse3.Model
{
    using Contract.Common;
    using System.Collections.ObjectModel;

    public class ButtonGroup
    {
        public string GroupName { get; set; }

        public ObservableCollection<ButtonModel> ButtonList { get; } = new ObservableCollection<ButtonModel>();
    }

    public class ButtonModel
    {
        public string ButtonKey { get; set; }

        public string DefaultValue { get; set; }

        public string Assignment { get; set; }

        public string AssignmentValue { get; set; }

        public object ButtonAssignmentModel { get; set; }

        public bool IsMapped { get; set; }

        public bool IsFocused { get; set; }

        public bool IsDisabled { get; set; }

        public bool IsVisible { get; set; } = true;

        public bool IsInvalidForOBM { get; set; }

        public bool IsInterDeviceNotConnected { get; set; }
    }

    public class HypershiftModel
    {
    }

    public class DisableModel
    {
    }

    public class InterdeviceModel
    {
        public DeviceModel SelectedDevice { get; set; }
    }

    public class DeviceModel
    {
        public Device Device { get; set; }
    }

    public class GamingModeModel
    {
        public bool IsDisableAltF4 { get; set; }

        public bool IsDisableAltTab { get; set; }

        public bool IsDisableWindowsKey { get; set; }
    }

    public class JamieChromaProfile
    {
        public Profile DeviceProfile { get; set; }

        public string ProfileNameLocal { get; set; }

        public bool IsDualMode { get; set; }

        public ObservableCollection<ButtonGroup> GetSetButtonGroup { get; } = new ObservableCollection<ButtonGroup>();
    }

    public class JamieChroma
    {
        public JamieChromaProfile SelectedProfile { get; set; }

        public ObservableCollection<JamieChromaProfile> GetProfileList { get; } = new ObservableCollection<JamieChromaProfile>();

        public bool IsFromMacro { get; set; }

        public bool IsButtonActionVisible { get; set; }

        public bool IsButtonListVisible { get; set; }

        public string ButtonActionName { get; set; }
    }
}
