/*
 * Contract for paged, filtered bundle searches within one clinic.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.BundleSection;

namespace HealthyPlusCommonHelper.BundleSection;

public interface IBundleCommonHelper
{
    Task<SearchResponseViewModel> Search(BundleSearchModel model, int clinicId);
}
