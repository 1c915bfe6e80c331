// Stands in for Synapse 3's libraries (Ixtelin.Synapse3.Configurator.Plugins), which are not here: only the members that the plug-in implements.
namespace Ixtelin.Synapse3.Configurator.Plugins
{
    using Ixtelin.Synapse3.Common;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public interface IRzConfiguratorPlugin
    {
        string AppPath { get; set; }

        ICustomizeView GetCustomizeView();

        UserControl GetUiContent();

        Dispatcher GetDispatcher();

        void OnPluginStart();

        void OnPluginStop();

        void OnPluginStateChanged(bool isMaximized, TabControl objtab);
    }
}
