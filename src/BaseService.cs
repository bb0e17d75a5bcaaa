/*
 * Resolves a patient user id to its patient record and builds the set of phone-number spellings
 * that may belong to that user. Derived services inherit these helpers along with the database
 * context and error logging from the base helper. GetPatientPhoneVariants loads the user with its
 * Patient and passes both mobiles and the user name to BuildPhoneVariants, which normalises each
 * value into several equivalent forms.
 */
using AutoMapper;
using HealthyPlusCommonHelper;
using HealthyPlusModel;
using HealthyPlusModel.PatientSection;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Chronicle.Services;

namespace PatientUserService
{
    public class BaseService : BaseCommonHelper, IBaseService
    {
        /// <summary>
        /// Kept for derived services; this class itself never uses it.
        /// </summary>
        protected readonly IMapper Mapper;

        public BaseService(HealthyPlusContext context,
            IExternalApiLoggingService externalLogService,
            IMapper mapper, IErrorLoggingService errorLogger,
            IHttpContextAccessor httpContextAccessor)
            : base(context, externalLogService, errorLogger, httpContextAccessor)
        {
            Mapper = mapper;
        }

        /// <summary>
        /// Throws a plain Exception when no PatientUsers row matches, so callers must catch it or
        /// let it propagate.
        /// </summary>
        public async Task<int> GetPatientId(string patientUserId)
        {
            var patientUser = await db.PatientUsers
                .FirstOrDefaultAsync(s => s.Id == patientUserId) ??
                throw new Exception("Wrong Patient User Id");

            return patientUser.PatientId;
        }

        public async Task<List<string>> GetPatientPhoneVariants(string patientUserId)
        {
            // Include loads Patient so the mobile fields are available; a missing Patient yields
            // nulls, which BuildPhoneVariants skips.
            var patientUser = await db.PatientUsers
                .Include(s => s.Patient)
                .FirstOrDefaultAsync(s => s.Id == patientUserId) ??
                throw new Exception("Wrong Patient User Id");

            return BuildPhoneVariants(
                patientUser.Patient?.Mobile,
                patientUser.Patient?.Mobile2,
                patientUser.UserName);
        }

        protected static List<string> BuildPhoneVariants(params string?[] values)
        {
            var variants = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var value in values)
            {
                if (string.IsNullOrWhiteSpace(value))
                    continue;

                var trimmed = value.Trim();
                variants.Add(trimmed);

                // Strips every non-digit, e.g. " +20 101-234-5678 " becomes "201012345678".
                var digits = new string(trimmed.Where(char.IsDigit).ToArray());
                if (string.IsNullOrWhiteSpace(digits))
                    continue;

                variants.Add(digits);

                // Example: "201012345678" (12 digits) adds "01012345678" and "+201012345678". This
                // branch is tested first, so such values never reach the leading-zero cases.
                if (digits.StartsWith("20") && digits.Length >= 12) // 2010...
                {
                    variants.Add("0" + digits[2..]);
                    variants.Add("+" + digits);
                }
                else if (digits.StartsWith('0') && digits.Length >= 10) // 010...
                {
                    variants.Add("+2" + digits);
                    variants.Add("2" + digits);
                }
                else if (digits.Length == 10 && !digits.StartsWith('0'))
                {
                    variants.Add("0" + digits);
                    variants.Add("+20" + digits);
                    variants.Add("20" + digits);
                }
            }

            return variants.Where(v => !string.IsNullOrWhiteSpace(v)).ToList();
        }
    }
}
