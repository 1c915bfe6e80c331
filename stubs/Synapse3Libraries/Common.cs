// Stands in for Synapse 3's libraries (Ixtelin.Synapse3.Common), which are not here: only the members that the plug-in calls.
namespace Ixtelin.Synapse3.Common
{
    using Contract.Common;
    using System;
    using System.Windows.Controls;

    public interface ICustomizeView
    {
        void AssignmentBinding();

        void SetIsFromMacro(bool isFromMacro, object datacontext);

        void SetMacroName(string macroName);

        UserControl GetUserContrl();

        void ClearProfileList();

        void SetSelectedProfile(Profile objProfile, object datacontext);

        void SetDataContext(object objDataContext);

        Profile GetSelectedProfile();

        object GetDeviceObject();

        void AddProfileInProfileList(Profile objProfile, object datacontext);

        bool GetIsFromMacro(object datacontext);

        string GetButtonActionName(object datacontext);

        object GetSetButtonGroup(object datacontext);

        void SetIsDual(bool isDual, object datacontext);

        void SetProfileOnProfileChangeMapping(Guid profileID, object datacontext);

        void ShowPanels();

        void HidePanels();
    }

    public enum ButtonKeyType
    {
        Key_Dial_ScrollUp,
        Key_Dial_Click,
        Key_Dial_ScrollDown,
        Key_Scroll_Up,
        Key_Scroll_Click,
        Key_Scroll_Down
    }

    public enum DisableAssignmentType
    {
        DisableKey
    }
}
