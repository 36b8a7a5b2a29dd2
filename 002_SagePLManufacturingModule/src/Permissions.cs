/*
 * Defines the module's permission catalogue and resolves single operations from it.
 * GetMFOperations fills two dictionaries keyed by group display name: one maps each group to its
 * operation keys and display texts, the other maps it to the group's Guid. GetOperation takes the
 * first of these maps and a PermissionOperation value, finds a group that lists it, and builds a
 * COperation whose code is the module code followed by the value's text. GetMFOperations must
 * therefore run first, and its output is what GetOperation is given.
 */
using System;
using System.Collections.Generic;
using Symfonia.Common.Defs;
using Symfonia.Common.Users;

namespace Sage.PL.Manufacturing.Module
{
    /// <summary>
    /// Stateless. Every call to GetMFOperations builds new dictionaries, so nothing is cached
    /// between calls and no two callers share the same instances.
    /// </summary>
    internal static class Permissions
    {
        /// <summary>
        /// Both out parameters are replaced with new dictionaries before anything is added, so a
        /// caller's earlier contents are discarded rather than merged. The two outputs get the same
        /// nine group names as keys, added in the same order, so a name present in one is present
        /// in the other.
        /// </summary>
        public static void GetMFOperations(out Dictionary<string, IDictionary<object, string>> mfGroupOperations, out Dictionary<string, Guid> mfGroupEKGuids)
        {
            mfGroupOperations = new Dictionary<string, IDictionary<object, string>>();
            mfGroupEKGuids = new Dictionary<string, Guid>();

            #region PermissionGroupTechnology
            // Keys are typed object because a group mixes Defs menu strings with
            // PermissionOperation values. Dictionary.Add throws ArgumentException on a repeated
            // key, so each entry must be unique within its group; a duplicate aborts the whole
            // build.
            Dictionary<object, string> recOperations = new Dictionary<object, string>();
            
            //Menu
            recOperations.Add(Defs.MenuReceiptNew, "Menu: Nowa karta");
            recOperations.Add(Defs.MenuReceiptList, "Menu: Wszystkie technologie");
            recOperations.Add(Defs.MenuReceiptProducts, "Menu: Wyroby gotowe");
            recOperations.Add(Defs.MenuReceiptSemiProducts, "Menu: Półprodukty");

            //Lista
            recOperations.Add(PermissionOperation.ReceiptListPriceUpdate, "Lista: Aktualizacja zbiorcza cen składników");
            // The display texts are what GetOperation later passes as both name and description,
            // so editing one changes what users see for that operation.
            recOperations.Add(PermissionOperation.ReceiptCopy, "Lista: Kopiowanie karty");
            recOperations.Add(PermissionOperation.ReceiptCopyAndDelete,"Lista: Kopiowanie i anulowanie karty");
            recOperations.Add(PermissionOperation.ReceiptDelete, "Lista: Usuwanie karty");
            
            //Statusy
            recOperations.Add(PermissionOperation.ReceiptAprove, "Statusy: zatwierdzenie karty");
            recOperations.Add(PermissionOperation.ReceiptVoid, "Statusy: unieważnianie karty");
            recOperations.Add(PermissionOperation.ReceiptStatusWork,"Statusy: zmiana statusu na roboczy");
            
            //Edycja
            recOperations.Add(PermissionOperation.ReceiptPriceUpdate, "Edycja: aktualizacja cen BOM");
            recOperations.Add(PermissionOperation.ReceiptSave, "Edycja: zapisywanie zmian");

            //Generowanie zleceń z poziomu karty
            recOperations.Add(PermissionOperation.ReceiptOrderGenerate, "Generowanie zleceń z poziomu karty");

            //Wycena
            recOperations.Add(PermissionOperation.ReceiptCalculation, "Kalkulacja");
            #endregion

            // Registers the receipt group under its Defs display name and pairs that name with the
            // parsed group id. new Guid throws FormatException if the Defs id string is not a
            // valid Guid, which stops the build before any later group is added.
            mfGroupOperations.Add(Defs.PermissionGrupReceiptName, recOperations);
            mfGroupEKGuids.Add(Defs.PermissionGrupReceiptName, new Guid(Defs.PermissionGrupReceiptId));
            #region PermissionGrupPalnning

            Dictionary<object, string> planOperations = new Dictionary<object, string>();
            //Menu
            planOperations.Add(Defs.MenuPlanningNew, "Menu: Nowy plan");
            planOperations.Add(Defs.MenuPlanningList, "Menu: Plany");
            // MenuPlanningReports belongs to the planning group, while MenuDocsSchedule from the
            // same Defs region goes to the scheduling group below.
            planOperations.Add(Defs.MenuPlanningReports, "Menu: Planowanie w panelu meldunkowym");

            //Statusy
            planOperations.Add(PermissionOperation.PlanningAprove, "Zatwierdzanie planu");

            // Usuwanie
            planOperations.Add(PermissionOperation.PlanningDelete, "Usuwanie planu");
            #region Modyfikacje na liście operacji
            // This entry sits inside a nested region but goes into the same planning dictionary as
            // the entries above; the regions only group the source.
            planOperations.Add(PermissionOperation.PlanningMachineEdit, "Zmiana stanowiska dla operacji");
            #endregion

            #endregion
            mfGroupOperations.Add(Defs.PermissionGrupPlanningName, planOperations);
            mfGroupEKGuids.Add(Defs.PermissionGrupPlanningName, new Guid(Defs.PermissionGrupPlanningId));

            #region PermissionGrupScheduling

            Dictionary<object, string> schedulingOperations = new Dictionary<object, string>();
            //Menu
            schedulingOperations.Add(Defs.MenuDocsSchedule, "Menu: Harmonogram produkcji");

            // Edycja na ekranie listy zleceń
            schedulingOperations.Add(PermissionOperation.PlanningMainScheduleEdit, "Modyfikacja harmonogramu głównego");
            //Optymazlizacja z poziomu listy zleceń
            schedulingOperations.Add(PermissionOperation.PlanningMainScheduleOptimize, "Optymalizacja harmonogramu głównego");
            // The scheduling group holds one menu key, then five PermissionOperation entries,
            // including the global start and finish status changes for the operations list.
            schedulingOperations.Add(PermissionOperation.PlanningDueDateEdit, "Zmiana terminu realizacji zlecenia w harmonogramie");

            //Modyfikacje na liście operacji
            schedulingOperations.Add(PermissionOperation.OrderOperationsGlobalFinish, "Lista operacji harmonogramu  - zmiana statusu na zakończone");
            schedulingOperations.Add(PermissionOperation.OrderOperationsGlobalStart, "Lista operacji harmonogramu  - zmiana statusu na rozpoczęte");            
            #endregion
            mfGroupOperations.Add(Defs.PermissionGrupSchedulingName, schedulingOperations);
            mfGroupEKGuids.Add(Defs.PermissionGrupSchedulingName, new Guid(Defs.PermissionGrupSchedulingId));

            #region PermissionGrupOrders
            // The work order group is the largest: nine menu keys followed by entries for status
            // changes, costs, trashes, workers, BOM lines, sites, stock documents, cooperants and
            // closing without issues.
            Dictionary<object, string> orderOperations = new Dictionary<object, string>();
            //Menu
            orderOperations.Add(Defs.MenuDocsOrdersOpen, "Menu: Zlecenia otwarte");
            orderOperations.Add(Defs.MenuDocsOrdersInProgress, "Menu: Zlecenia w toku");
            orderOperations.Add(Defs.MenuDocsOrdersFinished, "Menu: Zlecenia zakończone");
            orderOperations.Add(Defs.MenuDocsOrdersClosed, "Menu: Zlecenia zamkniete");
            orderOperations.Add(Defs.MenuDocsOrders, "Menu: Zlecenia wszystkie");
            orderOperations.Add(Defs.MenuManufactureDailyJobsInquiry, "Menu: Plan dnia");
            orderOperations.Add(Defs.MenuManufactureJobsEntry, "Menu: Karta pracy");
            orderOperations.Add(Defs.MenuManufactureScheduledOperations, "Menu: Przegląd operacji");
            orderOperations.Add(Defs.MenuOrdersTransferDoc, "Menu: Przesunięcie MM");

            //Statusy
            orderOperations.Add(PermissionOperation.OrderClone, "Statusy: wznowienie zlecenia");            
            // OrderGlobalPost is placed among the status entries but its display text carries a
            // different prefix. It is a separate key from the single-order OrderPost below, so
            // granting one does not grant the other.
            orderOperations.Add(PermissionOperation.OrderGlobalPost, "Operacje zbiorcze: zamknięcie zleceń");            
            orderOperations.Add(PermissionOperation.OrderPost, "Statusy: zamknięcie zlecenia");
            orderOperations.Add(PermissionOperation.OrderVoid, "Statusy: unieważnienie zlecenia (anulowanie)");
            orderOperations.Add(PermissionOperation.OrderFinish, "Statusy: zakończenie zlecenia");

            //Koszty
            orderOperations.Add(PermissionOperation.OrderCostsAdd, "Edycja pozycji: koszty - dopisywanie");
            orderOperations.Add(PermissionOperation.OrderCostsRemove, "Edycja pozycji: koszty - usuwanie");
            orderOperations.Add(PermissionOperation.OrderTrashesAdd, "Edycja pozycji: odpady - dodawanie");
            orderOperations.Add(PermissionOperation.OrderTrashesRemove, "Edycja pozycji: odpady - usuwanie");
            
            //Wykonawcy
            orderOperations.Add(PermissionOperation.OrderWorkersAdd, "Edycja pozycji: wykonawcy - dopisywanie");
            orderOperations.Add(PermissionOperation.OrderWorkersRemove, "Edycja pozycji: wykonawcy - usuwanie");

            //Technologia
            orderOperations.Add(PermissionOperation.OrderBOMsAdd, "Edycja pozycji: BOM - dodawanie");
            orderOperations.Add(PermissionOperation.OrderBOMsRemove, "Edycja pozycji: BOM - usuwanie");

            
            //Magazyny
            orderOperations.Add(PermissionOperation.OrderBOMSiteChange, "Magazyny: zmiana magazynu dla BOM");
            orderOperations.Add(PermissionOperation.OrderSiteChange, "Magazyny: zmiana magazynu głównego");
            orderOperations.Add(PermissionOperation.OrderTrashSiteChange, "Magazyny: zmiana magazynu dla odpadów");

            //Dokumenty
            orderOperations.Add(PermissionOperation.OrderBOMPosCorrection, "Dokumenty: korekta wskazanej pozycji magazynowej");
            orderOperations.Add(PermissionOperation.OrderInventoryIncomeDoc, "Dokumenty: oddanie produkcji na magazyn");
            orderOperations.Add(PermissionOperation.OrderInventoryTrashDoc, "Dokumenty: oddanie odpadów na magazyn");
            orderOperations.Add(PermissionOperation.OrderInventoryIssueDoc, "Dokumenty: pobranie surowców z magazynu");
            orderOperations.Add(PermissionOperation.OrderInventoryIssueDocCorrection, "Dokumenty: zwrócenie surowców na magazyn");
            orderOperations.Add(PermissionOperation.OrderTraceability, "Dokumenty: szczegółowa kontrola dostaw");

            // Kooperanci
            orderOperations.Add(PermissionOperation.OrderSendToCooperants, "Przesyłanie do kooperanta");

            //Różne
            orderOperations.Add(PermissionOperation.OrderClosePermission, "Dokumenty: uprawnienie do zamykania zleceń gdy nie ma pobrań");
            #endregion
            // Work orders are registered under PermissionGrupWorkOrderName, which, as for every
            // group, is the key in both outputs.
            mfGroupOperations.Add(Defs.PermissionGrupWorkOrderName, orderOperations);
            mfGroupEKGuids.Add(Defs.PermissionGrupWorkOrderName, new Guid(Defs.PermissionGrupWorkOrderId));
            #region PermissionGrupCards

            Dictionary<object, string> cardsOperations = new Dictionary<object, string>();
            //Menu
            cardsOperations.Add(Defs.MenuCardsItemGroups, "Menu: Grupy wyrobów");            
            cardsOperations.Add(Defs.MenuCardsItems, "Menu: Towary");
            cardsOperations.Add(Defs.MenuCardsOper, "Menu: Operacje");
            cardsOperations.Add(Defs.MenuCardsCosts, "Menu: Koszty");
            cardsOperations.Add(Defs.MenuCardsTools, "Menu: Narzędzia");
            cardsOperations.Add(Defs.MenuCardsWorkerNotes, "Menu: Notatki");
            cardsOperations.Add(Defs.MenuCardsProductLabels, "Menu: Wydruki");

            // After the seven card menu keys come two PermissionOperation price-update entries,
            // one for operations and one for additional costs.
            cardsOperations.Add(PermissionOperation.OperationsPriceUpdateInTechnology, "Operacje: Aktualizacja ceny w technologii");
            cardsOperations.Add(PermissionOperation.AdditionalCostsPriceUpdateInTechnology, "Koszty dodatkowe: Aktualizacja ceny w technologii");
            #endregion
            mfGroupOperations.Add(Defs.PermissionGrupCardsName, cardsOperations);
            mfGroupEKGuids.Add(Defs.PermissionGrupCardsName, new Guid(Defs.PermissionGrupCardsId));

            #region PermissionGrupReports

            // The reports group holds only the six Defs menu keys and no PermissionOperation
            // entries.
            Dictionary<object, string> reportsOperations = new Dictionary<object, string>();
            //Menu
            reportsOperations.Add(Defs.MenuReportsOrders, "Zlecenia");
            reportsOperations.Add(Defs.MenuReportsMaterials, "Materiały");
            reportsOperations.Add(Defs.MenuReportsCosts, "Koszty");
            reportsOperations.Add(Defs.MenuReportsAnalize, "Analizy");
            reportsOperations.Add(Defs.MenuReportsOwn, "Własne");
            reportsOperations.Add(Defs.MenuReportsSystem, "System");
            #endregion
            mfGroupOperations.Add(Defs.PermissionGrupReportsName, reportsOperations);
            mfGroupEKGuids.Add(Defs.PermissionGrupReportsName, new Guid(Defs.PermissionGrupReportsId));

            #region PermissionGrupAttachments
            // The attachments and prints groups list only PermissionOperation entries and no menu
            // keys: four for attachments (add, remove, edit, view) and three for prints (add,
            // remove, edit).
            Dictionary<object, string> attachmentsOperations = new Dictionary<object, string>();
            attachmentsOperations.Add(PermissionOperation.AttachmentsAdd, "Załączniki: dodawanie");
            attachmentsOperations.Add(PermissionOperation.AttachmentsRemove, "Załączniki: usuwanie");
            attachmentsOperations.Add(PermissionOperation.AttachmentsEdit, "Załączniki: edycja");
            attachmentsOperations.Add(PermissionOperation.AttachmentsView, "Załączniki: podgląd");
            #endregion
            mfGroupOperations.Add(Defs.PermissionGrupAttachmentsName, attachmentsOperations);
            mfGroupEKGuids.Add(Defs.PermissionGrupAttachmentsName, new Guid(Defs.PermissionGrupAttachmentsId));

            #region PermissionGrupPrints
            Dictionary<object, string> printsOperations = new Dictionary<object, string>();
            printsOperations.Add(PermissionOperation.PrintsAdd, "Wydruki: dodawanie");
            printsOperations.Add(PermissionOperation.PrintsRemove, "Wydruki: usuwanie");
            printsOperations.Add(PermissionOperation.PrintsEdit, "Wydruki: edycja");
            #endregion
            mfGroupOperations.Add(Defs.PermissionGrupPrintsName, printsOperations);
            mfGroupEKGuids.Add(Defs.PermissionGrupPrintsName, new Guid(Defs.PermissionGrupPrintsId));

            #region PermissionGrupAPI

            // The API group has two PermissionOperation entries and no menu key; it is the last
            // group added to both outputs.
            Dictionary<object, string> apiOperations = new Dictionary<object, string>();

            apiOperations.Add(PermissionOperation.API_scripting, "Obsługa CSharpScript");
            apiOperations.Add(PermissionOperation.API_WindowControls, "Dodawanie własnych okien i kontrolek");

            #endregion
            mfGroupOperations.Add(Defs.PermissionGrupAPIName, apiOperations);
            mfGroupEKGuids.Add(Defs.PermissionGrupAPIName, new Guid(Defs.PermissionGrupAPIId));

        }

        /// <summary>
        /// Searches the group maps for po and returns a new COperation for the first hit. The code
        /// is Defs.ModuleCode followed by po.ToString(), and the display text fills both the name
        /// and description arguments. If po.ToString() gives "ReceiptCopy", the code is
        /// "PZFReceiptCopy". This is the same form HelperPermissions.CheckPermission rebuilds from
        /// ModuleCode plus its code argument, so both must use the same suffix.
        /// </summary>
        public static COperation GetOperation(Dictionary<string, IDictionary<object, string>> operationsGroups, PermissionOperation po)
        {
            // The search follows the dictionary's enumeration order. If the same key were listed
            // in two groups, the display text returned would come from whichever group is met
            // first.
            foreach (var permissionGroup in operationsGroups)
            {
                // TryGetValue does not throw on a miss, so a group that lacks po is simply
                // skipped.
                if (permissionGroup.Value.TryGetValue(po, out string opName))
                    return new COperation(Defs.ModuleCode + po.ToString(), opName, opName);
            }
            // Reached only when no group lists po, for example when the map passed in was not
            // built by GetMFOperations or a PermissionOperation value was never registered. Throws
            // a plain Exception whose message ends with po's text.
            throw new Exception("Nie znaleziono definicji operacji: " + po.ToString());
        }
    }
}
