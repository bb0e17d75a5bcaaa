/*
 * Contract for paged searches of a clinic's treatments, filtered through OperationSearchModel.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.OperationSection;

namespace HealthyPlusCommonHelper.OperationSection;

public interface IOperationCommonHelper
{
    Task<SearchResponseViewModel> Search(OperationSearchModel model, int clinicId);
}
