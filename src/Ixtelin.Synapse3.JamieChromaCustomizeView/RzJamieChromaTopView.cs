/*
 * Exposes one JamieChromaCustomizeViewJP panel, created in the constructor, as a configurator
 * plugin: the customize view, the UI content and the dispatcher all come from that same instance,
 * while the start, stop and state-change hooks do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtelin.Synapse3.Common;
using Ixtelin.Synapse3.Configurator.Plugins;

namespace Ixtelin.Synapse3.JamieChromaCustomizeView
{
    public class RzJamieChromaTopView : IRzConfiguratorPlugin
    {
        /// <summary>
        /// Assigned only in the constructor, so every getter returns the same object.
        /// </summary>
        JamieChromaCustomizeViewJP _Panel;

        public string AppPath { get; set; }

        public ICustomizeView GetCustomizeView()
        {
            return _Panel;
        }

        public RzJamieChromaTopView()
        {
            _Panel = new JamieChromaCustomizeViewJP();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }

        public Dispatcher GetDispatcher()
        {
            return _Panel.Dispatcher;
        }

        public void OnPluginStart()
        {
        }

        public void OnPluginStop()
        {
        }

        public void OnPluginStateChanged(bool isMaximized, TabControl objtab)
        {
        }
    }
}
