// Stands in for the Synapse 3 configurator, which is not here: it creates the plug-in as the host does,
// hands its view a data context with two profiles and the selected profile's mappings, and shows it.
namespace Synapse3Host
{
    using Contract.Common;
    using Ixtelin.Synapse3.Common;
    using Ixtelin.Synapse3.JamieChromaCustomizeView;
    using Ixtelin.Synapse3.Model;
    using Ixtelin.Synapse3.ViewModel;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    public partial class App : Application
    {
        private RzJamieChromaTopView plugin;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            this.plugin = new RzJamieChromaTopView { AppPath = AppDomain.CurrentDomain.BaseDirectory };
            this.plugin.OnPluginStart();
            ICustomizeView view = this.plugin.GetCustomizeView();
            JamieChromaVM dataContext = new JamieChromaVM();
            view.SetDataContext(dataContext);
            Profile profile = new Profile { ProfileId = Guid.NewGuid(), Name = "Default" };
            view.AddProfileInProfileList(profile, dataContext);
            view.AddProfileInProfileList(new Profile { ProfileId = Guid.NewGuid(), Name = "Gaming" }, dataContext);
            view.SetSelectedProfile(profile, dataContext);

            ObservableCollection<ButtonGroup> groups = (ObservableCollection<ButtonGroup>) view.GetSetButtonGroup(dataContext);
            string multimedia = (string) this.FindResource("Function_MULTIMEDIA");
            ButtonGroup dial = new ButtonGroup { GroupName = (string) this.FindResource("MULTIMEDIA") };
            dial.ButtonList.Add(new ButtonModel { ButtonKey = UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollUp), DefaultValue = "Volume Up", Assignment = multimedia.ToUpper(), AssignmentValue = "Volume Up" });
            dial.ButtonList.Add(new ButtonModel { ButtonKey = UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_Click), DefaultValue = "Mute", Assignment = "Keyboard function", AssignmentValue = "Play / Pause", IsMapped = true });
            dial.ButtonList.Add(new ButtonModel { ButtonKey = UtilityFunctions.GetStringValue(ButtonKeyType.Key_Dial_ScrollDown), DefaultValue = "Volume Down", Assignment = multimedia.ToUpper(), AssignmentValue = "Volume Down" });
            groups.Add(dial);

            string disableKey = UtilityFunctions.GetLocalizedValue(DisableAssignmentType.DisableKey);
            ButtonGroup keys = new ButtonGroup { GroupName = "Keyboard" };
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "Key_Q", DefaultValue = "q", Assignment = "Keyboard function", AssignmentValue = "W", IsMapped = true });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "Key_A", DefaultValue = "a", Assignment = "Default", AssignmentValue = "a" });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "Key_Caps", DefaultValue = "Caps Lock", Assignment = "Disable", AssignmentValue = disableKey, ButtonAssignmentModel = new DisableModel(), IsMapped = true, IsDisabled = true });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "Key_Right_CTRL", DefaultValue = "Ctrl", Assignment = "Hypershift", AssignmentValue = "Hypershift", ButtonAssignmentModel = new HypershiftModel(), IsMapped = true });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "F1", DefaultValue = "F1", Assignment = "Inter-device", AssignmentValue = "Left click", ButtonAssignmentModel = new InterdeviceModel { SelectedDevice = new DeviceModel { Device = new Device { Product_ID = 132, Edition_ID = 0, Name = "Ixtelin mouse" } } }, IsMapped = true });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "F2", DefaultValue = "F2", Assignment = "Inter-device", AssignmentValue = "Right click", ButtonAssignmentModel = new InterdeviceModel { SelectedDevice = new DeviceModel { Device = new Device { Product_ID = 133, Edition_ID = 1 } } }, IsMapped = true, IsInterDeviceNotConnected = true });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "KeyboardInt5", DefaultValue = "Kana", Assignment = "Default", AssignmentValue = "Kana", IsVisible = false });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "Key_Window", DefaultValue = "Windows", Assignment = "Default", AssignmentValue = "Windows" });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "Key_Function", DefaultValue = "Fn", Assignment = "Default", AssignmentValue = "Fn" });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "Key_Enter", DefaultValue = "Enter", Assignment = "Default", AssignmentValue = "Enter" });
            keys.ButtonList.Add(new ButtonModel { ButtonKey = "Key_Left_ALT", DefaultValue = "Alt", Assignment = "Disable", AssignmentValue = disableKey, ButtonAssignmentModel = new DisableModel(), IsMapped = true, IsDisabled = true });
            groups.Add(keys);

            MainWindow window = new MainWindow();
            window.lstButtonList.ItemsSource = groups.SelectMany(x => x.ButtonList).ToList();
            window.PluginContent.Content = this.plugin.GetUiContent();
            window.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            this.plugin.OnPluginStop();
            base.OnExit(e);
        }
    }
}
