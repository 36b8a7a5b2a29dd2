// Namespaces that the panel's view models import (InventoryIssueViewModel, UserOperationsViewModel,
// WorkCardSelectionViewModel, ShellViewModel) and that hold no type: what the files use from them lives elsewhere.
namespace Sage.PL.Reports.App.ViewModel.ViewModel
{
}

namespace Sage.PL.Common.ErrorHandler
{
}

namespace Sage.PL.Reports.Services.Api.Navigator
{
}

namespace Sage.PL.Reports.Services.Settings
{
}

namespace Sage.PL.Reports.Services.Interfaces.Messages
{
}

namespace Sage.PL.Reports.Services.Interfaces.Scanning
{
}

namespace Sage.PL.Reports.Core.Drivers.Barcodes
{
}

namespace Sage.PL.Reports.Core.Drivers.Scaners
{
}
