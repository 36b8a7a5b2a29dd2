/*
 * Each property hands a Polish form and then an English form of one text to the inherited Text
 * method. Properties are expression-bodied, so every read calls Text again and nothing is stored
 * here. Callers write property names, and an English text need not repeat its name word for word,
 * so search by name rather than by wording when changing a message.
 */
namespace Sage.PL.Reports.Common.Language.MainManager
{
    /// <summary>
    /// Texts of the panel's screens and messages.
    /// </summary>
    public class CommonManager : TextManager
    {
        /// <summary>
        /// The language manager is only passed on to the TextManager base; this class adds no
        /// fields of its own.
        /// </summary>
        public CommonManager(ILanguageManager languageManager) : base(languageManager)
        {
        }

        /// <summary>
        /// The name speaks of a job being completed, but both texts speak of an order that has not
        /// been started and cannot be finished.
        /// </summary>
        public string AJobThatHasNotBeenStartedCannotBeCompleted => Text("Nie można zakończyć zlecenia, które nie zostało rozpoczęte", "An order that has not been started cannot be finished");
        public string ActualDatabaseNotFound => Text("Nie znaleziono bieżącej bazy danych", "The current database was not found");
        /// <summary>
        /// DialogService uses Cancel as the negative caption of every OkCancel dialog. It is the
        /// button verb, unlike Canceled below, which is a status word spelled Cancelled in English.
        /// </summary>
        public string Cancel => Text("Anuluj", "Cancel");
        public string Canceled => Text("Anulowane", "Cancelled");
        public string ChooseYourDocuments => Text("Wybierz dokumenty", "Choose your documents");
        public string Closed => Text("Zamknięte", "Closed");
        public string Code => Text("Kod", "Code");
        /// <summary>
        /// CollectionWorkers, DataLoading, IntegrationInitialization and LicenceChecking are
        /// phrased as work in progress, such as Loading or Checking, with no trailing dots.
        /// </summary>
        public string CollectionWorkers => Text("Pobieranie listy pracowników", "Loading the workers");
        public string Continue => Text("Kontynuuj", "Continue");
        public string DataLoading => Text("Ładowanie danych", "Loading data");
        public string DatabaseNotSelected => Text("Nie wybrano bazy danych", "No database selected");
        /// <summary>
        /// The question texts, DoYouWantTo... and WantToCreateDocument, end with a question mark in
        /// both languages.
        /// </summary>
        public string DoYouWantToContinue => Text("Czy chcesz kontynuować?", "Do you want to continue?");
        public string DoYouWantToFinishTheOrder => Text("Czy chcesz zakończyć zlecenie?", "Do you want to finish the order?");
        public string DoYouWantToPrintLabelsForTheReceivedFinishedProduct => Text("Czy chcesz wydrukować etykiety dla przyjętego wyrobu gotowego?", "Do you want to print labels for the received finished product?");
        public string DueDate => Text("Termin realizacji", "Due date");
        public string EnterTheQuantity => Text("Wprowadź ilość", "Enter the quantity");
        public string ErrorWithOrderDownloading => Text("Błąd podczas pobierania zlecenia", "Error while loading the order");
        public string Finish => Text("Zakończ", "Finish");
        /// <summary>
        /// FinishedOrder is the status word Finished, while Finish above is the button verb.
        /// </summary>
        public string FinishedOrder => Text("Zakończone", "Finished");
        public string HasNotBeenCompleted => Text("Nie została zakończona", "Has not been completed");
        public string InProcess => Text("W realizacji", "In process");
        public string IntegrationInitialization => Text("Uruchamianie integracji", "Starting the integration");
        public string Label => Text("Etykieta", "Label");
        /// <summary>
        /// The English form of Lack is None, a placeholder word rather than a rendering of the
        /// name.
        /// </summary>
        public string Lack => Text("Brak", "None");
        public string LicenceChecking => Text("Sprawdzanie licencji", "Checking the licence");
        public string LicenceNotFound => Text("Nie znaleziono licencji", "No licence found");
        public string Machine => Text("Maszyna", "Machine");
        public string MachineCenter => Text("Gniazdo", "Machine centre");
        public string Name => Text("Nazwa", "Name");
        /// <summary>
        /// DialogService uses No as the negative caption of every YesNo dialog.
        /// </summary>
        public string No => Text("Nie", "No");
        public string NoAuthorizationToReportAnOperation => Text("Brak uprawnień do raportowania operacji", "No permission to report an operation");
        public string NoOrderHistory => Text("Zlecenie nie ma historii operacji", "The order has no operation history");
        public string NoOrderSelected => Text("Nie wybrano zlecenia", "No order selected");
        public string NoPermission => Text("Brak uprawnień", "No permission");
        public string NoProductsAreIndicated => Text("Nie wskazano produktów", "No products are indicated");
        public string NoResourcesHaveBeenTaken => Text("Nie wydano materiałów na zlecenie", "No materials have been issued to the order");
        public string NoWasteFound => Text("Nie znaleziono odpadów", "No waste found");
        public string NoWasteWasSelectedForAcceptance => Text("Nie wybrano odpadu do przyjęcia", "No waste was selected for acceptance");
        public string Opened => Text("Otwarte", "Opened");
        public string Operation => Text("Operacja", "Operation");
        public string OperationStartedByOtherUserStatus => Text("Status: rozpoczęta przez innego pracownika", "Status: started by another worker");
        public string Order => Text("Zlecenie", "Order");
        public string OrderIsNotFound => Text("Nie znaleziono zlecenia", "Order not found");
        public string OrderStateIncorrect => Text("Nieprawidłowy stan zlecenia", "The order's state is incorrect");
        public string OrderStatus => Text("Status zlecenia", "Order status");
        /// <summary>
        /// PLeaseLogIn keeps its odd capital L; C# names are case-sensitive, so callers must spell
        /// it exactly so.
        /// </summary>
        public string PLeaseLogIn => Text("Zaloguj się", "Please log in");
        /// <summary>
        /// Planned, Started and Stopped take the Polish form that agrees with operacja (operation),
        /// while Opened, Closed, Canceled and FinishedOrder agree with zlecenie (order). Reuse a
        /// status only for the noun its Polish form matches.
        /// </summary>
        public string Planned => Text("Zaplanowana", "Planned");
        public string PlannedQuantityToProduce => Text("Ilość planowana do wyprodukowania", "Planned quantity to produce");
        public string PreOperation => Text("Operacja poprzedzająca", "Preceding operation");
        public string ProblemWithAddingNotes => Text("Nie udało się dodać notatki", "The note could not be added");
        public string ProblemWithGettingThePlannedQuantity => Text("Nie udało się pobrać ilości planowanej", "The planned quantity could not be read");
        public string Produced => Text("Wyprodukowano", "Produced");
        public string ProducedQuantity => Text("Ilość wyprodukowana", "Produced quantity");
        public string Product => Text("Produkt", "Product");
        public string Quantity => Text("Ilość", "Quantity");
        public string QuantityAccepted => Text("Ilość przyjęta", "Quantity accepted");
        public string RemainedQuantity => Text("Pozostała ilość", "Remaining quantity");
        public string ScheduledForAnotherEmployee => Text("Zaplanowana dla innego pracownika", "Scheduled for another worker");
        public string SelectADelivery => Text("Wybierz dostawę", "Select a delivery");
        public string SelectDocument => Text("Wybierz dokument", "Select a document");
        public string SelectMachineCenter => Text("Wybierz gniazdo", "Select the machine centre");
        public string SetOperation => Text("Wybierz operację", "Select the operation");
        public string Start => Text("Rozpocznij", "Start");
        public string Started => Text("Rozpoczęta", "Started");
        public string Status => Text("Status", "Status");
        public string Stopped => Text("Wstrzymana", "Stopped");
        /// <summary>
        /// This text and the next one name the two bounds for a quantity to accept: above zero, and
        /// not above the planned quantity. With 10 planned, 0 fails the first bound and 12 fails
        /// the second.
        /// </summary>
        public string TheAcceptableQuantityMustBeGreaterThanZero => Text("Ilość do przyjęcia musi być większa od zera", "The quantity to accept must be greater than zero");
        public string TheAcceptedQuantityCannotBeGreaterThanThePlannedQuantity => Text("Ilość przyjęta nie może być większa od ilości planowanej", "The accepted quantity cannot be greater than the planned quantity");
        /// <summary>
        /// Despite the name, the texts ask the worker to enter a good quantity or a scrap quantity.
        /// </summary>
        public string TheAmountOfGoodOrTheAmountOfBadMustBeReplenished => Text("Należy podać ilość dobrą lub ilość złą", "Enter the good or the scrap quantity");
        public string TheDocumentIsBeingIssued => Text("Trwa wystawianie dokumentu", "The document is being issued");
        public string TheDocumentToBeCorrectedHasNotBeenSelected => Text("Nie wybrano dokumentu do korekty", "The document to be corrected has not been selected");
        public string TheOrderHasBeenCompleted => Text("Zlecenie zostało zakończone", "The order has been finished");
        public string TheOrderHasNoDefinedWaste => Text("Zlecenie nie ma zdefiniowanych odpadów", "The order has no defined waste");
        public string TheViewWillBeRefreshed => Text("Widok zostanie odświeżony", "The view will be refreshed");
        public string ThereIsNoViewWithThatName => Text("Nie ma widoku o tej nazwie", "There is no view with that name");
        public string ThereWasAProblemGettingTheDetailsOfTheSelectedWaste => Text("Nie udało się pobrać szczegółów wybranego odpadu", "The details of the selected waste could not be read");
        public string ThereWasAProblemInPickingUpTheWaste => Text("Nie udało się pobrać odpadów", "The waste could not be read");
        public string ThereWasProblemTryingToChangeTheStatusOfTheOrder => Text("Nie udało się zmienić statusu zlecenia", "The status of the order could not be changed");
        /// <summary>
        /// The text stops at the word for operation with no space or colon after it, so anything
        /// joined to it needs its own separator.
        /// </summary>
        public string ToPerformTheSelectedOperationYouMustFirstPerformIt => Text("Aby wykonać wybraną operację, należy najpierw wykonać operację", "To perform the selected operation you must first perform the operation");
        public string UserIsNotAuthorizedToThePanel => Text("Pracownik nie ma uprawnień do panelu", "The worker is not authorised to use the panel");
        public string WantToCreateDocument => Text("Czy chcesz utworzyć dokument?", "Do you want to create the document?");
        /// <summary>
        /// Both forms open with a warning word followed by punctuation, and they end with a full
        /// stop, unlike most other messages here.
        /// </summary>
        public string WarningTheOperationStatusHasBeenChangedToCanceled => Text("Uwaga! Status operacji został zmieniony na anulowana.", "Warning: the operation's status has been changed to cancelled.");
        /// <summary>
        /// Yes is DialogService's affirmative caption for YesNo dialogs whenever DialogParams gives
        /// no YesButtonText.
        /// </summary>
        public string Yes => Text("Tak", "Yes");
    }
}
