/*
 * Gives the panel its configuration: either a named production setting, or one value of the panel
 * settings row picked by the selector that each getter passes to Panel. Every call opens a new
 * context and runs its own query, so reading several settings costs one query each. A null context
 * yields defaults rather than an exception.
 */
using System;
using System.Data.Entity;
using System.Linq;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.ProductionSettings;
using Sage.PL.Reports.Model.Settings;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Settings;

namespace Sage.PL.Reports.Services.Services.Settings
{
    /// <summary>
    /// Reads the settings from the selected database on every call, so a change made in the ERP
    /// counts at once.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private readonly IDatabaseRepository _databaseRepository;

        public SettingsService(IDatabaseRepository databaseRepository)
        {
            _databaseRepository = databaseRepository;
        }

        public ProductionSetting GetProductionSetting(string key)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // A missing name yields a new setting that holds only that name, so callers never
                // get null.
                return context?.ProductionSettings.AsNoTracking().FirstOrDefault(s => s.Name == key)
                       ?? new ProductionSetting { Name = key };
            }
        }

        public bool GetSettingAllowMultiSession() => Panel(s => s.AllowMultiSession);

        public bool GetSettingAskForProductLabelPrint() => Panel(s => s.AskForProductLabelPrint);

        public bool GetSettingAutomaticLogoutAfterOperationStart() => Panel(s => s.AutomaticLogoutAfterOperationStart);

        public bool GetSettingCanSelectUnassignedMachines() => Panel(s => s.CanSelectUnassignedMachines);

        public bool GetSettingCanStartNewOperationWhenPrecedesorIsNotFinished() => Panel(s => s.CanStartNewOperationWhenPrecedesorIsNotFinished);

        public bool GetSettingHideGoodAndBadQuantityFields() => Panel(s => s.HideGoodAndBadQuantityFields);

        public bool GetSettingRequireGoodOrBadQuantity() => Panel(s => s.RequireGoodOrBadQuantity);

        public bool GetSettingRequireNotes() => Panel(s => s.RequireNotes);

        public bool GetSettingShowTaskBar() => Panel(s => s.ShowTaskBar);

        public bool GetSettingUseOleAutomationIntegration() => Panel(s => s.UseOleAutomationIntegration);

        public bool GetSettingWorkWithExternalKeyboard() => Panel(s => s.WorkWithExternalKeyboard);

        public bool GetSettingWorkWithMouse() => Panel(s => s.WorkWithMouse);

        public PresentationBomItem GetSettingPresentationBomItem() => Panel(s => s.PresentationBomItem);

        public Resolution GetSettingResolution() => Panel(s => s.Resolution);

        public UserOperationsViewType GetSettingUserOperationsViewType() => Panel(s => s.UserOperationsViewType);

        /// <summary>
        /// A value of the settings row; the column default when there is no row or no database.
        /// </summary>
        private T Panel<T>(Func<PanelSettings, T> value)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // FirstOrDefault with no ordering takes whichever row the database returns first,
                // so the table is treated as a single row. A new PanelSettings gives whatever
                // values its properties start with.
                return value(context?.PanelSettings.AsNoTracking().FirstOrDefault() ?? new PanelSettings());
            }
        }
    }
}
