// Stands in for Synapse 3's libraries (Ixtelin.Synapse3.ViewModel), which are not here: only the members that the plug-in calls.
namespace Ixtelin.Synapse3.ViewModel
{
    using Ixtelin.Synapse3.Model;
    using System.Collections.ObjectModel;

    public class JamieChromaVM
    {
        public JamieChroma GetJamieChroma { get; } = new JamieChroma();

        public GameModeVM GameModeVm { get; } = new GameModeVM();

        public JamieChromaProfile SelectedProfile
        {
            get { return this.GetJamieChroma.SelectedProfile; }
            set { this.GetJamieChroma.SelectedProfile = value; }
        }

        public ObservableCollection<JamieChromaProfile> GetProfileList
        {
            get { return this.GetJamieChroma.GetProfileList; }
        }

        public bool ConsolViewChecked { get; set; }
    }

    public class GameModeVM
    {
        public GamingModeModel GamingModeModel { get; } = new GamingModeModel();
    }
}
