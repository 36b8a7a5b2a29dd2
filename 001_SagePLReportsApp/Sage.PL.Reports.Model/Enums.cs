namespace Sage.PL.Reports.Model
{
    /// <summary>
    /// Status of a manufacturing order (column ProductionOrder.Status).
    /// </summary>
    public enum OrderStatus
    {
        NotStarted,
        Opened,
        InProcess,
        Completed,
        Closed,
        Cancelled
    }

    /// <summary>
    /// Kind of the stock document that the host ERP makes for an inventory document.
    /// </summary>
    public enum StockDocKind
    {
        InventoryRW256,
        SD_WY,
        InventoryReceipt,
        PIIntMaterialCorr,
        STDIssue
    }

    /// <summary>
    /// What the BOM screens currently list: the lines, the warehouses or the deliveries of a line.
    /// </summary>
    public enum InventoryIssueViewState
    {
        List,
        BOM,
        Inventory,
        ProductChoose,
        InventoryChoose,
        DeliveryChoose
    }

    /// <summary>
    /// How a BOM line's product is captioned on the issue screens (panel setting).
    /// </summary>
    public enum PresentationBomItem
    {
        ItemName,
        ItemCode
    }

    /// <summary>
    /// Screen layout of the panel (panel setting): wide 16:9 or 4:3.
    /// </summary>
    public enum Resolution
    {
        Ratio16_9,
        Ratio4_3
    }

    /// <summary>
    /// Layout of the worker's own operations (panel setting).
    /// </summary>
    public enum UserOperationsViewType
    {
        Grid,
        Cards
    }

    /// <summary>
    /// State of an operation on a machine, as seen by the logged-in worker.
    /// </summary>
    public enum OperationState
    {
        Planned,
        Started,
        ScheduledForAnotherEmployee,
        StartedOtherUser,
        Stopped
    }

    /// <summary>
    /// Documentation toggle pressed on the documentation screen.
    /// </summary>
    public enum DocumentationTypeToggled
    {
        None,
        ForReceipt,
        ForOrder,
        ForOperation
    }

    /// <summary>
    /// Whose attachments the documentation screen shows.
    /// </summary>
    public enum GetDocumentationFor
    {
        ReceiptNumber,
        OrderNumber,
        OperationNumber
    }

    /// <summary>
    /// Operator pressed on the numeric keyboard.
    /// </summary>
    public enum ArithmeticChar
    {
        PLUS,
        MINUS,
        DIV,
        MUL
    }
}
