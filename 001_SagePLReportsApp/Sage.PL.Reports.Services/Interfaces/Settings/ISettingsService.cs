using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.ProductionSettings;

namespace Sage.PL.Reports.Services.Interfaces.Settings
{
    /// <summary>
    /// The panel's settings (MF.ProductionPanelSettings) and the module's production settings
    /// (MF.ProductionSysSettings) of the selected database; defaults while none is set.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// The setting of a Sage.PL.Manufacturing.Module.Defs key; one with no value when absent.
        /// </summary>
        ProductionSetting GetProductionSetting(string key);

        bool GetSettingAllowMultiSession();

        bool GetSettingAskForProductLabelPrint();

        bool GetSettingAutomaticLogoutAfterOperationStart();

        bool GetSettingCanSelectUnassignedMachines();

        bool GetSettingCanStartNewOperationWhenPrecedesorIsNotFinished();

        bool GetSettingHideGoodAndBadQuantityFields();

        bool GetSettingRequireGoodOrBadQuantity();

        bool GetSettingRequireNotes();

        bool GetSettingShowTaskBar();

        bool GetSettingUseOleAutomationIntegration();

        bool GetSettingWorkWithExternalKeyboard();

        bool GetSettingWorkWithMouse();

        PresentationBomItem GetSettingPresentationBomItem();

        Resolution GetSettingResolution();

        UserOperationsViewType GetSettingUserOperationsViewType();
    }
}
